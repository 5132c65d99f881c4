/*
 * Passes a barcode search and its date range straight to the data-layer query and returns that
 * table; any error reaches the caller unchanged.
 */
using Reports.DAL.Forms;
using System;
using System.Data;

namespace Reports.BLL.Forms
{
    public class B_Rpt_MaterialBarcode
    {   

        public DataTable GetBarcodeRecord(string BarcodeInfo,DateTime FromTime,DateTime ToTime)
        {
            try
            {
                D_Rpt_MaterialBarcode d = new D_Rpt_MaterialBarcode();
                return d.GetBarcodeRecord(BarcodeInfo,FromTime,ToTime);
            }
            catch
            {
                throw;
            }
        }
    }
}
