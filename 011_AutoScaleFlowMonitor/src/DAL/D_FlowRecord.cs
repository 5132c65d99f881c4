/*
 * Data access for flow records kept in one database per month, plus the slope-history and bucket
 * tables read through the default connection. getDBName turns a date range into the names of the
 * monthly databases that exist on the server, checking each with isDBName. GetFlowRecordH unions
 * the flowrecord table of each of those databases and returns the name list with the rows.
 * GetFlowRecords reuses that list to fetch detail columns. Optional work order, batch and tank
 * filters are added as SQL parameters only when non-empty, and every public method logs any
 * exception and returns an empty table or tuple instead of throwing.
 */
using AutoScaleFlowMonitor.dbHelper;
using FilesOperation;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using static FilesOperation.Log;

namespace AutoScaleFlowMonitor.DAL
{
    public class D_FlowRecord
    {
        /// <summary>
        /// DB opens a new connection for each call, so this one helper serves every query here.
        /// </summary>
        DB db = new DB();

        private bool isDBName(string strDBName)
        {
            string strSql = "select COUNT(*) from sys.sysdatabases where name=@name";

            // sys.sysdatabases holds one row per database on the server. COUNT(*) comes back as an
            // int, which allows the direct cast.
            return (int)db.ExecuteScalar(strSql, CommandType.Text, new SqlParameter[] { new SqlParameter("@name", strDBName) }) > 0;
        }

        /// <summary>
        /// Monthly names follow "Flowrecord_" + yyyyMM + "01", and only the year and month of each
        /// date matter. For a range from month M to M+3 it checks M, M+1, M+2 and M+3 in that order
        /// and keeps only names that exist. The list therefore stays in ascending month order and
        /// may be empty or have gaps.
        /// </summary>
        private List<string> getDBName(DateTime dateTimeFrom,DateTime dateTimeTo)
        {
            List<string> result = new List<string>();

            string strDBName01 = string.Empty;
            string strDBName02 = string.Empty;

            if (dateTimeTo.ToString("yyyyMM") == dateTimeFrom.ToString("yyyyMM"))
            {
                strDBName01 = "Flowrecord_" + dateTimeFrom.ToString("yyyyMM") + "01";

                if (isDBName(strDBName01))
                {
                    result.Add(strDBName01);
                }

                return result;
            }
            else if(dateTimeTo.ToString("yyyyMM") != dateTimeFrom.ToString("yyyyMM"))
            {
                strDBName01 = "Flowrecord_" + dateTimeFrom.ToString("yyyyMM") + "01";
                strDBName02 = "Flowrecord_" + dateTimeTo.ToString("yyyyMM") + "01";

                if (isDBName(strDBName01))
                {
                    result.Add(strDBName01);
                }

                // Walks the first day of each month strictly between the two months. If dateTimeTo
                // falls in an earlier month than dateTimeFrom, the loop body never runs and only
                // the from and to names are checked, in that order.
                for (DateTime month = new DateTime(dateTimeFrom.Year, dateTimeFrom.Month, 1).AddMonths(1); month < new DateTime(dateTimeTo.Year, dateTimeTo.Month, 1); month = month.AddMonths(1))
                {
                    string strDBNameMid = "Flowrecord_" + month.ToString("yyyyMM") + "01";

                    if (isDBName(strDBNameMid))
                    {
                        result.Add(strDBNameMid);
                    }
                }

                if (isDBName(strDBName02))
                {
                    result.Add(strDBName02);
                }

                return result;
            }
            else
            {
                return result;
            }

        }

        /// <summary>
        /// 獲取流量記錄表-不包含投料區流量數據
        /// </summary>
        public Tuple<DataTable,List<string>> GetFlowRecordH(DateTime dateTimeFrom, DateTime dateTimeTo,string workOrderNo,string batch,string tankNo)
        {
            try
            {
                List<string> dbNameList = getDBName(dateTimeFrom, dateTimeTo);

                // No monthly database exists for the range, so both the table and the list come
                // back empty.
                if (dbNameList.Count<=0)
                {
                    return new Tuple<DataTable, List<string>>(new DataTable(),new List<string>());
                }

                // The filter text is built once and appended to every union branch. Each branch
                // repeats the same parameter names, but each SqlParameter is added only once,
                // since SQL Server lets one statement reference a parameter several times.
                StringBuilder sbWhere = new StringBuilder();
                List<SqlParameter> parameters = new List<SqlParameter>();

                if (!string.IsNullOrEmpty(workOrderNo))
                {
                    sbWhere.AppendLine(" and  WorkOrderNo = @WorkOrderNo ");
                    parameters.Add(new SqlParameter("@WorkOrderNo", workOrderNo));
                }

                if (!string.IsNullOrEmpty(batch))
                {
                    sbWhere.AppendLine(" and  Batch = @Batch ");
                    parameters.Add(new SqlParameter("@Batch", batch));
                }

                if (!string.IsNullOrEmpty(tankNo))
                {
                    sbWhere.AppendLine(" and  TankNo = @TankNo ");
                    parameters.Add(new SqlParameter("@TankNo", tankNo));
                }

            StringBuilder sbSql = new StringBuilder();

                sbSql.AppendLine("select * from");
                sbSql.AppendLine("(");

                for (int i = 0; i < dbNameList.Count; i++)
                {
                    if (i > 0)
                        sbSql.AppendLine("union all");
                    sbSql.AppendLine($"select * from {dbNameList[i]}.[dbo].[flowrecord] ");
                    // Only the date part is used. The window runs from midnight of the from day to
                    // 23:59:59 of the to day, whatever times were passed in, and every monthly
                    // table gets the same window. Only rows with Speed 5 are kept.
                    sbSql.Append($" where  CreateTime >= '{ dateTimeFrom.ToString("yyyy-MM-dd")} 0:00:00' and CreateTime <= '{dateTimeTo.ToString("yyyy-MM-dd")} 23:59:59' ");
                    sbSql.AppendLine($" and Speed = 5 ");
                    sbSql.AppendLine(sbWhere.ToString());
                }

                sbSql.AppendLine(") a");
                // SQL Server requires the alias on the derived table. The ordering applies across
                // all months together.
                sbSql.AppendLine("order by WorkOrderNo, Batch, TankNo asc");

                // The name list goes back with the rows so later detail queries read the same
                // databases without checking again.
                return new Tuple<DataTable, List<string>> (db.ExecuteDataTable(sbSql.ToString(), CommandType.Text, parameters.ToArray()),dbNameList);              
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new Tuple<DataTable, List<string>>(new DataTable(), new List<string>());
            }
        }

