/*
 * Fetches the 2D barcode data for one work order and batch through a new D_WeighingRecord and
 * rethrows any failure; Printer reads the first row of the result.
 */
using Reports.Common;
using System.Data;
using Reports.DAL.Forms;


namespace Reports.BLL.Forms
{
    public class B_WeighingRecord
    {
        public DataTable GetPrint2DBarcode(string WorkOrderNo, int Batch)
        {
            try
            {
                return new D_WeighingRecord().GetPrint2DBarcode(WorkOrderNo, Batch);
            }
            catch
            {
                throw;
            }
        }
    }
}
