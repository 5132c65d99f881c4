/*
 * Records the results of weighing production batches in SQL Server tables. Each method builds
 * T-SQL text with string formatting and hands it to the DB helper held in dbo. The completion
 * methods write one row per batch to t_MFG_WorkOrderCompletionBarcode, can advance the work
 * order's finished batch number, and add a t_MFG_WeighingRecord row for each weighed channel.
 * AddRealTimeWeighingRecord draws down bucket stock barcodes for one channel in a single
 * server-side script. The remaining methods log scale calibration readings, read the next
 * unprinted batch barcode, and move work orders through OrderState values such as 2 and 3. Work
 * order numbers, barcodes, operator IDs and similar text values pass through SqlEscape before they
 * are placed inside quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections;
using dbHelper;
using ControllerModel;

namespace ControllerDAL
{
    public class WeighingRecord
    {
        /// <summary>
        /// DB helper that every method uses to run its SQL. A constructor sets it and nothing
        /// replaces it afterwards.
        /// </summary>
        private DB dbo;
        public WeighingRecord()
        {
            // Uses DB's parameterless constructor, so the DB class decides which connection is
            // used.
            dbo = new DB();
        }
        public WeighingRecord(string connectionString)
        {
            // Hands the given connection string to DB, so all statements from this instance go to
            // that database.
            dbo = new DB(connectionString);
        }

        /// <summary>
        /// Turns a value into text that can sit inside a T-SQL string literal. Null becomes an
        /// empty string; otherwise ToString is called and each single quote is doubled, so a'b
        /// becomes a''b.
        /// </summary>
        private static string SqlEscape(object value)
        {
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 增加称量履历
        /// </summary>
        public bool AddWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // The catch block rethrows whatever the building or execution steps raise, so callers
            // see the exception instead of a false result.
            try
            {
                // Statements are queued in the order they must run: the completion row insert,
                // then the work order update, then one detail insert per channel.
                ArrayList SQLStringList=new ArrayList();
                StringBuilder strSql = new StringBuilder();
                // Stays 0 when the list is null or empty, and is then stored as a BatchWeight of
                // 0.
                double TotalGrossWeight = 0;
                if (workOrderCompletionBarcodeModel.ListWeighingRecordModels != null && workOrderCompletionBarcodeModel.ListWeighingRecordModels.Count() > 0)
                {
                    // Sums WeighingValue over every channel, with auto-measured items included,
                    // e.g. 12.5 + 7.5 gives a BatchWeight of 20.
                    TotalGrossWeight = (double)workOrderCompletionBarcodeModel.ListWeighingRecordModels.Sum(st => st.WeighingValue);
                }
                strSql.AppendLine(" INSERT INTO [dbo].[t_MFG_WorkOrderCompletionBarcode] ");
                strSql.AppendLine("            ([WorkOrderNo] ");
                strSql.AppendLine("            ,[Batch] ");
                strSql.AppendLine("            ,[FormulaType] ");
                strSql.AppendLine("            ,[BatchWeight] ");
                strSql.AppendLine("            ,[Barcode] ");
                strSql.AppendLine("            ,[op1] ");
                strSql.AppendLine("            ,[IsPrint] ");
                strSql.AppendLine("            ,[ShiftGuid] ");
                strSql.AppendLine("            ,[ReweighingWeight] ");
                strSql.AppendLine("            ,[IsWeighingError] ");
                strSql.AppendLine("            ,[IsCheckingError] ");
                strSql.AppendLine("            ,[CreateTime]) ");
                strSql.AppendLine("      VALUES ");
                strSql.AppendLine(string.Format("            ('{0}' ", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo)));
                // Numeric values such as the batch number go in without quotes; only text columns
                // are quoted.
                strSql.AppendLine(string.Format("            ,{0} ", workOrderCompletionBarcodeModel.CurrentBatch));
                // FormulaType is always the fixed value Formula_D, in this insert and in the
                // detail rows below.
                strSql.AppendLine("            ,'Formula_D' ");
                strSql.AppendLine(string.Format("            ,{0} ", TotalGrossWeight));
                strSql.AppendLine(string.Format("            ,'{0}' ", SqlEscape(workOrderCompletionBarcodeModel.Barcode)));
                strSql.AppendLine(string.Format("            ,'{0}' ", SqlEscape(workOrderCompletionBarcodeModel.OperatorID)));
                // IsPrint is written as the quoted text '1' or '0' and left for SQL Server to
                // convert.
                strSql.AppendLine(string.Format("            ,'{0}' ",workOrderCompletionBarcodeModel.IsPrint?1:0));
                // ShiftGuid comes from a subquery for the shift flagged both default and
                // effective. If no shift qualifies the value is NULL; if more than one does, SQL
                // Server raises an error and the statement fails.
                strSql.AppendLine(" ,(select [Guid] from t_BAS_Shifts where IsDefault=1 and IsEffect=1)");
                // The model's CheckWeight is stored in the ReweighingWeight column.
                strSql.AppendLine(string.Format("            ,'{0}' ",workOrderCompletionBarcodeModel.CheckWeight));
                strSql.AppendLine(string.Format("            ,{0} ", workOrderCompletionBarcodeModel.IsWeighingError ? 1 : 0));
                strSql.AppendLine(string.Format("            ,{0} ", workOrderCompletionBarcodeModel.IsCheckingError ? 1 : 0));
                // CreateTime uses the database server's clock, not the client's.
                strSql.AppendLine("            ,getdate()) ");
                SQLStringList.Add(strSql.ToString());

                strSql = new StringBuilder();
                strSql.AppendLine("   update [dbo].[t_MFG_WorkOrder] ");
                // FinishBatchNum is set to the current batch number rather than incremented, so it
                // holds the latest batch recorded.
                strSql.AppendLine(string.Format("   set [FinishBatchNum]={0} ", workOrderCompletionBarcodeModel.CurrentBatch));
                strSql.AppendLine(string.Format("   where WorkOrderNo='{0}' ", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo)));
                SQLStringList.Add(strSql.ToString());

                if (workOrderCompletionBarcodeModel.ListWeighingRecordModels != null)
                {
                    foreach (var item in workOrderCompletionBarcodeModel.ListWeighingRecordModels)
                    {
                        strSql = new StringBuilder();
                        strSql.AppendLine(" INSERT INTO [dbo].[t_MFG_WeighingRecord] ");
                        strSql.AppendLine("            ([WorkOrderNo] ");
                        strSql.AppendLine("            ,[FormulaType] ");
                        strSql.AppendLine("            ,[Batch] ");
                        strSql.AppendLine("            ,[ChannelNo] ");
                        strSql.AppendLine("            ,[MaterialNo] ");
                        strSql.AppendLine("            ,[WeighingValue] ");
                        strSql.AppendLine("            ,[IsError] ");
                        strSql.AppendLine("            ,[op1] ");
                        strSql.AppendLine("            ,[WeighTime]) ");
                        strSql.AppendLine("      VALUES ");
                        strSql.AppendLine(string.Format("            ('{0}'", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo)));
                        strSql.AppendLine("            ,'Formula_D' ");
                        // Each detail row uses the item's own Batch, not the model's CurrentBatch.
                        strSql.AppendLine(string.Format("            ,{0} ", item.Batch));
                        strSql.AppendLine(string.Format("            ,'{0}' ", SqlEscape(item.ChannelNo)));
                        // A null material number is stored as an empty string.
                        strSql.AppendLine(string.Format("            ,'{0}' ", item.MaterialNo == null? "" : SqlEscape(item.MaterialNo)));
                        strSql.AppendLine(string.Format("            ,{0}", item.WeighingValue));
                        strSql.AppendLine(string.Format("            ,{0}", item.IsError));
                        // The operator on each detail row is the one from the completion model,
                        // not a per-item value.
                        strSql.AppendLine(string.Format("            ,'{0}'", SqlEscape(workOrderCompletionBarcodeModel.OperatorID)));
                        strSql.AppendLine("            ,getdate()) ");
                        SQLStringList.Add(strSql.ToString());
                    }
                }
                // The whole list goes to ExecuteSqlTran_1 in one call, and its boolean result is
                // returned unchanged.
                bool Result = dbo.ExecuteSqlTran_1(SQLStringList);
                return Result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }


        }

        /// <summary>
        /// AB线的投料机补料不需要保存条码入库
        /// </summary>
        public bool AddWeighingRecordMS(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Only items with IsAutoMeasuring false are counted and recorded. When a completion
            // row already exists for the same work order and batch, the weight is added to it
            // instead of inserting a new row. t_MFG_WorkOrder is not updated here.
            // ListWeighingRecordModels is used without a null check, so it must be non-null.
            try
            {
                ArrayList SQLStringList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                double TotalGrossWeight = 0;
                // Manual items only: weights of 5 (manual), 3 (auto) and 2 (manual) give a total
                // of 7.
                if (workOrderCompletionBarcodeModel.ListWeighingRecordModels.Where(isauto=>isauto.IsAutoMeasuring==false).Count() > 0)
                {
                    TotalGrossWeight = (double)workOrderCompletionBarcodeModel.ListWeighingRecordModels.Where(isauto => isauto.IsAutoMeasuring == false).Sum(st => st.WeighingValue);
                }

                strSql.Clear();
                // Counts the completion rows for this work order and batch. The scalar result goes
                // through ToString and int.Parse to pick between the update and the insert below.
                strSql.AppendLine(string.Format("select COUNT(id) from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo='{0}' and Batch={1}", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo), workOrderCompletionBarcodeModel.CurrentBatch));
                if (int.Parse(dbo.ExecuteScalar(strSql.ToString()).ToString()) > 0)
                {
                    strSql.Clear();
                    strSql.AppendLine(" UPDATE [dbo].[t_MFG_WorkOrderCompletionBarcode] ");
                    // Adds the new manual total to the stored BatchWeight rather than replacing
                    // it, e.g. 20 stored plus 7 gives 27. It also forces IsPrint to 1 and
                    // refreshes CreateTime.
                    strSql.AppendLine(string.Format(" set BatchWeight= BatchWeight + {0} ,IsPrint={1}, CreateTime=getdate()", TotalGrossWeight, 1));
                    strSql.AppendLine(string.Format(" where WorkOrderNo='{0}' and Batch='{1}'", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo), workOrderCompletionBarcodeModel.CurrentBatch));
                    SQLStringList.Add(strSql.ToString());
                }
                else
                {
                    // With no existing row, the insert has the same shape as in AddWeighingRecord
                    // but carries the manual-only total.
                    strSql.Clear();
                    strSql.AppendLine(" INSERT INTO [dbo].[t_MFG_WorkOrderCompletionBarcode] ");
                    strSql.AppendLine("            ([WorkOrderNo] ");
                    strSql.AppendLine("            ,[Batch] ");
                    strSql.AppendLine("            ,[FormulaType] ");
                    strSql.AppendLine("            ,[BatchWeight] ");
                    strSql.AppendLine("            ,[Barcode] ");
                    strSql.AppendLine("            ,[op1] ");
                    strSql.AppendLine("            ,[IsPrint] ");
                    strSql.AppendLine("            ,[ShiftGuid] ");
                    strSql.AppendLine("            ,[ReweighingWeight] ");
                    strSql.AppendLine("            ,[IsWeighingError] ");
                    strSql.AppendLine("            ,[IsCheckingError] ");
                    strSql.AppendLine("            ,[CreateTime]) ");
                    strSql.AppendLine("      VALUES ");
                    strSql.AppendLine(string.Format("            ('{0}' ", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo)));
                    strSql.AppendLine(string.Format("            ,{0} ", workOrderCompletionBarcodeModel.CurrentBatch));
                    strSql.AppendLine("            ,'Formula_D' ");
                    strSql.AppendLine(string.Format("            ,{0} ", TotalGrossWeight));
                    strSql.AppendLine(string.Format("            ,'{0}' ", SqlEscape(workOrderCompletionBarcodeModel.Barcode)));
                    strSql.AppendLine(string.Format("            ,'{0}' ", SqlEscape(workOrderCompletionBarcodeModel.OperatorID)));
                    strSql.AppendLine(string.Format("            ,'{0}' ", workOrderCompletionBarcodeModel.IsPrint ? 1 : 0));
                    strSql.AppendLine(" ,(select [Guid] from t_BAS_Shifts where IsDefault=1 and IsEffect=1)");
                    strSql.AppendLine(string.Format("            ,'{0}' ", workOrderCompletionBarcodeModel.CheckWeight));
                    strSql.AppendLine(string.Format("            ,{0} ", workOrderCompletionBarcodeModel.IsWeighingError ? 1 : 0));
                    strSql.AppendLine(string.Format("            ,{0} ", workOrderCompletionBarcodeModel.IsCheckingError ? 1 : 0));
                    strSql.AppendLine("            ,getdate()) ");
                    SQLStringList.Add(strSql.ToString());
                }


                // Auto-measured items are left out of the detail rows as well as the total.
                foreach (var item in workOrderCompletionBarcodeModel.ListWeighingRecordModels.Where(isauto=>isauto.IsAutoMeasuring==false))
                {
                    strSql = new StringBuilder();
                    strSql.AppendLine(" INSERT INTO [dbo].[t_MFG_WeighingRecord] ");
                    strSql.AppendLine("            ([WorkOrderNo] ");
                    strSql.AppendLine("            ,[FormulaType] ");
                    strSql.AppendLine("            ,[Batch] ");
                    strSql.AppendLine("            ,[ChannelNo] ");
                    strSql.AppendLine("            ,[MaterialNo] ");
                    strSql.AppendLine("            ,[WeighingValue] ");
                    strSql.AppendLine("            ,[IsError] ");
                    strSql.AppendLine("            ,[op1] ");
                    strSql.AppendLine("            ,[WeighTime]) ");
                    strSql.AppendLine("      VALUES ");
                    strSql.AppendLine(string.Format("            ('{0}'", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo)));
                    strSql.AppendLine("            ,'Formula_D' ");
                    strSql.AppendLine(string.Format("            ,{0} ", item.Batch));
                    strSql.AppendLine(string.Format("            ,'{0}' ", SqlEscape(item.ChannelNo)));
                    strSql.AppendLine(string.Format("            ,'{0}' ", item.MaterialNo == null ? "" : SqlEscape(item.MaterialNo)));
                    strSql.AppendLine(string.Format("            ,{0}", item.WeighingValue));
                    strSql.AppendLine(string.Format("            ,{0}", item.IsError));
                    strSql.AppendLine(string.Format("            ,'{0}'", SqlEscape(workOrderCompletionBarcodeModel.OperatorID)));
                    strSql.AppendLine("            ,getdate()) ");
                    SQLStringList.Add(strSql.ToString());
                }
                bool Result = dbo.ExecuteSqlTran_1(SQLStringList);
                return Result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }


        }


        /// <summary>
        /// 复核条码生成
        /// </summary>
        public bool TotalWeighingRecord(WorkOrderCompletionBarcodeModel workOrderCompletionBarcodeModel)
        {
            // Writes the re-check weight onto an existing completion row for the current batch and
            // marks that row printed. When no row matches, nothing is queued, and the method
            // returns whatever ExecuteSqlTran_1 gives for an empty list.
            try
            {
                ArrayList SQLStringList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(string.Format("select COUNT(id) from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo='{0}' and Batch={1}", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo), workOrderCompletionBarcodeModel.CurrentBatch));
                if (int.Parse(dbo.ExecuteScalar(strSql.ToString()).ToString()) > 0)
                {
                    strSql.Clear();
                    strSql.AppendLine(" UPDATE [dbo].[t_MFG_WorkOrderCompletionBarcode] ");
                    // ReweighingWeight is overwritten with CheckWeight, not added to. IsPrint
                    // becomes 1 and CreateTime is refreshed.
                    strSql.AppendLine(string.Format(" set ReweighingWeight= {0} ,IsPrint={1}, CreateTime=getdate()", workOrderCompletionBarcodeModel.CheckWeight, 1));
                    strSql.AppendLine(string.Format(" where WorkOrderNo='{0}' and Batch='{1}'", SqlEscape(workOrderCompletionBarcodeModel.WorkOrderNo), workOrderCompletionBarcodeModel.CurrentBatch));
                    SQLStringList.Add(strSql.ToString());
                }
                bool Result = dbo.ExecuteSqlTran_1(SQLStringList);
                return Result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        public bool UpdateWorkOrderState(string strWorkOrderNo,int OrderState)
        {
            // Sets OrderState and stamps a time column. State 2 stamps StartTime and any other
            // state stamps FinishTime; for example, OrderState 3 sets FinishTime to getdate().
            try
            {
                ArrayList SQLStringList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("   update [dbo].[t_MFG_WorkOrder] ");
                strSql.AppendLine(string.Format("   set [OrderState]={0} ", OrderState));
                strSql.AppendLine(string.Format("   ,{0}=getdate()", OrderState == 2 ? "StartTime" : "FinishTime"));
                // A non-blank work order number limits the change to that single order.
                if (!string.IsNullOrWhiteSpace(strWorkOrderNo))
                {
                    strSql.AppendLine(string.Format("   where [WorkOrderNo]='{0}' ", SqlEscape(strWorkOrderNo)));
                    SQLStringList.Add(strSql.ToString());
                }
                else
                {
                    // With a blank or null number, every order currently in state 2 is changed to
                    // the new state, and a second statement is queued after it.
                    strSql.AppendLine(string.Format("   where [OrderState]='{0}' ", 2));
                    SQLStringList.Add(strSql.ToString());

                    strSql = new StringBuilder();
                    // Marks barcode rows invalid when they belong to orders in state 2 and their
                    // batch is beyond the order's finished batch number.
                    strSql.AppendLine("   update [dbo].[t_MFG_WeighingRecordBarcode]  ");
                    strSql.AppendLine("   set [IsValid]=0 ");

                    // Uses SQL Server's UPDATE ... FROM join form. The WHERE test on r.OrderState
                    // drops rows with no matching order, so the left join behaves as an inner
                    // join.
                    strSql.AppendLine("   FROM [dbo].[t_MFG_WeighingRecordBarcode] l ");
                    strSql.AppendLine("   left join [dbo].[t_MFG_WorkOrder] r ");
                    strSql.AppendLine("   on l.WorkOrderNo=r.WorkOrderNo ");
                    strSql.AppendLine("   where r.OrderState=2 ");
                    // For example, with FinishBatchNum 4, barcode rows for batches 5 and above get
                    // IsValid 0.
                    strSql.AppendLine("   and l.Batch>r.FinishBatchNum ");
                    SQLStringList.Add(strSql.ToString());
                }
              
                bool Result = dbo.ExecuteSqlTran_1(SQLStringList);
                return Result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        public bool AddRealTimeWeighingRecord(WeighingRecordModel weighingRecordModel)
        {
            // Sends one T-SQL script that consumes bucket stock for a channel, oldest row id
            // first, until the weighed value is used up. Each barcode drawn from is logged in
            // t_MFG_WeighingRecordBarcode.
            try
            {
               

                StringBuilder strSql = new StringBuilder();
                strSql = new StringBuilder();
                // With XACT_ABORT ON, a runtime error rolls back the whole transaction opened by
                // the outer BEGIN TRAN.
                strSql.AppendLine(" 	SET XACT_ABORT ON ");
                strSql.AppendLine(" 	BEGIN TRAN ");
                // NOCOUNT OFF keeps affected-row counts reported to the client; the method returns
                // true only when dbo.ExecuteNonQuery reports a positive number.
                strSql.AppendLine(" 	SET NOCOUNT OFF; ");
                strSql.AppendLine(" 	declare @WorkOrderNo nvarchar(50) ");
                strSql.AppendLine(" 	declare @ChannelNo nvarchar(50) ");
                strSql.AppendLine(" 	declare @WeighingValue decimal(18,4) ");
                strSql.AppendLine(" 	declare @Batch int ");
                strSql.AppendLine(" 	declare @BarcodeWeight decimal(18,4) ");
                strSql.AppendLine(" 	declare @Barcode nvarchar(50) ");
                strSql.AppendLine(" 	declare @StockInID bigint ");

                // Model values are written into T-SQL variables once, and the rest of the script
                // refers only to the variables.
                strSql.AppendLine(string.Format(" SET @WorkOrderNo='{0}' ", SqlEscape(weighingRecordModel.WorkOrderNo)));
                strSql.AppendLine(string.Format(" SET @ChannelNo='{0}' ", SqlEscape(weighingRecordModel.ChannelNo)));
                strSql.AppendLine(string.Format(" SET @Batch={0}", weighingRecordModel.Batch));
                strSql.AppendLine(string.Format(" SET @WeighingValue={0} ", weighingRecordModel.WeighingValue));


                // Invalidates barcode rows already logged for this work order, batch and channel,
                // so a repeated weighing replaces the earlier draw-down. If the starting weight is
                // 0 or less, this is the only change made because the loop below never runs.
                strSql.AppendLine("   update  ");
                strSql.AppendLine("   [dbo].[t_MFG_WeighingRecordBarcode] ");
                strSql.AppendLine("   set [IsValid]=0 ");
                strSql.AppendLine("   where [WorkOrderNo]= @WorkOrderNo ");
                strSql.AppendLine("   and [Batch]=@Batch ");
                strSql.AppendLine("   and [ChannelNo]=@ChannelNo ");

                // Each pass reads the oldest valid stock row whose BucketNo equals the channel
                // number.
                strSql.AppendLine(" 		while(@WeighingValue>0) ");
                strSql.AppendLine(" 			begin ");
                // These resets matter because a SELECT that finds no row leaves its variables
                // unchanged, so without them a previous pass's values would be reused.
                strSql.AppendLine("SET @BarcodeWeight=0 ");
                strSql.AppendLine("SET @Barcode='' ");
                strSql.AppendLine("SET @StockInID=0 ");
                strSql.AppendLine(" 				select top 1 @BarcodeWeight=ISNULL(SignedQty,0) ");
                strSql.AppendLine(" 						,@Barcode=[Barcode] ");
                strSql.AppendLine(" 						,@StockInID=id ");
                strSql.AppendLine(" 						from [dbo].[t_BAS_BucketStock] ");
                strSql.AppendLine(" 						where BucketNo=@ChannelNo ");
                strSql.AppendLine(" 						and [Validflag]=1 ");
                strSql.AppendLine(" 						ORDER BY id  ");
                strSql.AppendLine(" 				if(@BarcodeWeight>0) ");
                strSql.AppendLine(" 					begin ");
                // The stock row is used up completely: it is zeroed and invalidated, its full
                // weight is logged with IsValid 1, and that weight is subtracted. For example,
                // with 30 weighed and 20 in stock, 10 remains and the next pass takes the next
                // row.
                strSql.AppendLine(" 						if((@WeighingValue-@BarcodeWeight)>=0) ");
                strSql.AppendLine(" 							begin ");
                // The inner BEGIN TRAN and COMMIT nest inside the outer transaction. In SQL Server
                // an inner COMMIT only decrements @@TRANCOUNT, and the outer COMMIT makes the work
                // durable.
                strSql.AppendLine(" 	                            BEGIN TRAN ");
                strSql.AppendLine(" 	                            SET NOCOUNT OFF; ");
                strSql.AppendLine(" 								update [dbo].[t_BAS_BucketStock] ");
                strSql.AppendLine(" 										set SignedQty=0 ");
                strSql.AppendLine(" 											,[Validflag]=0 ");
                strSql.AppendLine(" 										where id=@StockInID      ");
                strSql.AppendLine(" 								insert into [dbo].[t_MFG_WeighingRecordBarcode] ");
                strSql.AppendLine(" 										([WorkOrderNo] ");
                strSql.AppendLine(" 										,[Batch] ");
                strSql.AppendLine(" 										,[ChannelNo] ");
                strSql.AppendLine(" 										,[WeighingValue] ");
                strSql.AppendLine(" 										,[IsValid] ");
                strSql.AppendLine(" 										,[Barcode]) values ");
                strSql.AppendLine(" 										(@WorkOrderNo ");
                strSql.AppendLine(" 										,@Batch ");
                strSql.AppendLine(" 										,@ChannelNo ");
                strSql.AppendLine(" 										,@BarcodeWeight ");
                strSql.AppendLine(" 										,1 ");
                strSql.AppendLine(" 										,@Barcode) ");

                strSql.AppendLine(" 								set @WeighingValue=@WeighingValue-@BarcodeWeight ");
                strSql.AppendLine(" 	                            COMMIT TRAN ");
                strSql.AppendLine(" 							end ");
                // The stock row covers what remains. For example, with 10 remaining and 20 in
                // stock, the stock becomes 10, 10 is logged and the loop ends. This insert omits
                // IsValid, so the column's table default applies.
                strSql.AppendLine(" 						else ");
                strSql.AppendLine(" 							begin ");
                strSql.AppendLine(" 	                            BEGIN TRAN ");
                strSql.AppendLine(" 	                            SET NOCOUNT OFF; ");
                strSql.AppendLine(" 								update [dbo].[t_BAS_BucketStock] ");
                strSql.AppendLine(" 										set SignedQty=@BarcodeWeight-@WeighingValue ");
                strSql.AppendLine(" 										where id=@StockInID			 ");
                strSql.AppendLine(" 								insert into [dbo].[t_MFG_WeighingRecordBarcode] ");
                strSql.AppendLine(" 										([WorkOrderNo] ");
                strSql.AppendLine(" 										,[Batch] ");
                strSql.AppendLine(" 										,[ChannelNo] ");
                strSql.AppendLine(" 										,[WeighingValue] ");
                strSql.AppendLine(" 										,[Barcode]) values ");
                strSql.AppendLine(" 										(@WorkOrderNo ");
                strSql.AppendLine(" 										,@Batch ");
                strSql.AppendLine(" 										,@ChannelNo ");
                strSql.AppendLine(" 										,@WeighingValue ");
                strSql.AppendLine(" 										,@Barcode) ");

                strSql.AppendLine(" 								set @WeighingValue=0 ");
                strSql.AppendLine(" 	                            COMMIT TRAN ");
                strSql.AppendLine(" 							end ");
                strSql.AppendLine(" 					end ");
                // No positive stock was found. The row read, if any, is zeroed and invalidated,
                // and the loop stops with any remaining weight unlogged.
                strSql.AppendLine(" 				else ");
                strSql.AppendLine(" 					begin ");

                strSql.AppendLine("                  	 update [dbo].[t_BAS_BucketStock]  ");
                strSql.AppendLine("                  	 set SignedQty=0  ");
                strSql.AppendLine("                  	 ,[Validflag]=0  ");
                strSql.AppendLine("                  	 where id=@StockInID  ");
                strSql.AppendLine(" 						set @WeighingValue=0 ");
                strSql.AppendLine(" 					end ");
                strSql.AppendLine(" 			end ");
                strSql.AppendLine(" 	COMMIT TRAN ");
                // The whole script runs in one ExecuteNonQuery call, and its reported count
                // decides the result.
                int Result = dbo.ExecuteNonQuery(strSql.ToString());
                if (Result > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// 空桶秤校准过程底层秤数据采集
        /// </summary>
        public void AddScaleCheckDataToDB(List<ScaleCheckModel> ListScm,bool IsUpdateEndTime)
        {
            // Queues one insert per scale reading into the database-qualified empty-bucket check
            // table. When IsUpdateEndTime is set and the list is not empty, it also queues an
            // EndTime update. ListScm must be non-null, and the result of ExecuteSqlTran_1 is
            // discarded.
            try
            {
                ArrayList SQLStringList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                foreach (var item in ListScm)
                {
                    strSql.Clear();
                    strSql.AppendLine(" insert into [AWS_V5].[dbo].[t_MFG_EmptyBucketCheckScale] ([Corp],[MachineID],[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime])  ");
                    // Numeric fields go in unquoted, and times are formatted as yyyy-MM-dd
                    // HH:mm:ss. Both the StartTime and EndTime columns are filled from
                    // item.StartTime, so a row starts out with equal start and end times.
                    strSql.AppendLine(string.Format(" values ('{0}',{1},{2},{3},{4},{5},'{6}','{7}')  "
                        ,SqlEscape(item.BU_Code)
                        ,item.MachineID
                        ,item.ScaleNo
                        ,item.Tolerance
                        ,item.StandardValue
                        ,item.RealValue
                        ,item.StartTime.ToString("yyyy-MM-dd HH:mm:ss")
                        ,item.StartTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    SQLStringList.Add(strSql.ToString());
                }
                if (IsUpdateEndTime && ListScm.Count > 0)
                {
                    strSql = new StringBuilder();
                    // Sets EndTime to the current client time on every row whose StartTime matches
                    // the last item's StartTime to the second, which can include rows written
                    // earlier with that same second.
                    strSql.AppendLine(string.Format(" update [AWS_V5].[dbo].[t_MFG_EmptyBucketCheckScale] set  [EndTime]='{0}' where [StartTime]='{1}' ", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ListScm.LastOrDefault().StartTime.ToString("yyyy-MM-dd HH:mm:ss")));
                    SQLStringList.Add(strSql.ToString());
                }
               
                dbo.ExecuteSqlTran_1(SQLStringList);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }


        /// <summary>
        /// 自动校准记录保存
        /// </summary>
        public void AddAutoCheckScaleRecord(List<AutoCalibrateScaleModel> AutoCalibrateScaleModels)
        {
            // Queues an insert only for items with IsCalibrate set. SetValue is stored as
            // StandardValue and CalibrateRealValue as RealValue. If no item qualifies, an empty
            // list is passed on and the result is discarded.
            try
            {
                ArrayList SQLStringList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                foreach (var item in AutoCalibrateScaleModels)
                {
                    if (item.IsCalibrate)
                    {
                        strSql = new StringBuilder();
                        strSql.AppendLine(" insert into [AWS_V5].[dbo].[t_MFG_AutoCheckScaleRecord]");
                        strSql.AppendLine(" ([Corp],[MachineID],[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime])");
                        strSql.AppendLine(string.Format(" values ('{0}',{1},{2},{3},{4},{5},'{6}','{7}')  "
                            , SqlEscape(item.BU_Code)
                            , item.MachineID
                            , item.ScaleNo
                            , item.Tolerance
                            , item.SetValue
                            , item.CalibrateRealValue
                            , item.CalibrateStartTime.ToString("yyyy-MM-dd HH:mm:ss")
                            , item.CalibrateEndTime.ToString("yyyy-MM-dd HH:mm:ss")));
                        SQLStringList.Add(strSql.ToString());
                    }
                   
                }
                dbo.ExecuteSqlTran_1(SQLStringList);
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public DataTable GetPrintBarcodeWO(string PrintBarcodeWorkOrderNo)
        {
            // Returns at most one row: the next unprinted completion barcode among orders in state
            // 1 that have at least one finished batch. Rows are sorted by SortID and then Batch,
            // so the lowest unprinted batch of the first order in sort order comes first.
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" select top 1 t1.WorkOrderNo,TargetBatchNum,FinishBatchNum,t2.Batch PrintBatch,t1.ProductNo ");
                strSql.AppendLine(" ,t2.Barcode,ISNULL(t2.BatchWeight,0) BatchWeight,t2.IsPrint");
                strSql.AppendLine(" from (");
                strSql.AppendLine("     select WorkOrderNo,ProductNo,TargetBatchNum,FinishBatchNum,SortID ");
                strSql.AppendLine("     from t_MFG_WorkOrder");
                strSql.AppendLine("     where OrderState=1 and FinishBatchNum > 0");
                // A blank or null number searches all eligible orders; otherwise only the given
                // one.
                if (!string.IsNullOrWhiteSpace(PrintBarcodeWorkOrderNo)) 
                    strSql.AppendLine(string.Format("     and WorkOrderNo='{0}'", SqlEscape(PrintBarcodeWorkOrderNo)));
                strSql.AppendLine(" ) t1");
                strSql.AppendLine(" left join t_MFG_WorkOrderCompletionBarcode t2");
                strSql.AppendLine(" on t2.WorkOrderNo = t1.WorkOrderNo");
                // These conditions on t2 remove the rows the left join adds with no barcode, so
                // only orders that have completion rows can be returned. A null BatchWeight is
                // reported as 0.
                strSql.AppendLine(" where (t2.WorkOrderNo is not null and t2.WorkOrderNo!='') ");
                strSql.AppendLine(" and (t2.Batch is not null and t2.Batch > 0) ");
                strSql.AppendLine(" and t2.IsPrint=0");
                strSql.AppendLine(" order by t1.SortID,t2.Batch");
                return dbo.ExecuteDataTable(strSql.ToString());
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        public bool CanBeEndWorkOrder(string strWorkOrderNo)
        {
            // True when the order is in state 2, or is below state 2 with FinishBatchNum above 0,
            // where NULL counts as 0. For example, state 1 with 3 finished batches gives true,
            // state 1 with none gives false, and state 3 gives false.
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("select COUNT(id) from t_MFG_WorkOrder where WorkOrderNo='" + SqlEscape(strWorkOrderNo) + "' and (OrderState=2 or (ISNULL(FinishBatchNum,0)>0 and OrderState<2))");
                return (int.Parse(dbo.ExecuteScalar(strSql.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        public void EndWorkOrder(string strWorkOrderNo)
        {
            // Sets state 3 with no further checks; the conditions tested in CanBeEndWorkOrder are
            // not repeated here.
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("Update t_MFG_WorkOrder set OrderState=3 where WorkOrderNo='" + SqlEscape(strWorkOrderNo) + "'");

                dbo.ExecuteNonQuery(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        public bool UpdateCompletionBarcode(string WorkOrderNo, int Batch,decimal MaterialWeight, string Barcode)
        {
            // Overwrites BatchWeight with MaterialWeight, marks the batch printed, and then may
            // close the whole order.
            try
            {
                ArrayList SQLStringList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" update t_MFG_WorkOrderCompletionBarcode");
                strSql.AppendLine(string.Format(" set BatchWeight = {0}" ,MaterialWeight));
                strSql.AppendLine(" ,IsPrint=1");
                strSql.AppendLine(" ,CreateTime=GETDATE()");
                strSql.AppendLine(string.Format(" where WorkOrderNo='{0}' and Batch={1}", SqlEscape(WorkOrderNo), Batch));
                SQLStringList.Add(strSql.ToString()); 
                
                // ToString already produced an independent string, so clearing the builder leaves
                // the queued statement unchanged.
                strSql.Clear();
                strSql.AppendLine(" update  t_MFG_WorkOrder");
                // Closes the order (state 3) only when the number of printed completion rows
                // equals FinishBatchNum and FinishBatchNum equals TargetBatchNum. For example,
                // with target 5, finished 5 and 5 printed rows the order closes; with only 4
                // printed it stays open. Because this statement is queued after the first, the
                // count can include the row just marked printed when the two run in order.
                strSql.AppendLine(" set OrderState=3");
                strSql.AppendLine(string.Format(" where WorkOrderNo='{0}'", SqlEscape(WorkOrderNo)));
                strSql.AppendLine(" and FinishBatchNum = ");
                strSql.AppendLine(" (select ISNULL(count(1),0) ct from t_MFG_WorkOrderCompletionBarcode ");
                strSql.AppendLine(string.Format(" where WorkOrderNo='{0}' and IsPrint=1 )", SqlEscape(WorkOrderNo)));
                strSql.AppendLine(" and FinishBatchNum = TargetBatchNum");
                SQLStringList.Add(strSql.ToString());

                // Both statements go to ExecuteSqlTran_1 in one call, and its result is returned.
                bool Result = dbo.ExecuteSqlTran_1(SQLStringList);
                return Result;
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }
    }
}
