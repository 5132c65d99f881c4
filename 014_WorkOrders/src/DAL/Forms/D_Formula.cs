/*
 * Reads formula rows and formula groups as DataTables by building SELECT text and running it
 * through a new DB instance on each call. Common.Mtd.IntegratedDbMode picks the query shape: when
 * set, the formula queries also return Corp and MachineID, and every query is limited to the
 * current Common.Mtd.BU_Code and MachineID. GetFormula returns all valid formulas, and GetFormula2
 * returns only reviewed ones with fewer columns; both can be narrowed to one group number.
 * GetFormulaGroup lists groups and can put a blank row at their head.
 */
using System;
using System.Linq;
using System.Text;
using WorkOrders.dbHelper;
using System.Data;

namespace WorkOrders.DAL.Forms
{
    /// <summary>
    /// 配方
    /// </summary>
    public class D_Formula
    {
        /// <summary>
        /// Returns only rows with ValidFlag=1; a null, empty or whitespace formulaGroupNo means no
        /// group filter.
        /// </summary>
        public DataTable GetFormula(string formulaGroupNo = "")
        {
            try
            {
                // The stored MaterialTotalWeight is multiplied by this factor inside SQL, so a
                // stored 2.5 comes back as 2500.
                decimal alluOfKgConversionRate = 1000;

                StringBuilder str = new StringBuilder();

                if (!Common.Mtd.IntegratedDbMode)
                {
                    str.AppendLine(" select id,[GUID],FormulaCode,FormulaName,FormulaVersion");
                    // Formatting the decimal 1000 puts the plain literal 1000 into the query text.
                    str.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", alluOfKgConversionRate));
                    str.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo ");
                    str.AppendLine(" from t_MFG_Formula");
                    str.AppendLine(" where ValidFlag=1");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        // The group number is escaped and compared as quoted text.
                        str.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", EscapeSql(formulaGroupNo)));
                    }
                }
                else
                {
                    str.AppendLine(" select id,Corp,MachineID,[GUID],FormulaCode,FormulaName,FormulaVersion");
                    str.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", alluOfKgConversionRate));
                    str.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo ");
                    str.AppendLine(" from t_MFG_Formula");
                    str.AppendLine(" where ValidFlag=1");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        str.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", EscapeSql(formulaGroupNo)));
                    }
                    // In integrated mode the rows are restricted to this site and machine; BU_Code
                    // is written as quoted text and MachineID as an unquoted number.
                    str.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}",
                                            Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }

                DB db = new DB();
                return db.ExecuteDataTable(str.ToString());
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// 请求更新已审核的配方
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula2(string formulaGroupNo = "")
        {
            try
            {
                decimal alluOfKgConversionRate = 1000;

                StringBuilder str = new StringBuilder();

                // Same shape as GetFormula, but only rows with ReviewState=1, and the id,
                // ReviewState and ReviewTime columns are not returned.
                if (!Common.Mtd.IntegratedDbMode)
                {
                    str.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion");
                    str.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", alluOfKgConversionRate));
                    str.AppendLine(" ,MachineCode,CreateTime,UpdateTime,FormulaGroupNo");
                    str.AppendLine(" from t_MFG_Formula ");
                    str.AppendLine(" where ValidFlag=1 and ReviewState=1 ");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        str.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", EscapeSql(formulaGroupNo)));
                    }
                }
                else
                {
                    str.AppendLine(" select Corp,MachineID,[GUID],FormulaCode,FormulaName,FormulaVersion");
                    str.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", alluOfKgConversionRate));
                    str.AppendLine(" ,MachineCode,CreateTime,UpdateTime,FormulaGroupNo");
                    str.AppendLine(" from t_MFG_Formula ");
                    str.AppendLine(" where ValidFlag=1 and ReviewState=1 ");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        str.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", EscapeSql(formulaGroupNo)));
                    }
                    // The same site and machine restriction as in GetFormula applies here.
                    str.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}",
                                            Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }

                DB db = new DB();
                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取配方编组信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormulaGroup(bool HasNull = false)
        {
            try
            {
                StringBuilder str = new StringBuilder();
                // When HasNull is set, a row with id 0 and empty strings is joined by UNION ALL to
                // the table query, so callers get a blank choice. Its four columns line up with
                // the four selected below, and because it reads no table, the Corp and MachineID
                // filter added later does not apply to it.
                if (HasNull)
                {
                    // Append adds no line break, but the text ends in a space, so the following
                    // SELECT still starts as a separate word.
                    str.Append(" SELECT 0 id,'' GroupNo,''CreateTime, ''UpdateTime  union all ");
                }
                // Style 20 turns the times into text like yyyy-mm-dd hh:mi:ss, which matches the
                // text type of the blank row.
                str.AppendLine(" SELECT [id],[GroupNo],Convert(nvarchar(30),[CreateTime],20) [CreateTime],Convert(nvarchar(30),UpdateTime,20) UpdateTime  ");
                str.AppendLine(" FROM [t_SYS_FormulaGroup]");
                if (Common.Mtd.IntegratedDbMode)
                {
                    str.AppendLine(string.Format(" where Corp='{0}' and MachineID={1}",
                                            Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }

                DB db = new DB();
                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted literals; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
