/*
 * Reads and updates work-order rows for a production queue: the formula lines of the next order to
 * run, a list of today's finished orders plus the pending queue, and the queue position and target
 * batch count of an order. Every method builds SQL text and runs it through the one DB helper that
 * the constructor creates. String values are spliced in only after EscapeSql doubles their single
 * quotes. The jump methods fit together: CanJumpOrderQueue and GetJumpWorkOrderNo find the first
 * waiting order, and UpdateJumpState swaps sort positions with it.
 */
using dbHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace ControllerDAL
{
    public class WorkOrder
    {
        /// <summary>
        /// Shared by all methods; each WorkOrder instance owns its own helper.
        /// </summary>
        private DB dbo;
        public WorkOrder()
        {
            dbo = new DB();
        }

        public WorkOrder(string connectionString)
        {
            dbo = new DB(connectionString);
        }
        /// <summary>
        /// 获取工单
        /// </summary>
        /// <returns></returns>
        public DataSet GetWorkOrder()
        {
            // Returns one row per formula line (channel and material) of only the first active
            // order that still has batches left. DENSE_RANK gives every row of the same order the
            // same rank. So with order B at SortID 1 with two channels and order A at SortID 2
            // with three, only B's two rows (rank 1) come back.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" select* from    ");
            sb.AppendLine(" (select    ");
            sb.AppendLine(" DENSE_RANK() OVER (ORDER BY l.SortID,l.WorkOrderNo) AS DenseRank    ");
            sb.AppendLine(" ,l.WorkOrderNo as WorkOrderNo    ");
            sb.AppendLine(" ,l.ProductNo as ProductNo   ");
            sb.AppendLine(" ,rf.FormulaCode as FormulaNo");
            sb.AppendLine(" ,rf.FormulaName as FormulaName");
            sb.AppendLine(" ,l.[TargetBatchNum] as  Batch  ");
            // The batch about to run: with 4 of 10 batches finished, CurrentBatch is 5.
            sb.AppendLine(" ,l.FinishBatchNum+1 as CurrentBatch  ");
            sb.AppendLine(" ,l.OrderState as OrderState    ");
            sb.AppendLine(" ,l.[IsJump] as IsJump    ");
            sb.AppendLine(" ,l.SortID as SortID ");
            sb.AppendLine(" ,r.ChannelNo as ChannelNo    ");
            sb.AppendLine(" ,r.MaterialNo as MaterialNo ");
            sb.AppendLine(" ,rm.PartName as MaterialName ");
            sb.AppendLine(" ,r.MaterialWeight as SetValue    ");
            // Missing speed and tolerance settings read as 0 instead of NULL.
            sb.AppendLine(" ,ISNULL(r.Speed2,0) as Speed2   ");
            sb.AppendLine(" ,ISNULL(r.Speed3,0) as Speed3   ");
            sb.AppendLine(" ,ISNULL(r.Inching,0) as Inching  ");
            sb.AppendLine(" ,ISNULL(r.Tolerance,0) as Tolerance   ");
            sb.AppendLine(" ,ISNULL(r.DropDiff,0) as [Drop]    ");
            sb.AppendLine(" from [dbo].[t_MFG_WorkOrder] l    ");
            // Left joins keep an order that has no formula lines; it returns one row whose channel
            // and material columns are NULL.
            sb.AppendLine(" left join [dbo].[t_MFG_WorkOrderFormula] r    ");
            sb.AppendLine(" on l.WorkOrderNo=r.WorkOrderNo ");
            sb.AppendLine(" left join [dbo].[t_BAS_Parts] rm ");
            sb.AppendLine(" on (r.MaterialNo=rm.PartNo and rm.PartClass=5) ");
            sb.AppendLine(" left join [dbo].[t_MFG_Formula] rf ");
            sb.AppendLine(" on l.FormulaGUID=rf.[GUID] ");
            sb.AppendLine(" where l.OrderState=1 and FinishBatchNum<TargetBatchNum");
            sb.AppendLine(" ) wo  ");
            sb.AppendLine(" where DenseRank=1   ");

            DataSet ds = dbo.Query(sb.ToString());
            return ds;
        }

        /// <summary>
        /// 获取生产队列信息
        /// WorkOrderNo,FormulaCode,OrderState,SortID,BatchNum
        /// </summary>
        /// <returns></returns>
        public DataTable GetWorkOrderList(int FinishRows, int AllRows)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // First half lists today's finished orders (state 3). Style 120 with varchar(10)
                // compares only the yyyy-mm-dd part of the dates. The inner TOP with SortID desc
                // picks the latest ones, and the outer ORDER BY puts them back in ascending order.
                sb.AppendLine(string.Format(@"select * from (select top {0} * from (select top {1} WorkOrderNo,t2.FormulaCode,OrderState,SortID,FinishBatchNum BatchNum,t2.FormulaName from t_MFG_WorkOrder t1 left join t_MFG_Formula t2 on t1.FormulaGUID=t2.[GUID] ", FinishRows, FinishRows));
                sb.AppendLine(" where CONVERT(varchar(10),StartTime,120)=CONVERT(varchar(10),getdate(),120) and OrderState=3 order by SortID desc) tb order by SortID) tt ");
                sb.AppendLine(" union all ");
                // Second half lists up to AllRows orders in state 1 or 2, with state 2 first and
                // then by SortID. UNION ALL takes its column names from the first half, so this
                // TargetBatchNum appears under the name BatchNum.
                sb.AppendLine(string.Format(@"select * from (select top {0} WorkOrderNo,t2.FormulaCode,OrderState,SortID,TargetBatchNum,t2.FormulaName from t_MFG_WorkOrder t1 left join t_MFG_Formula t2 on t1.FormulaGUID=t2.[GUID] where OrderState in (1,2) order by OrderState desc,SortID) tb2", AllRows));

                return dbo.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插队判断
        /// </summary>
        /// <returns></returns>
        public bool CanJumpOrderQueue()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Jumping is possible when at least one order waits in state 1.
                sb.AppendLine("select count(id) from t_MFG_WorkOrder where OrderState=1 ");
                object obj = dbo.ExecuteScalar(sb.ToString());
                return int.Parse(obj.ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取插队工单号
        /// </summary>
        /// <returns></returns>
        public string GetJumpWorkOrderNo()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // The waiting order with the lowest SortID, which is the one at the head of the
                // queue.
                sb.AppendLine("select top 1 WorkOrderNo from t_MFG_WorkOrder where OrderState=1 order by SortID ");
                object obj = dbo.ExecuteScalar(sb.ToString());
                // With no waiting order, this returns an empty string rather than null.
                return obj != null ? obj.ToString() : string.Empty;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 更新插队标识
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        public void UpdateJumpState(string WorkOrderNo, string jWorkOrderNo)
        {
            try
            {

                // Reads the moved order's SortID before any update, so the second statement can
                // still hand that original value to the other order.
                string SortID = string.Empty;
                List<string> lstSql = new List<string>();
                StringBuilder sb = new StringBuilder();
                sb.Clear();
                sb.AppendLine(" select SortID from t_MFG_WorkOrder where WorkOrderNo='" + EscapeSql(WorkOrderNo) + "'");
                object objSort = dbo.ExecuteScalar(sb.ToString());
                if (objSort != null)
                    SortID = objSort.ToString();
                sb.Clear();
                // The order being moved takes over the other order's position and is flagged as
                // jumped. For example, A at 7 and J at 3 leave A at 3 and J at 7.
                sb.AppendLine("update t_MFG_WorkOrder set IsJump=1 ,SortID=(select SortID " +
                            " from t_MFG_WorkOrder where WorkOrderNo ='" + EscapeSql(jWorkOrderNo) + "') where WorkOrderNo='" + EscapeSql(WorkOrderNo) + "'");
                lstSql.Add(sb.ToString());
                sb.Clear();
                sb.AppendLine(" update t_MFG_WorkOrder set SortID= " + SortID + " where WorkOrderNo='" + EscapeSql(jWorkOrderNo) + "'");
                lstSql.Add(sb.ToString());
                // Both updates go to ExecuteSqlTran together, so the swap is issued as one unit.
                dbo.ExecuteSqlTran(lstSql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 更新生产总批次
        /// </summary>
        /// <param name="WorkOrder"></param>
        public void UpdateWorkOrder(string WorkOrder, int Batch)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Replaces the target batch count and stamps UpdateTime with the server's clock.
                sb.AppendFormat("UPDATE t_MFG_WorkOrder SET TargetBatchNum={0},UpdateTime=getdate() WHERE WorkOrderNo='{1}'", Batch, EscapeSql(WorkOrder));
                dbo.ExecuteNonQuery(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL literal: AB'1 becomes
        /// AB''1. A null input returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
