/*
 * Traces a batch barcode typed in the key box to the weighed values and material barcodes behind
 * it. Query calls the business layer, which returns a DataSet, and shows only its first table,
 * ignoring the date pickers. PrintForm passes a copy of that table to the export report form.
 */
using Reports.BLL.Forms;
using Reports.Common;
using Reports.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Forms;

namespace Reports
{
    /// <summary>
    /// 批次条码追溯: 批次条码 → 各原料称量值与原料条码
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M014")]
    public class frm_WeighingBarcode : frm_Rpt_Query
    {
        [ImportingConstructor]
        public frm_WeighingBarcode([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            Init("frm_WeighingBarcode", "批次条码追溯", "批次条码", systemConfig, loginUser, languages);
        }

        protected override DataTable Query()
        {
            return new B_Rpt_WeighingRecord().GetWeighingBarcode(txtKey.Text.Trim()).Tables[0];
        }

        protected override Form PrintForm(DataTable dt)
        {
            return new frm_Rpt_RdlcWeighingBarcodeExport(dt);
        }
    }
}
