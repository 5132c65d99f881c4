/*
 * Returns stock adjustment records between dtFrom and dtTo through a new D_BucketStockAdjust,
 * rethrowing any error unchanged.
 */
using System;
using System.Data;
using Reports.Model;
using Reports.DAL.Forms;

namespace Reports.BLL.Forms
{
    public class B_BucketStockAdjust
    {
        public DataTable GetAdjustmentRecord(DateTime dtFrom, DateTime dtTo)
        {
            try
            {
                return new D_BucketStockAdjust().GetAdjustmentRecord(dtFrom, dtTo);
            }
            catch
            {
                throw;
            }
        }
    }
}
