/*
 * Forwards work-order operations to the data-access class D_WorkOrder, creating a fresh
 * D_WorkOrder for every call, so the methods share no state with each other or across B_WorkOrder
 * instances. Most methods wrap the call in a try/catch that rethrows, so results and exceptions
 * reach the caller as D_WorkOrder produces them. Two methods differ: UpdateWorkOrderState turns
 * any exception into a false result, and BucketStockWorkOrder runs its call on a background worker
 * and reports true before that work finishes. Checks such as CanBeDeleteWorkOrder and the actions
 * they precede, such as DeleteWorkOrder, are separate calls, so nothing here ties a check to the
 * action that follows it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WorkOrders.DAL.Forms;
using System.ComponentModel;
using System.Windows.Forms;
using WorkOrders.Model;

namespace WorkOrders.BLL.Forms
{
    /// <summary>
    /// Holds no fields, so an instance can be reused or discarded freely; every method builds its
    /// own D_WorkOrder.
    /// </summary>
    public class B_WorkOrder
    {
        public DataTable GetFormulaEntry(string FGUID)
        {
            // The bare throw in the catch rethrows the exception with its original stack trace, so
            // this block adds no handling; the same pattern repeats in most methods below.
            try
            {
                return new D_WorkOrder().GetFormulaEntry(FGUID);
            }
            catch
            {
                throw;
            }
        }

        public void AddWorkOrder(WorkOrderModel wom)
        {
            try
            {
                new D_WorkOrder().AddWorkOrder(wom);
            }
            catch
            {
                throw;
            }
        }

        public string GetWorkOrderNo()
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderNo();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The nullable dates, the state list and the isDefault flag are passed through unchanged;
        /// any null or empty handling happens in D_WorkOrder.
        /// </summary>
        public DataTable GetWorkOrder(string ProductNo, DateTime? DateF, DateTime? dateT, List<string> ltState, bool isDefault)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrder(ProductNo, DateF, dateT, ltState, isDefault);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only reports whether deletion is allowed; DeleteWorkOrder does not call it, so callers
        /// must check first if they need the guard.
        /// </summary>
        public bool CanBeDeleteWorkOrder(string ID)
        {
            try
            {
                return new D_WorkOrder().CanBeDeleteWorkOrder(ID);
            }
            catch
            {
                throw;
            }
        }

        public void DeleteWorkOrder(string ID)
        {
            try
            {
                new D_WorkOrder().DeleteWorkOrder(ID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The int result comes straight from D_WorkOrder and is not interpreted here, unlike the
        /// bool returned by isTargetBatchNumOK below.
        /// </summary>
        public int CanBeModifyTargetBatchNum(WorkOrderModel wom)
        {
            try
            {
                return new D_WorkOrder().CanBeModifyTargetBatchNum(wom);
            }
            catch
            {
                throw;
            }
        }

        public bool isTargetBatchNumOK(WorkOrderModel wom)
        {
            try
            {
                return new D_WorkOrder().isTargetBatchNumOK(wom);
            }
            catch
            {
                throw;
            }
        }
        public void UpdateWorkOrder(WorkOrderModel wom)
        {
            try
            {
                new D_WorkOrder().UpdateWorkOrder(wom);
            }
            catch
            {
                throw;
            }
        }

        public void UpdateFinishBatchNum(WorkOrderModel wom)
        {
            try
            {
                new D_WorkOrder().UpdateFinishBatchNum(wom);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The four values are forwarded positionally, so their order at the call site must match
        /// what D_WorkOrder.UpdateWorkOrderSort expects.
        /// </summary>
        public void UpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            try
            {
                new D_WorkOrder().UpdateWorkOrderSort(id1, id2, SortID1, SortID2);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// This and the next three overloads catch and rethrow with throw ex, which restarts the
        /// exception's stack trace at this method, unlike the bare throw used elsewhere.
        /// </summary>
        public System.Data.DataSet GetWorkOrder()
        {
            try
            {
                return new D_WorkOrder().GetWorkOrder();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// The untyped obj argument is forwarded as is; its meaning is decided by D_WorkOrder.
        /// </summary>
        public System.Data.DataSet GetWorkOrder(object obj)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrder(obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public System.Data.DataSet GetWorkOrderUpdateParameter(string strWorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderUpdateParameter(strWorkOrderNo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public System.Data.DataSet GetWorkOrderUpdateParameter(string strWorkOrderNo, object obj)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderUpdateParameter(strWorkOrderNo, obj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Returns true only when the update returns without throwing; any exception becomes false
        /// and its details are discarded, so callers cannot tell one failure from another.
        /// </summary>
        public bool UpdateWorkOrderState(string strWorkOrderNo, int OrderState)
        {
            try
            {
                new D_WorkOrder().UpdateWorkOrderState(strWorkOrderNo, OrderState);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Two separate end checks exist, this one and CanBeEndSWSWorkOrder; EndWorkOrder calls
        /// neither of them.
        /// </summary>
        public bool CanBeEndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().CanBeEndWorkOrder(strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        public bool CanBeEndSWSWorkOrder(string strWorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().CanBeEndSWSWorkOrder(strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        public void EndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                new D_WorkOrder().EndWorkOrder(strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrderFormula(string WorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderFormula(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns immediately and never blocks the caller; WorkOrderNo and Flag are captured by
        /// the DoWork lambda, which builds its own D_WorkOrder on the worker thread.
        /// </summary>
        public bool BucketStockWorkOrder(string WorkOrderNo, int Flag)
        {
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler((object send, DoWorkEventArgs args) =>
            {
                // Any exception in the background call is swallowed here, so a failed stock
                // operation leaves no trace for the caller.
                try
                {
                    new D_WorkOrder().BucketStockWorkOrder(WorkOrderNo, Flag);
                }
                catch (Exception)
                {
                }
            });

            // The completion handler is empty, so nothing is notified when the background work
            // ends.
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((object send, RunWorkerCompletedEventArgs args) =>
            {
            });
            // The worker is a local and is not kept, so callers have no handle to cancel it or
            // wait for it.
            bgw.RunWorkerAsync();
            // True is returned whether the background call later succeeds or fails, because it may
            // not have run yet.
            return true;
        }

        /// <summary>
        /// 查找生产单据
        /// </summary>
        /// <param name="DtFrom">开始日期</param>
        /// <param name="DtTo">结束日期</param>
        /// <returns></returns>
        public DataTable GetFinishedWorkOrder(DateTime DtFrom, DateTime DtTo)
        {
            // The date range is passed unchanged; which end is inclusive is decided by
            // D_WorkOrder.
            try
            {
                return new D_WorkOrder().GetFinishedWorkOrder(DtFrom, DtTo);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 保存剔除量位置
        /// </summary>
        /// <param name="dt">rejectstable</param>
        /// <param name="dgv">datagridview</param>
        public void SaveRejectsWeight(DataTable dt, DataGridView dgv)
        {
            try
            {
                // The grid control is handed to D_WorkOrder along with the table, so the data
                // layer receives the DataGridView itself rather than values read from it.
                new D_WorkOrder().SaveRejectsWeight(dt, dgv);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrderForExport(string WorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderForExport(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrderForExportToMainScale(string WorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderForExportToMainScale(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrderForExport_Stock(string WorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderForExport_Stock(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The int from D_WorkOrder.ImportWorkOrder is returned unchanged; an exception during
        /// import propagates to the caller.
        /// </summary>
        public int ImportWorkOrder(DataTable dt)
        {
            try
            {
                return new D_WorkOrder().ImportWorkOrder(dt);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The formula code is forwarded as is; the bool answer comes entirely from D_WorkOrder.
        /// </summary>
        public bool OneMicroMaterialatLeast(string sFormulaCode)
        {
            try
            {
                return new D_WorkOrder().OneMicroMaterialatLeast(sFormulaCode);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWorkOrderInfoForModbus(string WorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderInfoForModbus(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// MachineCode selects the rows in D_WorkOrder; this layer does no filtering of its own.
        /// </summary>
        public DataTable GetSWSJumpWorkOrder(int MachineCode)
        {
            try
            {
                return new D_WorkOrder().GetSWSJumpWorkOrder(MachineCode);
            }
            catch
            {
                throw;
            }
        }

        public void SWSJumpWorkOrder(string WorkOrderNo, int nID, int nSortID)
        {
            try
            {
                new D_WorkOrder().SWSJumpWorkOrder(WorkOrderNo, nID, nSortID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Maps to D_WorkOrder.GetWordsXml rather than a method of the same name; when str is
        /// omitted it is forwarded as null.
        /// </summary>
        public DataTable GetWords(string WordClassCode, int TypeCode, string str = null)
        {
            try
            {
                return new D_WorkOrder().GetWordsXml(WordClassCode, TypeCode, str);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Follows the same rethrowing pattern as the other export queries, returning the table
        /// from D_WorkOrder unchanged.
        /// </summary>
        public DataTable GetWorkOrderForExport_Alarm(string WorkOrderNo)
        {
            try
            {
                return new D_WorkOrder().GetWorkOrderForExport_Alarm(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

    }
}
