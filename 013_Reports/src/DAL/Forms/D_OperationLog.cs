/*
 * Reads and writes t_SYS_OperationLog with SQL text built by string formatting, and every text
 * value goes through SqlText to double its single quotes. The writers take one OperationLog that
 * supplies form, type, operator, object and time. Field changes come either from that same record
 * or, for a batch, from a list. The readers translate stored codes through Mtd.GetWordByCode and
 * copy the results into new string-column DataTables.
 */
using Reports.Common;
using Reports.dbHelper;
using Reports.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Reports.DAL.Forms
{
    /// <summary>
    /// 操作日志
    /// </summary>
    public class D_OperationLog
    {
        /// <summary>
        /// 操作窗口
        /// </summary>
        /// <returns></returns>
        public DataTable getOperationForm()
        {
            try
            {

                var sb = new StringBuilder();
                // GROUP BY yields one row per distinct stored form code.
                sb.AppendLine("select OperatingForm from t_SYS_OperationLog group by OperatingForm ");
                var da = db.ExecuteDataTable(sb.ToString());
                // Each form is kept twice: once translated by Mtd.GetWordByCode, with the raw code
                // as the second argument, and once trimmed as OperatingFormcode.
                var dl = da.AsEnumerable().Select(a => new { OperatingForm= Mtd.GetWordByCode(a.Field<string>("OperatingForm"), a.Field<string>("OperatingForm")), OperatingFormcode= a.Field<string>("OperatingForm").Trim() });
                var dtRetval = new DataTable();
                dtRetval.Columns.Add("OperatingForm");
                dtRetval.Columns.Add("OperatingFormcode");
                dl.ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(q.OperatingForm, q.OperatingFormcode);
                });
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// This shared helper is used by getOperationForm and AddOperationLogs, while
        /// GetOperationLog and AddOperationLog create their own local DB.
        /// </summary>
        DB db = new DB();
        /// <summary>
        /// 获取操作日志
        /// </summary>
        /// <param name="Operator"></param>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="OperatingForm"></param>
        /// <param name="OperatingType"></param>
        /// <returns></returns>
        public DataTable GetOperationLog(string Operator, DateTime From, DateTime To, string OperatingForm,string OperatingType)
        {
            try
            {
                DB db = new DB();
                var sb = new StringBuilder();
                // BETWEEN includes both bounds, so a row stamped exactly at To is returned.
                string f = From.ToString(DateFormatConst.DBDateTimeFormat);
                string t = To.ToString(DateFormatConst.DBDateTimeFormat);
                // Style 120 renders OperatingTime as yyyy-mm-dd hh:mi:ss text, so sorting and
                // grouping on this string later follow time order to the second.
                sb.AppendLine("SELECT [OperatingForm] ,[OperatingType] ,[Operator] ,[OperatingObject] ,[Field] ,[OldValve] ,[NewValue] ,CONVERT(varchar(19),OperatingTime,120) [OperatingTime] FROM [dbo].[t_SYS_OperationLog]");
                sb.AppendLine(string.Format("  where (OperatingTime between '{0}' and '{1}')  ", f, t));
                // Each filter is a contains match, and a null or empty value becomes '%%', which
                // matches any non-null column value.
                sb.AppendLine(string.Format("  and Operator like '%{0}%' ", SqlText(Operator)));
                sb.AppendLine(string.Format("  and OperatingType like '%{0}%' ", SqlText(OperatingType)));
                sb.AppendLine(string.Format("  and OperatingForm like '%{0}%' ", SqlText(OperatingForm)));
                var da = db.ExecuteDataTable(sb.ToString());
                var dtso1 = from a in da.AsEnumerable()
                            orderby a.Field<string>("OperatingTime") descending
                            select new
                            {
                                OperatingForm = Mtd.GetWordByCode(a.Field<string>("OperatingForm"), a.Field<string>("OperatingForm")),
                                OperatingType = Mtd.GetWordByCode(a.Field<string>("OperatingType"), a.Field<string>("OperatingType")),
                                Operator = a.Field<string>("Operator"),
                                OperatingObject = a.Field<string>("OperatingObject"),
                                Field = Mtd.GetWordByCode(a.Field<string>("Field"), a.Field<string>("Field")) + ":",
                                OldValve = a.Field<string>("OldValve")== "" ? a.Field<string>("OldValve") : a.Field<string>("OldValve") + "-->",
                                NewValue = a.Field<string>("NewValue"),
                                OperatingTime = a.Field<string>("OperatingTime")
                            };
                // Rows written together by AddOperationLogs share form, type, operator, object and
                // second, so they collapse into one line whose Field lists every change
                // comma-separated, e.g. Name:A-->B,Qty:1-->2.
                var dtso = from r in dtso1.ToList()
                           group r by new { r.OperatingForm, r.OperatingType, r.Operator,r.OperatingObject ,r.OperatingTime } into g
                           select new
                           {
                               OperatingForm= g.Key.OperatingForm,
                               OperatingType= g.Key.OperatingType,
                               Operator=g.Key.Operator,
                               OperatingObject=g.Key.OperatingType + ":" + g.Key.OperatingObject, 
                               OperatingTime=g.Key.OperatingTime ,
                               Field= string.Join(",", g.Select(s=> s.Field+ s.OldValve + s.NewValue).ToArray()) 
                           };
                var dtRetval = new DataTable();
                dtRetval.Columns.Add("OperatingForm");
                dtRetval.Columns.Add("OperatingType");
                dtRetval.Columns.Add("Operator");
                dtRetval.Columns.Add("OperatingObject");
                dtRetval.Columns.Add("OperatingTime");
                dtRetval.Columns.Add("Field");
                // The result is sorted ascending by the time string, so the descending order
                // applied before grouping does not carry through.
                dtso.ToList().OrderBy(o => o.OperatingTime).ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(q.OperatingForm, q.OperatingType, q.Operator, q.OperatingObject, q.OperatingTime, q.Field);
                });
                return dtRetval;
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Form, type, operator, object and time come from operationlog, while only Field, OldValve
        /// and NewValue come from each item. All the statements go to ExecuteSqlTran as one list,
        /// and an empty listOper gives an empty list.
        /// </summary>
        public void AddOperationLogs(List<OperationLog> listOper, OperationLog operationlog)
        {
            try
            {
                var sb = new StringBuilder();

                List<string> sqlList = new List<string>();
                foreach (var item in listOper)
                {
                    // The builder is reused, so it must be cleared before each statement or
                    // earlier INSERTs would repeat inside later ones.
                    sb.Clear();
                    sb.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                    // string.Format writes a null from SqlText as an empty string, so the column
                    // gets '' rather than NULL. The fixed time pattern drops fractions of a
                    // second.
                    sb.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText(operationlog.OperatingForm), SqlText(operationlog.OperatingType), SqlText(operationlog.Operator), SqlText(operationlog.OperatingObject), SqlText(item.Field), SqlText(item.OldValve), SqlText(item.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    sqlList.Add(sb.ToString());
                }
                db.ExecuteSqlTran(sqlList);
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Writes a single row with all eight values taken from operationlog, using ExecuteNonQuery
        /// on a new DB instance.
        /// </summary>
        public void AddOperationLog(OperationLog operationlog)
        {
            try
            {
                var sb = new StringBuilder();
                sb.AppendLine("INSERT INTO [dbo].[t_SYS_OperationLog]([OperatingForm],[OperatingType] ,[Operator] ,[OperatingObject],[Field] ,[OldValve] ,[NewValue],[OperatingTime]) VALUES(");
                sb.AppendLine(string.Format(" '{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", SqlText(operationlog.OperatingForm), SqlText(operationlog.OperatingType), SqlText(operationlog.Operator), SqlText(operationlog.OperatingObject), SqlText(operationlog.Field), SqlText(operationlog.OldValve), SqlText(operationlog.NewValue), operationlog.OperatingTime.ToString("yyyy-MM-dd HH:mm:ss")));
                var db = new DB();
                db.ExecuteNonQuery(sb.ToString());
            }
            catch 
            {

                throw;
            }

        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted literal, e.g. it's becomes
        /// it''s. Null stays null, and any other object goes through ToString first.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
