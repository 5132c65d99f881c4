/*
 * Builds and runs the SQL text behind a batch report. It covers a formula pick list, totals per
 * work order, and the completed batches of one work order. For one batch it also covers the
 * weighing records, alarms, material trace and the work order's formula lines, and it can export
 * any result table to XML. Every query method reads its filters from a Model.ReportsModel and
 * picks one of two query shapes on Mtd.IntegratedDbMode. Each passes the finished text to
 * ExecuteDataTable on the shared db field. In integrated mode, tables carry a PMS or LineInventory
 * database prefix where the code gives one, and rows are limited to Mtd.BU_Code and Mtd.MachineID.
 * String filters go through SqlText before they are spliced into the text as literals, and weight
 * columns come back multiplied by 1000.
 */
using Reports.Common;

using Reports.dbHelper;

using System;


using System.Data;

using System.IO;

using System.Text;

using System.Xml;

namespace Reports.DAL.Forms

{
    /// <summary>
    /// Each instance holds one db object that all its query methods share; the methods keep no
    /// other state, so they can be called in any order.
    /// </summary>
    public class D_BatchReport

    {

        DB db = new DB();

        private static string SqlText(string value)

        {

            // Doubles each single quote so a value can sit inside a '...' literal in the SQL text:
            // a'b becomes a''b, which SQL reads back as a'b. A null value stays null, and
            // string.Format then writes it as an empty string.
            return value == null ? null : value.Replace("'", "''");

        }

        public DataTable GetFormula()

