/*
 * Prints the label for one weighed material package at a configured station. The constructor picks
 * the station's PrintBarcode layouts from LoadDeviceXml.printBarcodes and loads the optional
 * barcode language table. PrintBarcode then fills either the 2D code parts from a work-order
 * query, or the text and 1D barcode fields with localized captions. It sends the label through
 * CSLabelPrintHelper or the layout's TSC routine. Values are written into the shared layout
 * objects and stay until the next print, and exceptions are logged, not thrown.
 */
using FilesOperation;
using Reports.BarcodePrint.SystemClass;
using Reports.BLL.Forms;
using Reports.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Reports.BarcodePrint
{
    public class Printer
    {
        PrintBarcode printService;
        PrintBarcode printErrorService;
        PrintBarcode printMultiService;
        string StationName = "";
        bool CreateBarcode = false;
        /// <summary>
        /// Holds the tables read from XML/Barcode.xml. It stays empty when the file is absent, so
        /// the caption lookup falls back to each word's own Text.
        /// </summary>
        DataSet ds = new DataSet();
        B_WeighingRecord b_WeighingRecord = new B_WeighingRecord();
        /// <summary>
        /// With this constructor printService stays null, so PrintBarcode prints nothing.
        /// </summary>
        public Printer()
        {
            
        }
        public Printer(string StationName)
        {
            try
            {
                if (File.Exists(Application.StartupPath + "/XML/Barcode.xml"))
                {
                    ds.ReadXml(Application.StartupPath + "/XML/Barcode.xml");
                }
                this.StationName = StationName;
                // The main layout is matched by exact station name, and the Error and Multi
                // layouts by the same name plus that suffix. FirstOrDefault leaves a field null
                // when no layout matches.
                printService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName).FirstOrDefault();
                printErrorService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Error").FirstOrDefault();
                printMultiService = LoadDeviceXml.printBarcodes.Where(sn => sn.StationName == StationName + "Multi").FirstOrDefault();
            }
            catch (Exception ex)
            {
                // A failure here is only logged, so any field not yet assigned stays null.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.称量中控);
            }
        }
        /// <summary>
        /// 打印料包条码
        /// </summary>
        /// <param name="Barcode"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="Batch"></param>
        /// <param name="FormulaName"></param>
        /// <param name="FormulaNo"></param>
        /// <param name="ProductNo"></param>
        /// <param name="BatchWeight"></param>
        /// <param name="WeighingTime"></param>
        public void PrintBarcode(string Barcode, string WorkOrderNo, string Batch, string FormulaName, string FormulaNo, string ProductNo, string BatchWeight, string WeighingTime)
        {
            try
            {
                // The global PrintBarcode setting turns off all printing before any layout or data
                // is touched.
                if (!SysteSetting.PrintBarcode)
                {
                    return;
                }
                if (printService != null)//根据站名打印固定的条码格式
                {
                    List<CSLabelVariables> csLabelVariables = new List<CSLabelVariables>();
                    // Unit is used only by the text-label branch: kilograms when Mtd.ScaleNum is
                    // 0, grams otherwise.
                    string Unit = " g";
                    if (Mtd.ScaleNum == 0)
                    {
                        Unit = " kg";
                    }
                    // The 2D path needs CreateBarcode on, the upper-cased factory code equal to
                    // Mtd.FactoryCode2DBarcode, and both 2D lists present and non-empty; otherwise
                    // the text and 1D barcode path runs.
                    if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == Mtd.FactoryCode2DBarcode && printService.print2DCodeTypes != null && printService.print2DCodes != null && printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)//生成2D料包条码(根据设定打印，若未设定无，没有设置2D条码则打印普通条码)
                    {
                        if (printService.print2DCodeTypes != null && printService.print2DCodes != null && printService.print2DCodeTypes.Count > 0 && printService.print2DCodes.Count > 0)
                        {
                            DataTable dt = b_WeighingRecord.GetPrint2DBarcode(WorkOrderNo, Convert.ToInt32(Batch));
                            // Only the first row is read. An empty result makes Rows[0] throw, the
                            // outer catch logs it, and no label is printed.
                            DataRow dr = dt.Rows[0];
                            // Only entries with ValidFlag set are filled, in ascending Order; a
                            // Type not listed in the switch keeps whatever Text it already had.
                            foreach (var barcode1 in printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order))
                            {
                                switch (barcode1.Type)
                                {
                                    case "CompletionBarcode":
                                        barcode1.Text = Barcode;
                                        break;
                                    case "ProductNo":
                                        barcode1.Text = dr["ProductNo"].ToString();
                                        break;
                                    case "CusWorkOrderNo":
                                        barcode1.Text = dr["CusWorkOrderNo"].ToString();
                                        break;
                                    case "WorkOrderNo":
                                        barcode1.Text = WorkOrderNo;
                                        break;
                                    case "Batch":
                                        barcode1.Text = Batch;
                                        break;
                                    case "FormulaCode":
                                        barcode1.Text = FormulaNo;
                                        break;
                                    case "FormulaName":
                                        barcode1.Text = FormulaName;
                                        break;
                                    case "PartClass":
                                        barcode1.Text = "2";
                                        break;
                                    case "WeighingWeight":
                                        // When the scale reports in kilograms, the weight is
                                        // converted to grams so the fixed "g" unit below matches.
                                        // For example, "1.25" becomes 1.25 × 1000 = "1250.00", and
                                        // a blank weight becomes "0".
                                        if (Mtd.ScaleNum == 0)
                                            BatchWeight = !string.IsNullOrWhiteSpace(BatchWeight) ? (Convert.ToDecimal(BatchWeight) * 1000).ToString() : "0";
                                        barcode1.Text = BatchWeight;
                                        break;
                                    case "Unit":
                                        barcode1.Text = "g";
                                        break;
                                    case "WeighingTime":
                                        // Uses the current clock formatted with this entry's
                                        // Format, not the WeighingTime argument.
                                        barcode1.Text = DateTime.Now.ToString(barcode1.Format);
                                        break;
                                    case "ExDate":
                                        // With the default CompletedBarcodeExDateAddDays of 3, the
                                        // expiry is three days after the moment of printing,
                                        // formatted with this entry's Format.
                                        barcode1.Text = DateTime.Now.AddDays(SysteSetting.CompletedBarcodeExDateAddDays).ToString(barcode1.Format);
                                        break;
                                    case "MachineNo":
                                        barcode1.Text = SysteSetting.MachineID.ToString();
                                        break;
                                    case "Retain1":
                                        barcode1.Text = string.Empty;
                                        break;
                                    case "Retain2":
                                        barcode1.Text = string.Empty;
                                        break;
                                    case "Retain3":
                                        barcode1.Text = string.Empty;
                                        break;

                                }
                            }
                            // Every 2D code gets the same content: the filled Texts joined by
                            // commas, using the same filter and order as the loop above. For
                            // example, WorkOrderNo "W1" at Order 1 and Batch "3" at Order 2 give
                            // "W1,3".
                            printService.print2DCodes.ForEach(b => b.Code = string.Join(",", printService.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order).Select(barcode1 => barcode1.Text)));
                        }
                    }
                    else
                    {
                        if (printService.printWords != null)
                        {
                            foreach (var word in printService.printWords)
                            {
                                string Text = word.Text;
                                string DefaultText = Text;
                                // Caption lookup happens only when Barcode.xml supplied a
                                // non-empty BarcodeLanguage table; otherwise the word's Text
                                // serves as its own caption.
                                if (ds.Tables.Count > 0 && ds.Tables.Contains("BarcodeLanguage") && ds.Tables["BarcodeLanguage"].Rows.Count > 0)
                                {
                                    // Single quotes are doubled so the Text can sit inside the
                                    // DataTable.Select filter literal. The caption comes from the
                                    // column named by SysteSetting.Language, falling back to Text
                                    // when no row matches.
                                    DataRow[] dr = ds.Tables["BarcodeLanguage"].Select("WordCode='" + (Text ?? string.Empty).Replace("'", "''") + "'");
                                    DefaultText = dr.Length > 0 ? dr[0][SysteSetting.Language].ToString() : Text;
                                }
                                string textContent = DefaultText;
                                // Each Content is caption plus value, e.g. caption "Batch:" and
                                // Batch "3" give "Batch:3". Words whose Key is not listed keep
                                // their previous Content, and the same text goes into
                                // csLabelVariables for the macro printer.
                                switch (word.Key)
                                {
                                    case "WorkCommand":
                                        word.Content = textContent + WorkOrderNo;
                                        csLabelVariables.Add(new CSLabelVariables("WorkCommand", "工单编号", word.Content));
                                        break;
                                    case "Batch":
                                        word.Content = textContent + Batch;
                                        csLabelVariables.Add(new CSLabelVariables("Batch", "批次", word.Content));
                                        break;
                                    case "FormulaName":
                                        word.Content = textContent + FormulaName;
                                        csLabelVariables.Add(new CSLabelVariables("FormulaName", "配方", word.Content));
                                        break;
                                    case "MaterialPackageWeight":
                                        word.Content = textContent + BatchWeight + Unit;
                                        csLabelVariables.Add(new CSLabelVariables("MaterialPackageWeight", "料包重量", word.Content));
                                        break;
                                    case "MachineName":
                                        word.Content = textContent + SysteSetting.MachineID;
                                        csLabelVariables.Add(new CSLabelVariables("MachineName", "机器名称", word.Content));
                                        break;
                                    case "WeighingTime":
                                        // The WeighingTime argument must be parseable by
                                        // Convert.ToDateTime; otherwise the outer catch logs the
                                        // error and nothing prints.
                                        word.Content = textContent + Convert.ToDateTime(WeighingTime).ToString(DateFormatConst.ShowLongDateTimeFormat);
                                        csLabelVariables.Add(new CSLabelVariables("WeighingTime", "称量时间", word.Content));
                                        break;
                                }
                            }
                        }
                        if (printService.printCodes != null)
                        {
                            printService.printCodes.ForEach(b => b.Code = Barcode);
                            csLabelVariables.Add(new CSLabelVariables("Barcode", "料包条码", Barcode));
                        }
                    }
                    // A CSP factory code with CreateBarcode on prints one copy through the
                    // label-macro helper with the collected variables; on the 2D path this list
                    // stays empty. All other cases call the layout's TSCBarcodePrint.
                    if (SysteSetting.CreateBarcode && SysteSetting.FactoryCode.ToUpper() == "CSP")//使用标签宏
                    {
                        CSLabelPrintHelper cSLabelPrintHelper = new CSLabelPrintHelper(csLabelVariables);
                        cSLabelPrintHelper.Print(true, 1);
                    }
                    else
                    {
                        printService.TSCBarcodePrint();//若料包条码没有生成直接打印普通条码
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the data lookup, parsing or the printer are all logged under the
                // 称量中控 log type and swallowed.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.称量中控);
            }
        }
    }
}
