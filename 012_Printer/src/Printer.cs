/*
 * Turns print jobs posted in Redis database 14 into TSC labels by filling reusable PrintBarcode
 * templates. The importing constructor reads settings, connects to Redis, picks the template set
 * and remembers the current job counter in hash PrintBarCode. Action polls that counter every half
 * second on a background task; on a change it reads the JSON job list from the same hash and
 * passes each PrinterModel to PrinterBarCode. That method writes model, configuration and database
 * values into the shared template objects, prints them, and may add a defect label through
 * PrintErrorBarcode.
 */
using ComponentParts;
using FilesOperation;
using Printer.BLL;
using Printer.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using RedisOperation;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace Printer
{
    /// <summary>
    /// Exported through MEF as an IActionCompose with metadata name Printer, so a composition
    /// container can create it through the importing constructor.
    /// </summary>
    [Export(typeof(IActionCompose))]
    [ExportMetadata("name", "Printer")]
    public class Printer : IActionCompose
    {
        /// <summary>
        /// Source of the two label templates; it is read only in the constructor.
        /// </summary>
        private PrinterSetting printerSetting = null;
        /// <summary>
        /// Main label template. Its word, barcode and QR objects are reused by every PrinterBarCode
        /// call, so values from one job stay until a later job sets them again. While it is null,
        /// the polling loop does nothing.
        /// </summary>
        private PrintBarcode printBarcode = null;
        /// <summary>
        /// Defect label template, cleared and refilled by PrintErrorBarcode each time it is used.
        /// </summary>
        private PrintBarcode printErrorBarcode = null;
        #region 系统相关

        /// <summary>
        /// Imported settings. Keys such as CreateBarcode, FactoryCode, MachineID, Language and
        /// connstring are read through the indexer, so a missing key throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, string> _systemConfig;
        /// <summary>
        /// Translation tables keyed by language code, each mapping a word code to its text;
        /// GetWordByCode reads them.
        /// </summary>
        private Dictionary<string, Hashtable> _languageDic;
        /// <summary>
        /// Connection to Redis database 14, which holds the PrintBarCode hash with the fields num
        /// and content.
        /// </summary>
        RedisDatabaseEx redisDb14 = null;
        /// <summary>
        /// Database access used to fetch product and order data for the QR code; it is created last
        /// in the constructor.
        /// </summary>
        private B_WeighingRecord b_WeighingRecord;
        #endregion

        /// <summary>
        /// 长时日期格式化
        /// </summary>
        string ShowLongDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// 短时日期格式化
        /// </summary>
        string ShowDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Redis订阅编号
        /// </summary>
        string redisNum = "0";


        #region 构造函数
        /// <summary>
        /// Leaves every field unset, so Action's loop never prints because printBarcode stays null.
        /// </summary>
        public Printer()
        {
        }

        /// <summary>
        /// Used by MEF composition, which supplies the SystemConfig and Languages exports. Any
        /// exception is logged, and the fields not yet assigned stay null.
        /// </summary>
        [ImportingConstructor]
        public Printer([Import("SystemConfig")]Dictionary<string, string> systemConfig, [Import("Languages")]Dictionary<string, Hashtable> languages)
        {
            try
            {
                //systemConfig配置信息
                _systemConfig = systemConfig;
                _languageDic = languages;

                // Both Redis settings are required; without them the constructor returns before
                // any template is loaded, so printing stays disabled.
                if (!_systemConfig.ContainsKey("RedisConns") || !_systemConfig.ContainsKey("RedisIP"))
                {
                    Log.GetIns().WriteReadmeLog(new ArrayList() { "获取不到Redis连接地址" }, Log.LogType.BUG, "Printer");
                    return;
                }

                #region 创建Redis连接
                if (redisDb14 == null)
                {
                    // Connects on the standard Redis port 6379 using the two configured values,
                    // then selects database 14.
                    RedisServer redisSer = new RedisServer(_systemConfig["RedisConns"], _systemConfig["RedisIP"], 6379);
                    redisDb14 = redisSer.GetDataBase(14);
                }
                #endregion 创建Redis连接

                // 2D mode needs CreateBarcode to be "Y" and the upper-cased FactoryCode to equal
                // Mtd.FactoryCode2DBarcode; a FactoryCode of "abc" is compared as "ABC".
                // PrinterBarCode repeats the same test to decide whether it fills QR data and the
                // Barcode text.
                if (_systemConfig["CreateBarcode"] == "Y" && _systemConfig["FactoryCode"].ToUpper() == Mtd.FactoryCode2DBarcode)
                {
                    printerSetting = new PrinterSetting("Scale012DBarcode", "Scale01Error");
                }
                else
                {
                    printerSetting = new PrinterSetting("Scale01", "Scale01Error");
                }
                
                // The template objects are taken once here and are then changed in place for each
                // job.
                if (printBarcode == null)
                {
                    printBarcode = printerSetting.printBarcode;
                }
                if (printErrorBarcode == null)
                {
                    printErrorBarcode = printerSetting.printErrorBarcode;
                }
                //获取redis订阅编号
                redisNum = redisDb14.RedisDatabase.HashGet("PrintBarCode", "num").ToString();
                // Created after the job counter has been read, so a Redis failure on that read
                // leaves this null.
                b_WeighingRecord = new B_WeighingRecord(_systemConfig["connstring"], _systemConfig["DBIP"]);
            }
            catch (Exception ex)
            {
                // Only logged; the instance still exists, possibly with printBarcode or
                // b_WeighingRecord null.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BUG);
            }
        }
        #endregion


        #region Action
        /// <summary>
        /// The constructor stored the counter value current at startup, so a job already posted
        /// before startup is printed only if the counter changes again.
        /// </summary>
        public override void Action()
        {
            try
            {
                // The task is started here but not stored or awaited, and its loop has no exit
                // condition.
                Task task = new Task(() =>
                {
                    while (true)
                    {
                        try
                        {
                        if (printBarcode != null)
                        {
                            // Only the counter is read each cycle; the larger content field is
                            // fetched only when the counter differs from the last value seen.
                            string tempRedisNum = redisDb14.RedisDatabase.HashGet("PrintBarCode", "num").ToString();
                            if (tempRedisNum != redisNum)
                            {
                                // The new counter is stored before the content is read and
                                // printed, so a job whose reading or printing throws is not
                                // retried; another print needs a new counter value.
                                redisNum = tempRedisNum;
                                string content = redisDb14.RedisDatabase.HashGet("PrintBarCode", "content").ToString();
                                if (!string.IsNullOrEmpty(content))
                                {
                                    // The content must be a JSON array of PrinterModel objects;
                                    // the items are printed one after another in array order.
                                    List<PrinterModel> list = JsonConvert.DeserializeObject<List<PrinterModel>>(content);
                                    for (int i = 0; i < list.Count(); i++)
                                    {
                                        PrinterBarCode(list[i]);
                                    }
                                }
                            }
                        }
                        }
                        catch (Exception ex)
                        {
                            // A failure in one cycle is logged, and the loop carries on after the
                            // pause.
                            Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.BUG, "Printer");
                        }
                        // Half-second pause between polls, also taken after an error.
                        System.Threading.Thread.Sleep(500);
                    }
                });
                // Only creating or starting the task can throw here; errors inside the loop are
                // handled within it.
                task.Start();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.BUG, "Printer");
            }
        }
        /// <summary>
        /// Prints one label for a job. It fills the printBarcode text lines, then the 1D barcodes,
        /// then the QR fields in 2D mode, before TSCBarcodePrint sends everything; a defect label
        /// may follow. Any exception is logged and ends this job only.
        /// </summary>
        public void PrinterBarCode(PrinterModel printerModel)
        {
            try
            {
                if (printerModel == null)
                {
                    return;
                }
                #region 根据打印模板，设置打印初始信息

                #region 设置打印文字信息
                // Each word's Text is a language code that GetWordByCode turns into a label
                // prefix, and Key selects which model value is appended after it. A word whose Key
                // is not listed below keeps the Content it already had.
                if (printBarcode.printWords != null)
                {
                    foreach (PrintWord barcodeWord in printBarcode.printWords)
                    {
                        string key = barcodeWord.Text;
                        string value = GetWordByCode(key);
                        string name = barcodeWord.Key;
                        switch (name)
                        {
                            //工单
                            case "WorkCommand":
                                barcodeWord.Content = value + printerModel.WorkOrderNo;
                                break;
                            //工艺批次
                            case "Batch":
                                barcodeWord.Content = value + printerModel.CurrentBatch;
                                break;
                            //配方名称  
                            case "FormulaName":
                                barcodeWord.Content = value + printerModel.FormulaNo; 
                                break;
                            //材料包重量
                            case "MaterialPackageWeight":
                                // Sums the weights of both the main and the outside record lists
                                // and multiplies by 1000 to print grams. With main values 10, 11,
                                // 12, 13 and 14 and no outside list, this gives 60 × 1000 = 60000,
                                // printed as the prefix followed by "60000 g".
                                double MaterialPackageWeight = 0;
                                MaterialPackageWeight += ((printerModel.listWeighingRecordModels != null) ? printerModel.listWeighingRecordModels.Sum(av => (double)av.WeighingValue) * 1000 : 0);
                                MaterialPackageWeight += ((printerModel.listOutsideWeighingRecordModels != null) ? printerModel.listOutsideWeighingRecordModels.Sum(av => (double)av.WeighingValue) * 1000 : 0);
                                barcodeWord.Content = value + MaterialPackageWeight + " g";
                                break;
                            //称量设备
                            case "MachineName":
                                barcodeWord.Content = value + _systemConfig["MachineID"];
                                break;
                            //称量时间
                            case "WeighingTime":
                                // Uses the current time when the model carries no weighing time.
                                barcodeWord.Content = value + ((string.IsNullOrEmpty(printerModel.WeighingTime)) ? DateTime.Now.ToString(ShowLongDateTimeFormat) : printerModel.WeighingTime);
                                break;
                            //有效期
                            case "EffectiveTime":
                                // Always today plus seven days, independent of the ExDate setting
                                // used for the QR code.
                                barcodeWord.Content = value + DateTime.Now.AddDays(7).ToString(ShowDateFormat);
                                break;
                            //条码
                            case "Barcode":
                                // Outside 2D mode the Barcode text is blanked so the line prints
                                // nothing; the 1D barcode still carries the code.
                                if (_systemConfig["CreateBarcode"] == "Y" && _systemConfig["FactoryCode"].ToUpper() == Mtd.FactoryCode2DBarcode)
                                {
                                    barcodeWord.Content = value + printerModel.Barcode;
                                    break;
                                }
                                else
                                {
                                    barcodeWord.Content = string.Empty;
                                    break;
                                }
                        }
                    }
                }
                #endregion
                #region 设置打印一维码信息
                if (printBarcode.printCodes != null)
                {
                    // Every 1D barcode entry gets the same model barcode; TSCBarcodePrint draws
                    // these only when there are no QR entries.
                    printBarcode.printCodes.ForEach(b => b.Code = printerModel.Barcode);
                }
                #endregion
                #endregion
                #region 设置打印二维码信息
                if (_systemConfig["CreateBarcode"] == "Y" && _systemConfig["FactoryCode"].ToUpper() == Mtd.FactoryCode2DBarcode)
                {
                    if (printBarcode.print2DCodeTypes != null && printBarcode.print2DCodes != null && printBarcode.print2DCodeTypes.Count > 0 && printBarcode.print2DCodes.Count > 0)
                    {
                        // Looks up product and order data by work order and batch; only the first
                        // row is used.
                        DataTable dtBatch = b_WeighingRecord.GetPrint2DBarcode(printerModel.WorkOrderNo, printerModel.Batch);
                        if (dtBatch.Rows.Count <= 0)
                        {
                            // With no row the method returns before printing, so neither the main
                            // label nor a defect label is printed for this job.
                            return;
                        }
                        DataRow dr = dtBatch.Rows[0];
                        // Only valid entries are used, sorted by Order. The query is deferred and
                        // enumerated again at the join below; both passes see the same
                        // Print2DCodeType objects, so the Text set in the loop is the text that
                        // gets joined.
                        var barcodeTypes = printBarcode.print2DCodeTypes.Where(ww => ww.ValidFlag).OrderBy(order => order.Order);

                        foreach (Print2DCodeType barcodeType in barcodeTypes)
                        {
                            string key = barcodeType.Type;
                            switch (key)
                            {
                                // 完成条码
                                case "CompletionBarcode":
                                    barcodeType.Text = printerModel.Barcode;
                                    break;
                                // 成品代码
                                case "ProductNo":
                                    barcodeType.Text = dr["ProductNo"].ToString();
                                    break;
                                // 销售订单
                                case "CusWorkOrderNo":
                                    barcodeType.Text = dr["CusWorkOrderNo"].ToString();
                                    break;
                                // 生产工单号
                                case "WorkOrderNo":
                                    barcodeType.Text = printerModel.WorkOrderNo;
                                    break;
                                // 工序
                                case "Batch":
                                    barcodeType.Text = printerModel.Batch.ToString();
                                    break;
                                // 配方编码
                                case "FormulaCode":
                                    barcodeType.Text = printerModel.FormulaNo;
                                    break;
                                // 配方名称
                                case "FormulaName":
                                    barcodeType.Text = dr["FormulaName"].ToString();
                                    break;
                                // 物料类别
                                case "PartClass":
                                    // The material class is always the fixed value "2".
                                    barcodeType.Text = "2";
                                    break;
                                // 称量重量
                                case "WeighingWeight":
                                    // Sums only the main record list, unlike the printed text
                                    // weight; values 10 to 14 give "60000".
                                    barcodeType.Text = (printerModel.listWeighingRecordModels != null) ? printerModel.listWeighingRecordModels.Sum(av => (double)av.WeighingValue) * 1000 + "" : "0";
                                    break;
                                // 单位
                                case "Unit":
                                    barcodeType.Text = "g";
                                    break;
                                // 称量时间
                                case "WeighingTime":
                                    // Uses each entry's own Format pattern, so its date layout can
                                    // differ from the text lines.
                                    barcodeType.Text = DateTime.Now.ToString(barcodeType.Format);
                                    break;
                                // 有效时间
                                case "ExDate":
                                    // Adds the configured number of days, parsed as a double so
                                    // fractions are allowed; a setting of 3 gives three days from
                                    // now.
                                    barcodeType.Text = DateTime.Now.AddDays(Convert.ToDouble(_systemConfig["CompletedBarcodeExDateAddDays"])).ToString(barcodeType.Format);
                                    break;
                                // 机器编号
                                case "MachineNo":
                                    barcodeType.Text = _systemConfig["MachineID"];
                                    break;
                                // 备用信息1
                                case "Retain1":
                                    // The reserved fields stay empty but still take a position in
                                    // the joined text.
                                    barcodeType.Text = string.Empty;
                                    break;
                                // 备用信息2
                                case "Retain2":
                                    barcodeType.Text = string.Empty;
                                    break;
                                // 备用信息3
                                case "Retain3":
                                    barcodeType.Text = string.Empty;
                                    break;
                            }
                        }

                        // Every QR entry gets the same comma-joined text in Order order; entries
                        // CompletionBarcode, WorkOrderNo and Unit give "202020020,A11191109001,g".
                        // A type whose key is not handled above keeps its previous Text.
                        printBarcode.print2DCodes.ForEach(b => b.Code = string.Join(",", barcodeTypes.Select(barcode1 => barcode1.Text)));//二维码按照顺序生成
                    }
                }
                #endregion
                #region 打印标签
                // The main label is printed first; if it throws, the defect label is skipped.
                printBarcode.TSCBarcodePrint();
                #endregion
                #region 打印缺陷标签
                // A defect label is printed only when the main record list exists and the model
                // flags a weighing or checking error.
                if (printerModel.listWeighingRecordModels != null)
                {
                    if (printerModel.IsWeighingError || printerModel.IsCheckingError)
                    {
                        PrintErrorBarcode(printerModel);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.BUG, "Printer");
            }
        }
        /// <summary>
        /// 称量缺陷打印
        /// </summary>
        /// <param name="printerModel"></param>
        private void PrintErrorBarcode(PrinterModel printerModel)
        {
            try
            {
                if (printErrorBarcode.printWords != null)
                {
                    // Every content is blanked first, so nothing from the previous defect label
                    // shows on this one.
                    printErrorBarcode.printWords.ForEach(c => c.Content = "");
                    if (printerModel.listWeighingRecordModels != null)
                    {
                        // The header lines use the word's Text directly as the prefix, without
                        // translating it through GetWordByCode.
                        PrintWord printWord = printErrorBarcode.printWords.Where(name => name.Key == "WorkCommand").FirstOrDefault();
                        if (printWord != null)
                        {
                            string value = printWord.Text;
                            printWord.Content = value + printerModel.WorkOrderNo;
                        }
                        printWord = printErrorBarcode.printWords.Where(name => name.Key == "Batch").FirstOrDefault();
                        if (printWord != null)
                        {
                            string value = printWord.Text;
                            printWord.Content = value + printerModel.CurrentBatch;
                        }
                        printWord = printErrorBarcode.printWords.Where(name => name.Key == "RowError").FirstOrDefault();
                        if (printWord != null)
                        {
                            // Shows the first record with IsError 1 as "(channel)weight g"; any
                            // further records with IsError 1 are not listed.
                            WeighingRecordModel weighingRecordModel = printerModel.listWeighingRecordModels.Where(pe => pe.IsError == 1).FirstOrDefault();
                            if (weighingRecordModel != null)
                            {
                                printWord.Content = "(" + weighingRecordModel.ChannelNo_Sort + ")" + (double)(weighingRecordModel.WeighingValue * 1000) + " g";
                            }
                        }
                        // Position in a grid of words keyed Row{row}_{column}, with five rows of
                        // four columns.
                        int row = 1;
                        int column = 1;
                        // Records with a non-zero SetValue, in ascending channel order, fill the
                        // grid left to right and then top to bottom when IsError is 2; each shows
                        // its set value rather than its weighed value.
                        foreach (WeighingRecordModel weighingRecordModel in printerModel.listWeighingRecordModels.Where(w => w.SetValue != 0).OrderBy(cns => cns.ChannelNo_Sort))
                        {
                            if (weighingRecordModel.IsError == 2)
                            {
                                // Only rows 1 to 5 are filled, so at most 20 records appear and
                                // later ones are skipped; the sixth qualifying record goes to
                                // Row2_2.
                                switch (row)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                        switch (column)
                                        {
                                            case 1:
                                            case 2:
                                            case 3:
                                                // If a grid word is missing, the record is not
                                                // shown, but the position still advances.
                                                printWord = printErrorBarcode.printWords.Where(name => name.Key == "Row" + row + "_" + column).FirstOrDefault();
                                                if (printWord != null)
                                                {
                                                    printWord.Content = "[" + weighingRecordModel.ChannelNo_Sort + "]" + (double)(weighingRecordModel.SetValue * 1000) + " g";
                                                }
                                                column++;
                                                break;
                                            // The fourth column ends the row, so the column resets
                                            // to 1 and the row advances.
                                            case 4:
                                                printWord = printErrorBarcode.printWords.Where(name => name.Key == "Row" + row + "_" + column).FirstOrDefault();
                                                if (printWord != null)
                                                {
                                                    printWord.Content = "[" + weighingRecordModel.ChannelNo_Sort + "]" + (double)(weighingRecordModel.SetValue * 1000) + " g";
                                                }
                                                column = 1;
                                                row++;
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
                // Printed even when printWords is null, using the template as it was loaded.
                printErrorBarcode.TSCBarcodePrint();
            }
            catch (Exception ex)
            {
                // Logged with the full exception; PrinterBarCode does not see the failure.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.BUG);
            }

        }
        #endregion Action

        #region 功能方法
        /// <summary>
        /// 通过文字名称获取文字内容
        /// </summary>
        /// <param name="wordCode"></param>
        /// <returns></returns>
        public string GetWordByCode(string wordCode)
        {
            // Returns the translation of wordCode in the configured language, or wordCode itself
            // when the table, the language, the key or its value is missing or empty. It returns
            // an empty string if anything throws, for example when _systemConfig has no Language
            // key.
            try
            {
                if (_languageDic != null && _languageDic.Count > 0)
                {
                    if (_languageDic.ContainsKey(_systemConfig["Language"]))
                    {
                        Hashtable hashtable = _languageDic[_systemConfig["Language"]];
                        if (hashtable != null && hashtable.Count > 0)
                        {
                            if (hashtable.ContainsKey(wordCode))
                            {
                                if (hashtable[wordCode] != null)
                                {
                                    return hashtable[wordCode].ToString();
                                }
                                else
                                {
                                    return wordCode;
                                }
                            }
                            else
                            {
                                return wordCode;
                            }
                        }
                        else
                        {
                            return wordCode;
                        }
                    }
                    else
                    {
                        return wordCode;
                    }
                }
                else
                {
                    return wordCode;
                };
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.BUG, "Printer");
                // An empty prefix means the printed line shows only the appended value.
                return string.Empty;
            }

        }
        #endregion

        #region Redis 测试打印
        /// <summary>
        /// Test helper that posts a five-record sample job in the same way a producer would, for
        /// the polling loop to print.
        /// </summary>
        public void Redis_Printer()
        {
            try
            {
                PrinterModel printerModel = new PrinterModel();
                printerModel.WorkOrderNo = "A11191109001";
                printerModel.FormulaNo = "F00001";
                printerModel.CurrentBatch = 1;
                printerModel.Barcode = "202020020";
                // The records get channels 1 to 5 and weighing values 10 to 14, none flagged as an
                // error, so no defect label follows.
                printerModel.listWeighingRecordModels = new List<WeighingRecordModel>();
                for (int i = 0; i < 5; i++)
                {
                    WeighingRecordModel weighingRecordModel = new WeighingRecordModel();
                    weighingRecordModel.ChannelNo_Sort = i + 1;
                    weighingRecordModel.IsError = 0;
                    weighingRecordModel.WeighingValue = 10 + i;
                    printerModel.listWeighingRecordModels.Add(weighingRecordModel);
                }

                List<PrinterModel> list = new List<PrinterModel>();
                list.Add(printerModel);

                string num = redisDb14.RedisDatabase.HashGet("PrintBarCode", "num").ToString();
                // An empty counter starts at "1"; otherwise it is parsed and incremented, so "41"
                // becomes "42". A non-numeric value throws and is logged.
                if (string.IsNullOrEmpty(num))
                {
                    num = "1";
                }
                else
                {
                    int number = Convert.ToInt32(num);
                    number++;
                    num = number.ToString();
                }
                // Content is written before num because the poller reads content only after it
                // sees num change, so it finds the new job list.
                redisDb14.RedisDatabase.HashSet("PrintBarCode", "content", JsonConvert.SerializeObject(list), StackExchange.Redis.When.Always, StackExchange.Redis.CommandFlags.None);
                redisDb14.RedisDatabase.HashSet("PrintBarCode", "num", num, StackExchange.Redis.When.Always, StackExchange.Redis.CommandFlags.None);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.BUG, "Printer");
            }
        }
        #endregion
    }
}