        /// <summary>
        /// 獲取流量表
        /// </summary>
        public DataTable GetFlowRecords(string workOrderNo, string batch, string tankNo,List<string> dbNameList)
        {
            try
            {
                // A null list throws here and lands in the catch, so it also yields an empty
                // table.
                if (dbNameList.Count <= 0)
                {
                    return new DataTable();
                }

                StringBuilder sbWhere = new StringBuilder();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // "where 1 = 1" lets each optional filter begin with "and", whichever filters are
                // present.
                sbWhere.AppendLine(" where  1 = 1 ");

                if (!string.IsNullOrEmpty(workOrderNo))
                {
                    sbWhere.AppendLine(" and  WorkOrderNo = @WorkOrderNo ");
                    parameters.Add(new SqlParameter("@WorkOrderNo", workOrderNo));
                }

                if (!string.IsNullOrEmpty(batch))
                {
                    sbWhere.AppendLine(" and  Batch = @Batch ");
                    parameters.Add(new SqlParameter("@Batch", batch));
                }

                if (!string.IsNullOrEmpty(tankNo))
                {
                    sbWhere.AppendLine(" and  TankNo = @TankNo ");
                    parameters.Add(new SqlParameter("@TankNo", tankNo));
                }

                StringBuilder sbSql = new StringBuilder();

                // Unlike GetFlowRecordH, this has no date or Speed limit. It returns every row
                // matching the filters in the listed databases, ordered by BatchSecond across the
                // union. With all filters empty, it returns the whole tables.
                sbSql.AppendLine("select ID, WorkOrderNo, Batch, TankNo,Speed,SpeedGUID, SetValue, Frequency, BatchSecond, RealTimeValue from");
                sbSql.AppendLine("(");

                for (int i = 0; i < dbNameList.Count; i++)
                {
                    if (i > 0)
                        sbSql.AppendLine("union all");
                    sbSql.AppendLine($" select ID, WorkOrderNo, Batch, TankNo,Speed,SpeedGUID, SetValue, Frequency, BatchSecond, RealTimeValue from {dbNameList[i]}.[dbo].[flowrecord] ");
                    sbSql.AppendLine(sbWhere.ToString());
                }

                sbSql.AppendLine(") a");
                sbSql.AppendLine("order by BatchSecond asc");

                return db.ExecuteDataTable(sbSql.ToString(), CommandType.Text, parameters.ToArray());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new DataTable();
            }
        }


        /// <summary>
        /// 獲取斜率記錄表
        /// </summary>
        public DataTable GetFrequencySlopeHistorys(string workOrderNo, string batch, string tankNo)
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                List<SqlParameter> parameters = new List<SqlParameter>();

                // Reads FrequencySlopeHistory from the database named in the connection string,
                // not from the monthly databases, so no date range applies.
                sbSql.AppendLine(" select ID, WorkOrderNo, Batch, TankNo, Speed, Frequency, Slope, IsRun, SlopePercent,CreateTime from FrequencySlopeHistory ");
                sbSql.AppendLine(" where  1 = 1 ");

                if (!string.IsNullOrEmpty(workOrderNo))
                {
                    sbSql.AppendLine(" and  WorkOrderNo = @WorkOrderNo ");
                    parameters.Add(new SqlParameter("@WorkOrderNo", workOrderNo));
                }

                if (!string.IsNullOrEmpty(batch))
                {
                    sbSql.AppendLine(" and  Batch = @Batch ");
                    parameters.Add(new SqlParameter("@Batch", batch));
                }

                if (!string.IsNullOrEmpty(tankNo))
                {
                    sbSql.AppendLine(" and  TankNo = @TankNo ");
                    parameters.Add(new SqlParameter("@TankNo", tankNo));
                }
                sbSql.AppendLine(" order by id ");
                return db.ExecuteDataTable(sbSql.ToString(), CommandType.Text, parameters.ToArray());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new DataTable();
            }
        }

        public DataTable GetBuckets()
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();

                // The label joins BucketNo and PartNo with a hyphen, so bucket "3" with part "A1"
                // gives "3-A1". Rows with an empty or NULL PartNo are filtered out.
                sbSql.AppendLine(" select [BucketNo] ,[BucketNo] + '-' + [PartNo] [BucketPart]");
                sbSql.AppendLine(" from t_BAS_Buckets");
                sbSql.AppendLine(" where PartNo !='' and PartNo is not null");

                return db.ExecuteDataTable(sbSql.ToString());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new DataTable();
            }
        }




    }
}
