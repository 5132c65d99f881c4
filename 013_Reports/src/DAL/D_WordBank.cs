/*
 * Reads lookup words, alarm history, user names and screen-text mappings and hands each result
 * back as a DataTable. The database queries create a DB, run SQL through DB.ExecuteDataTable, and
 * then copy the rows into a new table that has only the columns the caller needs. Codes and
 * messages pass through Mtd.GetWordByCode on the way. The alarm queries read either a local
 * t_SYS_AlarmLog or PMS.dbo.t_SYS_AlarmLog narrowed to Mtd.BU_Code and Mtd.MachineID, depending on
 * Mtd.IntegratedDbMode. The multi-language methods read no database: they work on
 * Mtd.listWordLangMapping or on an XML file, and the class keeps no state between calls.
 */
using FilesOperation;
using Reports.Common;
using Reports.dbHelper;
using Reports.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Reports.DAL
{
    /// <summary>
    /// Stateless: every method builds what it needs, so instances can be created freely and
    /// discarded.
    /// </summary>
    public class D_WordBank
    {
        /// <summary>
        /// Returns WordCode/WordName rows for one word group ordered by SortID. When TypeCode is 5,
        /// str names an OperatingForm entry whose zh-CN text lists the allowed SortIDs.
        /// </summary>
        public DataTable GetWordsXml(string WordClassCode, int TypeCode, string str)
        {
            try
            {
                DB dBHelper = new DB();
                StringBuilder strSQL = new StringBuilder();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // A null group code is sent as an empty string, so the query still runs and
                // matches only rows whose WordGroup is empty.
                parameters.Add(new SqlParameter("@WordGroup", WordClassCode ?? string.Empty));
                if (TypeCode == 5)
                {
                    // The inner query turns the comma-separated zh-CN value into XML and splits
                    // it: "1,3,7" becomes <root><v>1</v><v>3</v><v>7</v></root>, which yields 1, 3
                    // and 7. The outer filter then becomes SortID in (1,3,7). If no OperatingForm
                    // row matches @WordCode, the IN list is empty and no rows come back.
                    strSQL.AppendLine("select[WordCode],[SortID], LanguageWordCode from[t_SYS_WordBank]where[WordGroup] = @WordGroup and  SortID in (");
                    strSQL.AppendLine("SELECT  B.Strs FROM(SELECT  Strs = CONVERT(xml, '<root><v>' + REPLACE([zh-CN], ',', '</v><v>') + '</v></root>')");
                    strSQL.AppendLine(" FROM  t_SYS_WordBank  where WordGroup = 'OperatingForm' and WordCode = @WordCode)A");
                    strSQL.AppendLine("OUTER APPLY( SELECT Strs = N.v.value('.', 'varchar(100)') FROM A.Strs.nodes('/root/v') N(v))B) order by SortID");
                    // @WordCode is added only in this branch because only this SQL refers to it.
                    parameters.Add(new SqlParameter("@WordCode", str ?? string.Empty));
                }
                else
                {
                    strSQL.Append(@"select [WordCode] ,[SortID],LanguageWordCode from [t_SYS_WordBank] 
                                    where [WordGroup] = @WordGroup order by SortID");
                }

                DataTable dtSource = dBHelper.ExecuteDataTable(strSQL.ToString(), CommandType.Text, parameters.ToArray());
                // Columns added by name alone have the string type, so WordName holds the
                // translated text as returned.
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("WordCode");
                dtRetval.Columns.Add("WordName");

                // Field<string> needs text columns; a NULL LanguageWordCode comes through as null
                // and is still passed to the lookup.
                var result = from d in dtSource.AsEnumerable() select new { WordCode = d.Field<string>("WordCode"), LanguageWordCode = d.Field<string>("LanguageWordCode") };
                result.ToList().ForEach(q =>
                {
                    // Row order follows the ORDER BY SortID of the query, and this copy keeps it.
                    dtRetval.Rows.Add(new object[] { q.WordCode, Reports.Common.Mtd.GetWordByCode(q.LanguageWordCode, q.WordCode) });
                });

                return dtRetval;

            }
            catch
            {
                throw;

            }
        }


        /// <summary>
        /// 查询报警记录
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="AlarmGroup"></param>
        /// <returns></returns>
        public DataTable GetAlarmLog(DateTime From, DateTime To, string AlarmGroup)
        {
            try
            {
                DB dBHelper = new DB();
                StringBuilder strSQL = new StringBuilder();
                // Both bounds are formatted with DateFormatConst.DBDateTimeFormat and placed in
                // the SQL text as literals. The range is inclusive at both ends.
                string strDateFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string strDateTo = To.ToString(DateFormatConst.DBDateTimeFormat);


                // In non-integrated mode the local table is read with no Corp/MachineID filter. In
                // integrated mode the shared PMS table is narrowed to this site and machine.
                if (!Common.Mtd.IntegratedDbMode)
                {
                    strSQL.AppendFormat(@"
    select AlarmGroup,AlarmCode,Notes,AlarmMsg,CONVERT(varchar(19),AlarmTime,120) AlarmTime from t_SYS_AlarmLog
    where AlarmTime >= '{0}' and AlarmTime <= '{1}'
", strDateFrom, strDateTo);
                }
                else
                {
                    strSQL.AppendLine(" select AlarmGroup,AlarmCode,Notes,AlarmMsg,CONVERT(varchar(19),AlarmTime,120) AlarmTime");
                    strSQL.AppendLine(" from PMS.dbo.t_SYS_AlarmLog");
                    strSQL.AppendLine(string.Format(" where AlarmTime >= '{0}' and AlarmTime <= '{1}' ", strDateFrom, strDateTo));
                    // BU_Code is quoted as text, while MachineID is inserted bare and so must
                    // format as a number.
                    strSQL.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }

                List<SqlParameter> parameters = new List<SqlParameter>();
                // The group filter is appended last so it extends the WHERE clause of either
                // branch. A null or whitespace group returns every group. This query has no ORDER
                // BY, so row order is whatever the server returns.
                if (!string.IsNullOrWhiteSpace(AlarmGroup))
                {
                    strSQL.Append(" and AlarmGroup=@AlarmGroup");
                    parameters.Add(new SqlParameter("@AlarmGroup", AlarmGroup));
                }
                DataTable dtSource = dBHelper.ExecuteDataTable(strSQL.ToString(), CommandType.Text, parameters.ToArray());
                var result = from a in dtSource.AsEnumerable()
                             select new
                             {
                                 AlarmGroup = a.Field<string>("AlarmGroup"),
                                 AlarmTime = a.Field<string>("AlarmTime"),
                                 AlarmCode = a.Field<string>("AlarmCode"),
                                 AlarmMsg = Reports.Common.Mtd.GetWordByCode(a.Field<string>("AlarmMsg"), a.Field<string>("AlarmMsg")),
                                 Notes = a.Field<string>("Notes")
                             };

                // The result has the same five columns as the query, but AlarmMsg now holds
                // translated text and AlarmTime is the style-120 "yyyy-mm-dd hh:mi:ss" string.
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("AlarmGroup");
                dtRetval.Columns.Add("AlarmTime");
                dtRetval.Columns.Add("AlarmCode");
                dtRetval.Columns.Add("AlarmMsg");
                dtRetval.Columns.Add("Notes");

                result.ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(new object[] { q.AlarmGroup, 
                                                     q.AlarmTime, 
                                                     q.AlarmCode, 
                                                     q.AlarmMsg, 
                                                     q.Notes });
                });


                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// For Excel 导出机台工单相关报警
        /// </summary>
        /// <param name="WorkOrderNo">工单号</param>
        public DataTable GetWorkOrderForExport_Alarm(string WorkOrderNo)
        {
            try
            {
                DB dBHelper = new DB();
                StringBuilder strSQL = new StringBuilder();

                // Work-order alarms are found by a substring match on Notes. A null or empty
                // WorkOrderNo becomes '%%' and matches every row whose Notes is not NULL.
                if (!Common.Mtd.IntegratedDbMode)
                {
                    strSQL.Append(@"select AlarmGroup,AlarmCode,Notes,AlarmMsg,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                                      from t_SYS_AlarmLog where Notes like '%' + @WorkOrderNo + '%'");
                }
                else
                {
                    strSQL.AppendLine(" select AlarmGroup,AlarmCode,Notes,AlarmMsg,CONVERT(varchar(19),AlarmTime,120) AlarmTime ");
                    strSQL.AppendLine(" from PMS.dbo.t_SYS_AlarmLog");
                    strSQL.AppendLine(" where Notes like '%' + @WorkOrderNo + '%'");
                    strSQL.AppendLine(string.Format(" and [Corp]='{0}' and [MachineID]={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                    // Only the integrated branch sorts by AlarmTime; the local query returns rows
                    // unordered.
                    strSQL.AppendLine(" order by AlarmTime");
                }
                // One parameter array serves both SQL variants, since each uses @WorkOrderNo only.
                SqlParameter[] parameters = { new SqlParameter("@WorkOrderNo", WorkOrderNo ?? string.Empty) };
                DataTable dtSource = dBHelper.ExecuteDataTable(strSQL.ToString(), CommandType.Text, parameters);
                var result = from a in dtSource.AsEnumerable()
                             select new
                             {
                                 AlarmGroup = a.Field<string>("AlarmGroup"),
                                 AlarmTime = a.Field<string>("AlarmTime"),
                                 AlarmCode = a.Field<string>("AlarmCode"),
                                 AlarmMsg = Reports.Common.Mtd.GetWordByCode(a.Field<string>("AlarmMsg"), a.Field<string>("AlarmMsg")),
                                 Notes = a.Field<string>("Notes")
                             };

                // The export table keeps just the time and the translated message, under the
                // column name AlarmMessage rather than AlarmMsg.
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("AlarmTime");
                dtRetval.Columns.Add("AlarmMessage");

                result.ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(new object[] { q.AlarmTime, q.AlarmMsg });
                });


                return dtRetval;
            }
            catch
            {
                throw;
            }

        }


        /// <summary>
        /// 获取多语言词条
        /// </summary>
        /// <param name="FormName">窗口名</param>
        /// <returns></returns>
        public System.Data.DataTable GetMultiLanguageWords(string FormName)
        {
            try
            {
                // Returns null, not an empty table, when no language is set or no form name is
                // given, so callers must test for null.
                if (string.IsNullOrWhiteSpace(Mtd.Language) || string.IsNullOrWhiteSpace(FormName))
                {
                    return null;
                }

                var dt = Mtd.dtMultiLanguageMapping;

                // Form names are compared case-insensitively through ToLower. Each matching
                // mapping's WordCode is translated with an empty string as the second argument.
                var result = from m in Mtd.listWordLangMapping.Where(m => m.FormName.ToLower().Equals(FormName.ToLower()))
                             select new { WordCode = m.WordCode, ControlName = m.ControlName, ControlText = Mtd.GetWordByCode(m.WordCode, "") };

                // Column order is ControlName, ControlText, WordCode, which differs from the
                // projection order above.
                System.Data.DataTable dtRetval = new System.Data.DataTable();
                dtRetval.Columns.Add("ControlName");
                dtRetval.Columns.Add("ControlText");
                dtRetval.Columns.Add("WordCode");
                result.ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(new object[] { q.ControlName, q.ControlText, q.WordCode });
                });
                return dtRetval;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 从UICode.XML读取文件先到DataTable中
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <param name="pDt"></param>
        public void _ReadXmlToDtMultiMapping(string pFilePath, ref DataTable pDt)
        {
            try
            {
                // pDt is replaced before the file check, so a missing file leaves the caller with
                // an empty three-column table, never null or the old table.
                pDt = new DataTable();
                pDt.Columns.Add("FormName");
                pDt.Columns.Add("ControlName");
                pDt.Columns.Add("WordCode");

                if (System.IO.File.Exists(pFilePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(pFilePath);

                    if (doc != null)
                    {
                        // GetElementsByTagName finds Form elements at any depth under the root,
                        // not only direct children.
                        XmlNodeList nodeForm = doc.DocumentElement.GetElementsByTagName("Form");
                        foreach (XmlNode n in nodeForm)
                        {
                            XmlElement e = n as XmlElement;
                            if (e != null)
                            {
                                // GetAttribute returns an empty string when an attribute is
                                // absent, so a Form without Name still adds rows with an empty
                                // FormName.
                                string Name = e.GetAttribute("Name");
                                foreach (XmlNode cn in e.ChildNodes)
                                {
                                    // Child nodes that are not elements, such as text or comments,
                                    // are skipped. Every child element of a Form becomes one row
                                    // whatever its tag name.
                                    XmlElement ce = cn as XmlElement;
                                    if (ce != null)
                                    {
                                        pDt.Rows.Add(new object[] {
                                            Name ,                      // Form Name
                                            ce.GetAttribute("ControlName"),
                                            ce.GetAttribute("WordCode") }
                                        );
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }


        public DataTable GetUser()
        {
            try
            {
                DB dBHelper = new DB();
                StringBuilder strSQL = new StringBuilder();
                // The left join adds no filter; it only repeats a user once per group. DISTINCT
                // folds those repeats, and NOT EXISTS drops any user mapped to the 'sa' group.
                strSQL.AppendLine(@"
    select distinct t1.UserName from t_sys_user t1
    left join t_SYS_UserGroupMapping t2 
    on t1.UserName=t2.UserName
    where not exists (select 1 from t_SYS_UserGroupMapping t3 where t3.UserName=t1.UserName and t3.UserGroupNo = 'sa')
");

                return dBHelper.ExecuteDataTable(strSQL.ToString());
            }
            catch
            {
                throw;
            }


        }
     
    }
}