        {

            try

            {

                StringBuilder sb = new StringBuilder();

                // The union all puts one blank FormulaCode row ahead of the valid formulas. The
                // order by then sorts the whole union, and '' sorts first, so the list opens with
                // an empty choice. In integrated mode the Corp and MachineID condition joins the
                // where of the second select only, so the blank row is kept in both modes.
                sb.AppendLine(" select '' FormulaCode union all select FormulaCode from t_MFG_Formula where ValidFlag=1 ");

                if (Mtd.IntegratedDbMode) sb.AppendLine(string.Format("and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));

                sb.AppendLine(" order by FormulaCode");

                return db.ExecuteDataTable(sb.ToString());

            }

            catch

            {

                // The catch only rethrows, as in every method here, so query and database errors
                // reach the caller with their original stack trace.
                throw;

            }

        }

        //获取工单信息

        public DataTable GetWorkOrder(Model.ReportsModel rm)

        {

            try

            {

                // Every weight column in this query is multiplied by ScaleFactor. With OrderWeight
                // 2.5 and OrderBatchNum 5, OrderWeight comes out as 2500 and MaterialTotalWeight
                // as 2.5*1000/5 = 500.
                decimal ScaleFactor = 1000m;

                StringBuilder sb = new StringBuilder();

                #region 拼SQL

                // rm.WorkOrderNo and rm.FormulaCode must be non-null, since both are trimmed
                // before SqlText sees them. An empty value gives the pattern '%%', which matches
                // every non-null value.
                if (!Mtd.IntegratedDbMode)

                {

                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t3.FormulaName,t2.FormDate,t2.OrderBatchNum,");

                    sb.AppendLine(string.Format("t2.OrderWeight*{0}/t2.OrderBatchNum MaterialTotalWeight,t2.OrderWeight*{0} OrderWeight,", ScaleFactor));

                    sb.AppendLine("t2.StartTime,t2.FinishTime,t3.CreateTime FormulaCreateTime,t1.BatchWeight,t1.FinishBatchNum ");

                    // Subquery t1 groups the completion barcode rows created between rm.DateFrom
                    // and rm.DateTo, both ends included, into one row per work order. Each row
                    // holds the summed scaled BatchWeight and the number of batches finished in
                    // that window.
                    sb.AppendLine(string.Format("from ( select WorkOrderNo,SUM(BatchWeight*{0}) BatchWeight,COUNT(Batch) FinishBatchNum ", ScaleFactor));

                    sb.AppendLine("from t_MFG_WorkOrderCompletionBarcode ");

                    sb.AppendLine(string.Format(" where CreateTime>='{0}' and CreateTime<='{1}' ", rm.DateFrom, rm.DateTo));

                    sb.AppendLine(string.Format(" and WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine("   group by WorkOrderNo");

                    sb.AppendLine("  ) t1  ");

                    // t2 adds the work order's header row, and t3 adds its formula through
                    // FormulaGUID. Both are left joins, so the outer where decides which unmatched
                    // rows survive.
                    sb.AppendLine(string.Format(" left join ( select * from t_MFG_WorkOrder where WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine(" ) t2 on t1.WorkOrderNo=t2.WorkOrderNo ");

                    sb.AppendLine(string.Format("  left join (select * from t_MFG_Formula where FormulaCode like '%{0}%' ", SqlText(rm.FormulaCode.Trim())));

                    sb.AppendLine("  ) t3 on t2.FormulaGUID=t3.[GUID]");

                    // Requiring t2.WorkOrderNo to match drops work orders whose header row is
                    // missing, since a null never satisfies like. The isnull on t3.FormulaCode
                    // keeps rows without a formula while the formula filter is empty, because ''
                    // like '%%' is true. Once a filter such as F1 is given, those rows are
                    // dropped.
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine(string.Format(" and t2.WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine(string.Format(" and isnull(t3.FormulaCode, '') like '%{0}%' ", SqlText(rm.FormulaCode.Trim())));

                }

                else

                {

                    // Same result columns as the branch above. Here t1 also groups by Corp and
                    // MachineID, so the joins can tie each work order to the site and machine of
                    // its barcode rows.
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t3.FormulaName,t2.FormDate,t2.OrderBatchNum,");

                    sb.AppendLine(string.Format(" t2.OrderWeight*{0}/t2.OrderBatchNum MaterialTotalWeight,t2.OrderWeight*{0} OrderWeight,", ScaleFactor));

                    sb.AppendLine(" t2.StartTime,t2.FinishTime,t3.CreateTime FormulaCreateTime,t1.BatchWeight,t1.FinishBatchNum ");

                    sb.AppendLine(" from (");

                    sb.AppendLine(string.Format("   select Corp,MachineID,WorkOrderNo,SUM(BatchWeight*{0}) BatchWeight,COUNT(Batch) FinishBatchNum ", ScaleFactor));

                    sb.AppendLine("     from PMS.dbo.t_MFG_WorkOrderCompletionBarcode ");

                    sb.AppendLine(string.Format("   where CreateTime>='{0}' and CreateTime<='{1}' ", rm.DateFrom, rm.DateTo));

                    sb.AppendLine(string.Format("   and WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine(string.Format("   and Corp='{0}' and MachineID={1}",Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine("     group by Corp,MachineID,WorkOrderNo");

                    sb.AppendLine("  ) t1  ");

                    sb.AppendLine("  left join ( select * from t_MFG_WorkOrder");

                    sb.AppendLine(string.Format(" where WorkOrderNo like '%{0}%' and BU_Code='{1}' and MachineID={2}) t2", SqlText(rm.WorkOrderNo.Trim()), Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine(" on t1.WorkOrderNo=t2.WorkOrderNo ");

                    // The work order table keeps the site in BU_Code while the barcode table uses
                    // Corp, so the join compares the two columns.
                    sb.AppendLine(" and t2.BU_Code = t1.Corp and t2.MachineID = t1.MachineID");

                    sb.AppendLine(" left join (select * from t_MFG_Formula");

                    sb.AppendLine(string.Format(" where FormulaCode like '%{0}%' and Corp='{1}' and MachineID={2} ) t3", SqlText(rm.FormulaCode.Trim()), Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine(" on t2.FormulaGUID=t3.[GUID]");

                    sb.AppendLine(string.Format(" where t1.WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine(string.Format(" and t2.WorkOrderNo like '%{0}%' ", SqlText(rm.WorkOrderNo.Trim())));

                    sb.AppendLine(string.Format(" and isnull(t3.FormulaCode, '') like '%{0}%' ", SqlText(rm.FormulaCode.Trim())));

                }

                #endregion

                return db.ExecuteDataTable(sb.ToString());

            }

            catch

            {

                throw;

            }

        }

        //获取工单已完成投料信息

        public DataTable GetCompletedBatch(Model.ReportsModel rm)

        {

            try

            {

                decimal ScaleFactor = 1000m;

                StringBuilder sb = new StringBuilder();

                #region 拼SQL

                // Lists one row per completion barcode of exactly rm.WorkOrderNo, not the partial
                // match used in GetWorkOrder, within the inclusive date range and ordered by
                // Batch. BatchWeight and ReweighingWeight are scaled by 1000.
                if (!Mtd.IntegratedDbMode)

                {

                    sb.AppendLine(string.Format(" select Batch,BatchWeight*{0} BatchWeight,Barcode,CreateTime,op1,ReweighingWeight*{0} ReweighingWeight,IsCheckingError from t_MFG_WorkOrderCompletionBarcode ", ScaleFactor));

                    sb.AppendLine(string.Format(" where WorkOrderNo='{0}' and CreateTime>='{1}' and CreateTime<='{2}' order by Batch ", SqlText(rm.WorkOrderNo), rm.DateFrom, rm.DateTo));

                }

                else

                {

                    // Same columns, read from the PMS database and limited to the current Corp and
                    // MachineID.
                    sb.AppendLine(string.Format(" select Batch,BatchWeight*{0} BatchWeight,Barcode,CreateTime,op1,ReweighingWeight*{0} ReweighingWeight,IsCheckingError  " , ScaleFactor));

                    sb.AppendLine(" from PMS.dbo.t_MFG_WorkOrderCompletionBarcode ");

                    sb.AppendLine(string.Format(" where WorkOrderNo='{0}' and CreateTime>='{1}' and CreateTime<='{2}'", SqlText(rm.WorkOrderNo), rm.DateFrom, rm.DateTo));

                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}",Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine(" order by Batch");

                }

                #endregion

                return db.ExecuteDataTable(sb.ToString());

            }

            catch

            {

                throw;

            }

        }

        //获取工单已完成投料的称料记录

        public DataTable GetWeighingRecord(Model.ReportsModel rm)

        {

            try

            {

                decimal ScaleFactor = 1000m;

                StringBuilder sb = new StringBuilder();

                #region 拼SQL

                // @wo holds the quoted work order once, so the three filters on it below all use
                // the same value.
                sb.AppendLine(" declare @wo varchar(100) ");

                sb.AppendLine(string.Format(" set @wo = '{0}' ", SqlText(rm.WorkOrderNo)));

                // With ScaleFactor at 1000 this branch runs and rounds the scaled weights to one
                // decimal. ErrorValue treats a missing weighing or set weight as 0: weighed 0.102
                // against a set 0.1 gives (0.102 - 0.1)*1000 = 2.0.
                if (ScaleFactor == 1000m)

                {

                    sb.AppendFormat("select t1.MaterialNo,t2.PartName,isnull(t5.ChannelNo,'0') ChannelNo,Convert(decimal(18,1),t1.WeighingValue*{0}) WeighingValue,t1.IsError ", ScaleFactor);

                    sb.AppendLine(string.Format(" ,t1.WeighTime,Convert(decimal(18,1),t3.MaterialWeight*{0}) SetValue", ScaleFactor));

                    sb.AppendLine(string.Format(" ,Convert(decimal(18,1),(ISNULL(t1.WeighingValue,0) - isnull(t3.MaterialWeight,0))*{0}) ErrorValue ", ScaleFactor));

                }

                else

                {

                    sb.AppendFormat("select t1.MaterialNo,t2.PartName,isnull(t5.ChannelNo,'0') ChannelNo,t1.WeighingValue*{0} WeighingValue,t1.IsError ", ScaleFactor);

                    sb.AppendLine(string.Format(" ,t1.WeighTime,t3.MaterialWeight*{0} SetValue", ScaleFactor));

                    sb.AppendLine(string.Format(" ,(ISNULL(t1.WeighingValue,0) - isnull(t3.MaterialWeight,0))*{0} ErrorValue ", ScaleFactor));

                }

                // ErrorRate is the deviation as a percentage of the set weight, rounded to two
                // decimals: the same 0.102 against 0.1 gives 0.002/0.1*100 = 2.00. It is null when
                // the set weight is missing or 0, so the division is not reached for a zero set
                // weight.
                sb.AppendLine(" ,( case when (t3.MaterialWeight is null or t3.MaterialWeight = 0) then null else ");

                sb.AppendLine(" Convert(decimal(18,2),(ISNULL(t1.WeighingValue,0) - isnull(t3.MaterialWeight,0)) / t3.MaterialWeight * 100) ");

                sb.AppendLine(" end )  ErrorRate ");

                // t1 takes only the IsValid=1 weighing records of rm.Batch, t2 adds the part name,
                // and t3 adds the set weight from the work order's formula lines. t4 and t5 then
                // map the material to its bucket and that bucket's channel, and ChannelNo shows
                // '0' when no channel is found. A record repeats once per match if its material
                // matches several formula lines or buckets.
                if (!Mtd.IntegratedDbMode)

                {

                    sb.AppendLine(" from (select * from t_MFG_WeighingRecord ");

                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} and IsValid=1", rm.Batch));

                    sb.AppendLine("  ) t1 ");

                    sb.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo  ");

                    sb.AppendLine(" left join (	select ChannelNo,MaterialNo,MaterialWeight from t_MFG_WorkOrderFormula ");

                    sb.AppendLine(" where WorkOrderNo=@wo ");

                    sb.AppendLine("  ) t3 on t1.MaterialNo=t3.MaterialNo ");

                    sb.AppendLine(" left join t_BAS_Buckets t4 on t1.MaterialNo=t4.PartNo ");

                    sb.AppendLine(" left join t_BAS_MachineChannels t5 on t4.id=t5.BucketID ");

                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} ", rm.Batch));

                    sb.AppendLine(" order by ChannelNo ");

                }

                else

                {

                    sb.AppendLine(" from (select * from PMS.dbo.t_MFG_WeighingRecord  ");

                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} and IsValid=1", rm.Batch));

                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine("  ) t1 ");

                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo  ");

                    sb.AppendLine(" left join (	select MachineID,ChannelNo,MaterialNo,MaterialWeight from t_MFG_WorkOrderFormula ");

                    sb.AppendLine(" where WorkOrderNo=@wo ");

                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));

                    // t3 is also tied to t1's MachineID, and t4 and t5 to t1's Corp and MachineID,
                    // so formula, bucket and channel lookups stay on the record's own machine.
                    sb.AppendLine("  ) t3 on t1.MaterialNo=t3.MaterialNo and t3.MachineID = t1.MachineID");

                    sb.AppendLine(" left join t_BAS_Buckets t4 on t1.MaterialNo=t4.PartNo ");

                    sb.AppendLine(" and t4.Corp=t1.Corp and t4.MachineID=t1.MachineID");

                    sb.AppendLine(" left join t_BAS_MachineChannels t5 on t4.id=t5.BucketID ");

                    sb.AppendLine(" and t5.Corp=t1.Corp and t5.MachineID=t1.MachineID");

                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} ", rm.Batch));

                    sb.AppendLine(" order by ChannelNo ");

                }

                #endregion

                return db.ExecuteDataTable(sb.ToString());

            }

            catch

            {

                throw;

            }

        }

        //获取工单报警信息

        public DataTable GetAlarmMsg(Model.ReportsModel rm)

        {

            try

            {

                StringBuilder sb = new StringBuilder();

                #region 拼SQL

                if (!Mtd.IntegratedDbMode)

                {

                    // Reads the alarms of exactly rm.WorkOrderNo and rm.Batch in time order. The
                    // t2 left join on WordGroup 'AlarmGroup' adds each alarm group's word bank
                    // entry, and alarms with no entry are kept with null group columns.
                    sb.AppendLine(" select t1.AlarmTime,t1.AlarmCode,t1.AlarmMsg,t2.LanguageWordCode AlarmGroup,t2.WordName AlarmGroupText from ( ");

                    sb.AppendLine(" select AlarmTime,AlarmCode,AlarmMsg,AlarmGroup from t_SYS_AlarmLog ");

                    sb.AppendLine(string.Format("  where WorkOrderNo='{0}' and Batch={1} ) t1 ", SqlText(rm.WorkOrderNo), rm.Batch));

                    sb.AppendLine(" left join ( select WordCode,WordName,LanguageWordCode from t_SYS_WordBank where WordGroup='AlarmGroup') t2 ");

                    sb.AppendLine(" on t1.AlarmGroup=t2.WordCode order by AlarmTime ");

                }

                else

                {

                    sb.AppendLine(" select t1.AlarmTime,t1.AlarmCode,t1.AlarmMsg,t2.LanguageWordCode AlarmGroup,t2.WordName AlarmGroupText from ( ");

                    sb.AppendLine(" select AlarmTime,AlarmCode,AlarmMsg,AlarmGroup from PMS.dbo.t_SYS_AlarmLog ");

                    sb.AppendLine(string.Format("  where WorkOrderNo='{0}' and Batch={1}  ", SqlText(rm.WorkOrderNo), rm.Batch));

                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1} ) t1", Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine(" left join ( select WordCode,WordName,LanguageWordCode from t_SYS_WordBank where WordGroup='AlarmGroup') t2 ");

                    sb.AppendLine(" on t1.AlarmGroup=t2.WordCode order by AlarmTime ");

                }

                #endregion

                DataTable dt = db.ExecuteDataTable(sb.ToString());

                if (dt != null)

                {

                    // Overwrites AlarmMsg and AlarmGroupText in place with what Mtd.GetWordByCode
                    // returns for the stored AlarmMsg and for the AlarmGroup column, which carries
                    // the word bank's LanguageWordCode. An unmatched group is DBNull, which
                    // ToString() turns into an empty string.
                    foreach (DataRow dr in dt.Rows)

                    {

                        dr["AlarmMsg"] = Mtd.GetWordByCode(dr["AlarmMsg"].ToString(), dr["AlarmMsg"].ToString());

                        dr["AlarmGroupText"] = Mtd.GetWordByCode(dr["AlarmGroup"].ToString(), dr["AlarmGroup"].ToString());

                    }

                }



                return dt;

            }

            catch

            {

                throw;

            }

        }

        //获取追溯信息

        public DataTable GetTraceData(Model.ReportsModel rm)

        {

            try

            {

                decimal ScaleFactor = 1000m;

                StringBuilder sb = new StringBuilder();

                #region 拼SQL

                if (!Mtd.IntegratedDbMode)

                {

                    // Returns one row per valid weighing record of the batch and per valid barcode
                    // weighed on the same work order, batch and channel. ISNULL takes the
                    // barcode's own weighed value when there is one, otherwise the record's. So a
                    // record of 0.5 fed from barcodes of 0.3 and 0.2 gives two rows of 300 and
                    // 200, and a record with no barcode gives one row of 500.
                    sb.AppendLine(string.Format("select t1.MaterialNo,t2.PartName,ISNULL(t3.WeighingValue,t1.WeighingValue)*{0} WeighingValue", ScaleFactor));

                    sb.AppendLine(" ,t3.Barcode,t4.UnitBarcodeWeight,t5.op1,t5.CreateTime,t4.ExpirationDate from t_MFG_WeighingRecord t1 ");

                    sb.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");

                    sb.AppendLine(" left join t_MFG_WeighingRecordBarcode t3 on t1.WorkOrderNo=t3.WorkOrderNo and t1.Batch=t3.Batch and t1.ChannelNo=t3.ChannelNo ");

                    sb.AppendLine(" and t3.IsValid=1");

                    // t4 adds the barcode's unit weight and expiration date, and t5 adds the
                    // operator and time from the bucket stock row for that barcode.
                    sb.AppendLine(" left join t_BAS_MaterialBarcode t4 on t3.Barcode=t4.Barcode ");

                    sb.AppendLine(" left join t_BAS_BucketStock t5 on t4.Barcode=t5.Barcode ");

                    sb.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' and t1.Batch={1}", SqlText(rm.WorkOrderNo), rm.Batch));

                    sb.AppendLine(" and t1.IsValid=1");

                }

                else

                {

                    sb.AppendLine(string.Format("select t1.MaterialNo,t2.PartName,ISNULL(t3.WeighingValue,t1.WeighingValue)*{0} WeighingValue", ScaleFactor));

                    sb.AppendLine(" ,t3.Barcode,t4.UnitBarcodeWeight,t5.op1,t5.CreateTime,t4.ExpirationDate  ");

                    sb.AppendLine(" from PMS.dbo.t_MFG_WeighingRecord t1");

                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");

                    sb.AppendLine(" left join PMS.dbo.t_MFG_WeighingRecordBarcode t3 on t1.WorkOrderNo=t3.WorkOrderNo and t1.Batch=t3.Batch and t1.ChannelNo=t3.ChannelNo ");

                    sb.AppendLine(" and t3.IsValid=1");

                    sb.AppendLine(" and t3.Corp=t1.Corp and t3.MachineID=t1.MachineID");

                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_MaterialBarcode t4 on t3.Barcode=t4.Barcode ");

                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_BucketStock t5 on t4.Barcode=t5.Barcode ");

                    sb.AppendLine(" and t5.Corp=t1.Corp and t5.MachineID=t1.MachineID");

                    sb.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' and t1.Batch={1}", SqlText(rm.WorkOrderNo), rm.Batch));
                    sb.AppendLine(" and t1.IsValid=1");
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));

                }

                #endregion

                return db.ExecuteDataTable(sb.ToString());

            }

            catch

            {

                throw;

            }

        }

        //获取工单报表工单配方

        public DataTable GetWorkOrderFormula(Model.ReportsModel rm)

        {

            try

            {

                decimal ScaleFactor = 1000m;

                StringBuilder sb = new StringBuilder();

                #region 拼SQL

                if (!Mtd.IntegratedDbMode)

                {

                    // Returns the formula lines of exactly rm.WorkOrderNo ordered by channel, with
                    // MaterialWeight, Speed2, Speed3, Inching, DropDiff and Tolerance all
                    // multiplied by 1000; lines without a channel show '0'. AppendFormat adds no
                    // line break, so the spaces at the ends of these pieces keep the SQL words
                    // apart.
                    sb.AppendFormat("select isnull(ChannelNo,'0') ChannelNo,MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,Speed2*{0} Speed2,Speed3*{0} Speed3, ", ScaleFactor);

                    sb.AppendFormat(" Inching*{0} Inching,DropDiff*{0} DropDiff,Tolerance*{0} Tolerance from t_MFG_WorkOrderFormula t1 ", ScaleFactor);

                    sb.AppendLine(string.Format(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo where WorkOrderNo='{0}' order by ChannelNo ", SqlText(rm.WorkOrderNo)));

                }

                else

                {

                    sb.AppendLine(string.Format("select isnull(ChannelNo,'0') ChannelNo,MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,Speed2*{0} Speed2,Speed3*{0} Speed3, ", ScaleFactor));

                    sb.AppendLine(string.Format(" Inching*{0} Inching,DropDiff*{0} DropDiff,Tolerance*{0} Tolerance ", ScaleFactor));

                    sb.AppendLine(" from t_MFG_WorkOrderFormula t1");

                    sb.AppendLine(" left join  LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo");

                    sb.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' ", SqlText(rm.WorkOrderNo)));

                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));

                    sb.AppendLine(" order by ChannelNo ");

                }

                #endregion

                return db.ExecuteDataTable(sb.ToString());

            }

            catch

            {

                throw;

            }

        }

        /// <summary>
        /// Writes the table as an XML file and returns true, or returns false without touching the
        /// disk when the table is null or has no rows. Any file already at the path is deleted
        /// first, and a missing directory is created. The path needs a directory part, since for a
        /// bare file name GetDirectoryName gives an empty string, which CreateDirectory rejects.
        /// </summary>
        public bool Export(string pSaveToFilePath, DataTable pSourceDt)

        {

            try

            {

                if (pSourceDt == null || pSourceDt.Rows.Count < 1)

                {

                    return false;

                }

                if (File.Exists(pSaveToFilePath))

                {

                    File.Delete(pSaveToFilePath);

                }

                string fName = Path.GetDirectoryName(pSaveToFilePath);

                if (!Directory.Exists(fName))

                {

                    Directory.CreateDirectory(fName);

                }

                if (Directory.Exists(fName))

                {

                    XmlDocument xmlDoc = new XmlDocument();

                    XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");

                    xmlDoc.AppendChild(node);

                    XmlNode rootNode = xmlDoc.CreateElement("Root");

                    xmlDoc.AppendChild(rootNode);

                    // Each data row becomes a Row element under Root, with one attribute per
                    // column named after the column and holding its ToString() text, so DBNull
                    // gives an empty attribute. For example, Batch 1 and BatchWeight 500 are
                    // written as <Row Batch="1" BatchWeight="500" />.
                    foreach (DataRow dr in pSourceDt.Rows)

                    {

                        XmlNode row = xmlDoc.CreateNode(XmlNodeType.Element, "Row", null);

                        foreach (DataColumn dc in pSourceDt.Columns)

                        {

                            ((XmlElement)row).SetAttribute(dc.ColumnName, dr[dc.ColumnName].ToString());

                        }

                        rootNode.AppendChild(row);

                    }

                    // Save writes the whole document, utf-8 declaration included, to the path
                    // cleared above.
                    xmlDoc.Save(pSaveToFilePath);

                }

                return true;

            }

            catch

            {

                throw;

            }

        }



        public void GetRdlcParameters(string WorkOrderNo, string FormulaCode, ref string WOBeginTime, ref string WOFinishTime, ref string FormulaCreateTime)

        {

            try

            {

            }

            catch

            {

                throw;

            }

        }

    }

}
