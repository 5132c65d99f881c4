/*
 * Resets machine configuration tables and reads or writes bucket parameters for the machine named
 * in Mtd. ClearDatabase walks a list of group names. For reloadable groups it parses a seed XML
 * file from the XML folder beside the assembly with ConvertXMLToDataSet, stamps the machine and
 * business-unit codes through UptMachineID, and passes the table to SaveDataTableToDB, which
 * truncates and refills it. For other groups it queues truncate statements and runs them in one
 * ExecuteSqlTran call. Optional tables are checked for existence first. Mtd.MachineID, BU_Code and
 * the counts behind MachineNum must be set beforehand.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Text;
using FactorySettings.dbHelper;
using DB = FactorySettings.dbHelper.DB;
using FactorySettings.Model;
using System.Collections.Generic;

namespace FactorySettings.DAL
{
    /// <summary>
    /// Each method creates its own DB helper, so no connection state is kept between calls.
    /// </summary>
    public class D_SystemConfig
    {
        /// <summary>
        /// 清空数据库表
        /// </summary>
        public void ClearDatabase(List<string> ltTables)
        {
            try
            {
                // One XmlDocument is reused; each Load replaces its content, so every group parses
                // its own file.
                XmlDocument xmlDoc = new XmlDocument();
                DB dbHelper = new DB();
                StringBuilder sb = new StringBuilder();
                // Truncate statements collect here and are sent in one ExecuteSqlTran call by each
                // group that uses them.
                List<string> ltSql = new List<string>();

                // Names that match no case are ignored, and an empty list does nothing.
                foreach (string tableName in ltTables)
                {
                    switch (tableName)
                    {
                        case "Buckets":
                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\Buckets.xml");
                            // The flag is true here, so MachineCode is overwritten with MachineID
                            // as well. The select names the target columns with WHERE 1=0, which
                            // matches no rows, so only the column layout goes to
                            // DB.SaveDataTableToDB. If the file fails to parse,
                            // ConvertXMLToDataSet returns null and Tables[0] throws, and the outer
                            // catch rethrows that.
                            SaveDataTableToDB("t_BAS_Buckets", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0], true), "select MachineID,MachineCode,BucketGroup,BucketNo,PartNo from t_BAS_Buckets where 1=0");

                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\MachineChannels.xml");
                            // Channels are reloaded together with buckets, so asking for Buckets
                            // always resets both tables.
                            SaveDataTableToDB("t_BAS_MachineChannels", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0], true), "select MachineID,MachineCode,ChannelNo,BucketID from t_BAS_MachineChannels where 1=0");
                            break;
                        case "IOConfig1":
                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\IOConfig1.xml");
                            // Called without the flag, so only the Corp and MachineID columns,
                            // where present, are overwritten.
                            SaveDataTableToDB("t_BAS_IOConfig1", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select MachineID,IOGroup,IOName,[zh-CN],[zh-TW],[en-US],IOAddress,IOLength,IOValue,LanguageWordCode from t_BAS_IOConfig1 where 1=0");
                            break;
                        case "IOConfig2":
                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\IOConfig2.xml");
                            SaveDataTableToDB("t_BAS_IOConfig2", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select MachineID,IOGroup,IOName,IOAddress,IOLength from t_BAS_IOConfig2 where 1=0");
                            break;
                        case "MachineParameter":
                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\MachineParameter.xml");
                            SaveDataTableToDB("t_BAS_MachineParameter", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0], true), "select MachineID,MachineCode,ChannelNo,Speed2,Speed3,Tolerance,DropDiff,Inching from t_BAS_MachineParameter where 1=0");
                            break;
                        case "WordBank":
                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\WordBank.xml");
                            // Word bank rows skip UptMachineID and are saved exactly as the XML
                            // gives them.
                            SaveDataTableToDB("t_SYS_WordBank", ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0], "select WordGroup,WordCode,WordName,[zh-CN],[zh-TW],[en-US],SortID,LanguageWordCode from t_SYS_WordBank where 1=0");
                            break;
                        case "Other":
                            // These truncates are only queued; nothing runs until ExecuteSqlTran
                            // at the end of this case.
                            sb.Clear();
                            sb.Append("truncate table t_BAS_BucketStock");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_BAS_BucketStockAdjustment");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_BAS_BucketStockWorkOrder");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_BAS_MaterialBarcode");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_BAS_Parts");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            // Buckets keep their rows but lose their part numbers, since the parts
                            // table is emptied above.
                            sb.Append("update t_BAS_Buckets set PartNo =''");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_Formula");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_FormulaEntry");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_FormulaParameter");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_RealtimeWeighingRecord");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_WeighingRecord");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_WeighingRecordBarcode");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_WorkOrder");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_WorkOrderCompletionBarcode");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_WorkOrderFormula");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_SYS_AlarmLog");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_SYS_OperationLog");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            // object_id returns the table's id when the table exists, so the count
                            // is 1 for a present table and 0 otherwise. Each optional table below
                            // is handled only when it is present.
                            string strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_SYS_ProcErrorLog]')";
                            int countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                sb.Append("truncate table t_SYS_ProcErrorLog");
                                ltSql.Add(sb.ToString());
                                sb.Clear();
                            }

                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_SYS_UploadTasks]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                sb.Append("truncate table t_SYS_UploadTasks");
                                ltSql.Add(sb.ToString());
                                sb.Clear();
                            }
                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_SYS_InterfaceLog]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                sb.Append("truncate table t_SYS_InterfaceLog");
                                ltSql.Add(sb.ToString());
                                sb.Clear();
                            }
                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_SYS_FormulaGroup]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                sb.Append("truncate table t_SYS_FormulaGroup");
                                ltSql.Add(sb.ToString());
                                sb.Clear();
                            }

                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_BAS_Groups]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                // Groups are reloaded at once through SaveDataTableToDB rather
                                // than queued, so this reload reaches the database before the
                                // queued truncates run at the end of the case.
                                xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\Groups.xml");
                                SaveDataTableToDB("t_BAS_Groups", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select [GroupNo] from t_BAS_Groups where 1=0");
                            }

                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_BAS_Shifts]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\Shifts.xml");
                                // Shifts.xml seeds both the current table and the history table
                                // with the same rows, and ShiftsEntry.xml does the same for the
                                // entry tables below.
                                SaveDataTableToDB("t_BAS_Shifts", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select [Guid],ShiftNo,IsDefault,IsEffect from t_BAS_Shifts where 1=0");

                                xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\Shifts.xml");
                                SaveDataTableToDB("t_BAS_ShiftsHistory", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select [Guid],ShiftNo,IsDefault,IsEffect from t_BAS_ShiftsHistory where 1=0");

                                xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\ShiftsEntry.xml");
                                SaveDataTableToDB("t_BAS_ShiftsEntry", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select [ShiftGuid],[ShiftName],[StartTime],[EndTime],[StartTimeMinutes],[EndTimeMinutes],[IsMorrow],[GroupNo] from t_BAS_ShiftsEntry where 1=0");

                                xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\ShiftsEntry.xml");
                                SaveDataTableToDB("t_BAS_ShiftsEntryHistory", UptMachineID(ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0]), "select [ShiftGuid],[ShiftName],[StartTime],[EndTime],[StartTimeMinutes],[EndTimeMinutes],[IsMorrow],[GroupNo] from t_BAS_ShiftsEntryHistory where 1=0");

                            }

                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_EmptyBucketCheckScale]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                sb.Append("truncate table t_MFG_EmptyBucketCheckScale");
                                ltSql.Add(sb.ToString());
                                sb.Clear();
                            }
                            sb.Clear();
                            strSql = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[t_MFG_AutoCheckScaleRecord]')";
                            countTmp = int.Parse(dbHelper.ExecuteScalar(strSql).ToString());
                            if (countTmp > 0)
                            {
                                sb.Append("truncate table t_MFG_AutoCheckScaleRecord");
                                ltSql.Add(sb.ToString());
                                sb.Clear();
                            }
                            // Every statement queued for Other, fixed and optional alike, goes to
                            // the database here in one call.
                            dbHelper.ExecuteSqlTran(ltSql);
                            break;
                        case "AutoFlow":
                            // A fresh list keeps statements already sent by an earlier group from
                            // being queued again.
                            ltSql = new List<string>();
                            sb.Clear();
                            sb.Append("truncate table t_BAS_MachineVATParameters");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_InchFlowHistory");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table t_MFG_MaterialFlowRealTimeValue");
                            ltSql.Add(sb.ToString());
                            sb.Clear();
                            sb.Append("truncate table t_MFG_SpeedAutoFlowHistory");
                            ltSql.Add(sb.ToString());
                            sb.Clear();
                            sb.Append("truncate table t_MFG_WorkOrderAutoFlow");
                            ltSql.Add(sb.ToString());
                            sb.Clear();
                            sb.Append("truncate table t_MFG_WorkOrderPercent");
                            ltSql.Add(sb.ToString());
                            dbHelper.ExecuteSqlTran(ltSql);

                            break;
                        case "BucketParams":
                            string strSqlTmp = "SELECT COUNT(*) FROM dbo.SysObjects WHERE ID = object_id(N'[BucketFrequency]')";
                            int countTmp1 = int.Parse(dbHelper.ExecuteScalar(strSqlTmp).ToString());
                            // continue moves on to the next group name, so a database without
                            // BucketFrequency skips this group entirely.
                            if (countTmp1 <= 0)
                                continue;

                            xmlDoc.Load(Common.Mtd.AssemblyDirectory + "\\XML\\BucketFrequency.xml");
                            DataTable dtTmp = ConvertXMLToDataSet(xmlDoc.InnerXml).Tables[0];
                            // MachineNum is (ScaleNum - EmptyScaleNum) * EachScaleBucketNum, so
                            // empty buckets shrink the range of tanks that are kept.
                            int channelNum = Common.Mtd.MachineNum();
                            for (int i = 0; i < dtTmp.Rows.Count; i++)
                            {
                                // Tanks beyond the usable bucket count are dropped: with
                                // MachineNum 20 and TankNo 1 to 24, rows 21 to 24 are removed and
                                // 20 rows are saved.
                                if (Convert.ToInt32(dtTmp.Rows[i]["TankNo"]) > channelNum)
                                {
                                    dtTmp.Rows.RemoveAt(i);
                                    // RemoveAt shifts later rows down, so the index steps back to
                                    // check the row that moved into position i.
                                    i--;
                                }
                            }
                            SaveDataTableToDB("BucketFrequency", UptMachineID(dtTmp), "select TankNo, LowFrequency, HighFrequency, Interval, Length from BucketFrequency where 1=0");
                            break;
                        case "BucketFlow":
                            // Same fresh start as AutoFlow; only the two slope tables are
                            // truncated.
                            ltSql = new List<string>();

                            sb.Clear();
                            sb.Append("truncate table FrequencySlope");
                            ltSql.Add(sb.ToString());

                            sb.Clear();
                            sb.Append("truncate table FrequencySlopeHistory");
                            ltSql.Add(sb.ToString());

                            dbHelper.ExecuteSqlTran(ltSql);
                            break;
                    }
                }
            }
            catch
            {
                // Groups earlier in the list have already been sent to the database when a later
                // group throws.
                throw;
            }
        }

        /// <summary>
        /// 修改datatable中的MachineID
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable UptMachineID(DataTable dt, bool isUptMachineCode = false)
        {
            try
            {
                
                // Changes the rows in place and returns the same table. A null table passes
                // through as null, and absent columns are left alone. Corp gets BU_Code, while
                // MachineID, and MachineCode when isUptMachineCode is set, both get Mtd.MachineID.
                if (null != dt && dt.Columns.Contains("Corp"))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["Corp"] = Common.Mtd.BU_Code;
                    } 
                }
                if (null != dt && dt.Columns.Contains("MachineID"))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["MachineID"] = Common.Mtd.MachineID;
                    }
                }
                if (isUptMachineCode && null != dt && dt.Columns.Contains("MachineCode"))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["MachineCode"] = Common.Mtd.MachineID;
                    }
                }
                
                return dt;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 将DataTable序列化为XML文件   
        /// </summary>
        /// <param name="xmlDS"></param>
        /// <returns></returns>
        public string ConvertDataTableToXML(DataTable xmlDS)
        {
            // Writes the XML through a MemoryStream in Encoding.Default, then reads the bytes back
            // and decodes them with the same encoding, so the text matches what was written. Any
            // failure returns an empty string.
            XmlTextWriter writer = null;
            try
            {
                MemoryStream stream = new MemoryStream();
                writer = new XmlTextWriter(stream, Encoding.Default);
                xmlDS.WriteXml(writer);
                int count = (int)stream.Length;
                byte[] arr = new byte[count];
                // The stream must be rewound before reading, since writing left its position at
                // the end.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(arr, 0, count);
                UTF8Encoding utf = new UTF8Encoding();
                return Encoding.Default.GetString(arr).Trim();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                // The null-conditional close covers the case where the writer was never created.
                writer?.Close();
            }
        }

        /// <summary>
        /// 将XML文件（含Prop属性）反序列化为DataTable
        /// </summary>
        /// <param name="xmlData"></param>
        /// <returns></returns>
        public DataSet ConvertXMLToDataSet(string xmlData)
        {
            XmlTextReader xmlReader = null;
            try
            {
                DataSet xmlDS = new DataSet();
                StringReader stream = new StringReader(xmlData);
                xmlReader = new XmlTextReader(stream);
                // With no resolver, external entities and DTDs referenced by the XML are not
                // fetched.
                xmlReader.XmlResolver = null;
                xmlDS.ReadXml(xmlReader);
                return xmlDS;
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
                // Any parse failure returns null, so callers that take Tables[0] straight away
                // then throw.
                return null;
            }
            finally
            {
                xmlReader?.Close();
            }
        }
        /// <summary>
        /// Replaces the whole content of TableName with dt's rows: the table is truncated first,
        /// then dt is passed to DB.SaveDataTableToDB with sql as the select. A null or empty sql
        /// falls back to selecting every column with no rows.
        /// </summary>
        public void SaveDataTableToDB(string TableName, DataTable dt,string sql)
        {
            try
            {
                DB dbHelper = new DB();
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("truncate table {0}", TableName);
                // The truncate is sent first and on its own, so rows from an earlier load never
                // mix with dt's rows.
                dbHelper.ExecuteNonQuery(sb.ToString());

                if (string.IsNullOrEmpty(sql))
                {
                    dbHelper.SaveDataTableToDB(string.Format("select * from {0} where 1=0", TableName), dt);
                }
                else
                {
                    dbHelper.SaveDataTableToDB(sql, dt);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取料斗参数设置
        /// </summary>
        /// <returns></returns>
        public DataTable GetBucketParamSetting()
        {
            try
            {
                DB dbHelper = new DB();
                StringBuilder sb = new StringBuilder();
                // Stored values are multiplied by 1000 for display, and id is returned under the
                // name pid.
                sb.AppendLine(" select id pid, Speed2*1000 Speed2,Speed3*1000 Speed3,Inching*1000 Inching,DropDiff*1000 DropDiff,Tolerance*1000 Tolerance, ChannelNo ");
                sb.AppendLine(" from t_BAS_MachineParameter ");
                sb.AppendLine(" where ChannelNo like 'NO.%' ");
                // Only channels named like NO.% are read. Their last two characters are cast to an
                // integer and compared with MachineNum, so NO.07 passes and NO.21 is dropped when
                // MachineNum is 20.
                sb.AppendFormat(" and CAST(RIGHT(ChannelNo,2) AS INT)<= {0} ", Common.Mtd.MachineNum());
                sb.AppendFormat(" and  MachineID={0}", Common.Mtd.MachineID);
                
                // Errors are rethrown here; B_SystemConfig logs them and turns them into null.
                return dbHelper.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 保存料斗参数设置
        /// </summary>
        public void SaveBucketParamSetting(List<MachineParametersModel> ltMpm)
        {
            // Dividing by 1000 reverses the ×1000 applied in GetBucketParamSetting, so the
            // database keeps the unscaled values.
            int each = 1000;
            try
            {
                DB dbHelper = new DB();
                List<string> ltSql = new List<string>();
                StringBuilder sb = new StringBuilder();
                // One update per model, matched by id; an empty list passes no statements to
                // ExecuteSqlTran.
                foreach (MachineParametersModel m in ltMpm)
                {
                    sb.AppendFormat("update t_BAS_MachineParameter set Speed2={0},Speed3={1},Inching={2},DropDiff={3},Tolerance={4} where id={5}",
                        m.Speed2 / each, m.Speed3 / each, m.Inching / each, m.DropDiff / each, m.Tolerance / each,m.id);
                    ltSql.Add(sb.ToString());
                    // Clearing after each statement stops the next update from being appended to
                    // the previous one.
                    sb.Clear();
                }
                // Every update goes to the DB helper in a single ExecuteSqlTran call, and only
                // after all of them are built.
                dbHelper.ExecuteSqlTran(ltSql);
            }
            catch
            {
                throw;
            }
        }
    }
}
