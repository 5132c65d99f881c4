/*
 * Reprints a weighing barcode and is exported to the host with the metadata name "M056". On Load
 * the form applies its language and opens the shared Redis connection and database 14, stored in
 * static Mtd fields. It then fills the date-range list. Choosing a range sets both pickers and
 * runs a query, which fills dgvWeighing from B_Rpt_WeighingRecord.GetPrintBarcode. Print takes the
 * first selected row, logs it and builds one PrinterModel per copy. RedisPrinter then writes that
 * list as JSON into the PrintBarCode hash and advances its counter.
 */
namespace Reports.Forms
{
    using Reports.Common;
    using Reports.BLL.Forms;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Model;
    using Reports.BLL;
    using System.Collections;
    using FilesOperation;
    using ComponentParts;
    using System.ComponentModel.Composition;
    using StackExchange.Redis;

    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M056")]
    public partial class frm_PrintBarcode : FrmTemp
    {
        /// <summary>
        /// Replaced by every query and bound to the grid as its data source.
        /// </summary>
        private System.Data.DataTable dtRpt = new System.Data.DataTable();
        B_Rpt_WeighingRecord br = new B_Rpt_WeighingRecord();
        public frm_PrintBarcode()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The composition container uses this constructor and injects the dictionaries exported as
        /// SystemConfig, LoginUser and Languages into inherited fields. The parameterless
        /// constructor leaves those fields unset.
        /// </summary>
        [ImportingConstructor]
        public frm_PrintBarcode([Import("SystemConfig")] Dictionary<string, string> systemConfig, [Import("LoginUser")] Dictionary<string, string> loginUser, [Import("Languages")] Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }
        private void frm_PrintBarcode_Load(object sender, EventArgs e)
        {
            try
            {
                SetLanguage();
                // The null checks create the connection once and reuse it from the static fields
                // afterwards. The server must exist before database 14 can be taken from it.
                if (Mtd.rdServer == null) Mtd.rdServer = new RedisOperation.RedisServer(Mtd.RedisConns, Mtd.RedisIP, 6379);//Redis服务器连接
                if (Mtd.rhdb14 == null) Mtd.rhdb14 = Mtd.rdServer.GetDataBase(14);
                bindCB();
            }
            catch (RedisException)
            {
                // On a Redis failure the form is cancelled and bindCB never runs. Any other
                // exception is only logged and shown, and the form stays open.
                MessageBox.Show("Redis服务连接异常");
                DialogResult = DialogResult.Cancel;
                return;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
                MessageBox.Show(ex.Message);
            }
        }

        private void bindCB()
        {
            try
            {
                B_WordBank wbank = new B_WordBank();
                cbDateRange.DisplayMember = "WordName";
                cbDateRange.ValueMember = "WordCode";
                // Display and value members are set before DataSource, so binding uses them at
                // once. Assigning DataSource can raise SelectedIndexChanged, which fills the
                // pickers and runs a query.
                System.Data.DataTable dt = wbank.GetWords("DateRange", 3);
                cbDateRange.DataSource = dt;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            btnQuery.Enabled = false;
            // Filters are copied to locals before the waiting box runs the query delegate, so the
            // delegate reads no controls.
            string sWo = txtWorkOrderNo.Text.Trim();
            DateTime? sDtf = dtpFrom.Value;
            DateTime? sDtt = dtpTo.Value;
            string sFc = txtFormulaCode.Text.Trim();
            try
            {
                // The grid is bound right after this, so it shows whatever the delegate has stored
                // in dtRpt by then.
                frmWaitingBox m = new frmWaitingBox(new EventHandler<EventArgs>((object obj, EventArgs args) =>
                {
                    dtRpt = br.GetPrintBarcode(sWo, sDtf, sDtt, sFc);
                }));
                m.Dispose();
                this.dgvWeighing.Invoke(new Action(() =>
                {
                    // Resetting to null forces a rebind. With AutoGenerateColumns off, only the
                    // designer columns appear, matched by DataPropertyName. The button is enabled
                    // again here on success and in the catch on failure.
                    this.dgvWeighing.DataSource = null;
                    this.dgvWeighing.AutoGenerateColumns = false;
                    this.dgvWeighing.DataSource = this.dtRpt;
                    btnQuery.Enabled = true;
                }));
            }
            catch (Exception ex)
            {
                btnQuery.Enabled = true;
                MessageBox.Show(ex.Message);
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WARN);
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                int pages = 0;
                if (!(dgvWeighing.SelectedRows.Count > 0))
                {
                    string msgTxt = Mtd.GetWordByCode("W0850", "缺少可打印的数据");
                    MessageBox.Show(msgTxt);
                    return;
                }
                // Text that is not an integer is selected for retyping and nothing prints. Zero or
                // a negative number passes this check, builds no models, and RedisPrinter still
                // stores "[]" and advances the counter.
                if (int.TryParse(txtPages.Text, out pages))
                {
                    if (dgvWeighing.SelectedRows.Count > 0)
                    {
                        // Only the first selected row is used. A DBNull cell becomes an empty
                        // string.
                        string Barcode = this.dgvWeighing.SelectedRows[0].Cells["Barcode"].Value.ToString();
                        string WorkOrderNo = this.dgvWeighing.SelectedRows[0].Cells["WorkOrderNo"].Value.ToString();
                        string Batch = this.dgvWeighing.SelectedRows[0].Cells["Batch"].Value.ToString();
                        string BatchWeight = this.dgvWeighing.SelectedRows[0].Cells["BatchWeight"].Value.ToString();
                        string WeighingTime = this.dgvWeighing.SelectedRows[0].Cells["WeighingTime"].Value.ToString();
                        string FormulaNo = this.dgvWeighing.SelectedRows[0].Cells["FormulaNo"].Value.ToString();
                        string FormulaName = this.dgvWeighing.SelectedRows[0].Cells["FormulaName"].Value.ToString();
                        string ProductNo = this.dgvWeighing.SelectedRows[0].Cells["ProductNo"].Value.ToString();

                        ArrayList ar = new ArrayList();
                        ar.Add(string.Format("条码补印条码:{0}工单号:{1}批次:{2}配方名称:{3}配方编号:{4}产品编号:{5}批次重量:{6}时间:{7}份数{8}", Barcode
                            , WorkOrderNo, Batch, FormulaName, FormulaNo, ProductNo, BatchWeight, WeighingTime, pages));
                        // The reprint is logged before any models are built, so it is recorded
                        // even if a later conversion fails.
                        Log.GetIns().WriteReadmeLog(ar, Log.LogType.ERROR, "PrintBarcode");
                        List<PrinterModel> modelList = new List<PrinterModel>();
                        // Counts copies from 1; pages = 3 gives three identical models.
                        for (int i = 1; i <= pages; i++)
                        {
                            PrinterModel pm = new PrinterModel();//包装机生产条码实体，用于查询上料数据

                            pm.WorkOrderNo = WorkOrderNo;//获取生产工单号
                            pm.FormulaNo = FormulaNo;//获取生产配方编号
                            pm.FormulaName = FormulaName;//获取生产配方名称
                            // A batch that is not numeric throws here, and the outer catch shows
                            // it without sending anything.
                            pm.CurrentBatch = Convert.ToInt32(Batch);//获取当前批次（含非正常批次）
                            pm.Barcode = Barcode;
                            pm.WeighingTime = WeighingTime;
                            pm.listWeighingRecordModels = new List<WeighingRecordModel>();
                            WeighingRecordModel wrm = new WeighingRecordModel();//此批次内配实体
                            wrm.ChannelNo_Sort = 0;//通道号Sort。用于排序,区分加料口
                            wrm.IsError = 0;//是否存在异常
                            // The grid weight is divided by 1000: "2500" becomes 2.5. An empty
                            // weight leaves WeighingValue unset.
                            if (!string.IsNullOrEmpty(BatchWeight))
                                wrm.WeighingValue = Convert.ToDecimal(BatchWeight)/1000;//称量值
                            pm.listWeighingRecordModels.Add(wrm);
                            modelList.Add(pm);
                        }
                        RedisPrinter(modelList);
                    }
                }
                else
                {
                    txtPages.SelectAll();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbDateRange.SelectedValue == null) return;
            // A value that is not numeric throws here, and this handler does not catch it. With
            // days = 7, the range runs from six days ago at 00:00 to 23:59:59 today; days = 1
            // covers today only.
            int days = int.Parse(cbDateRange.SelectedValue.ToString());
            dtpFrom.Value = DateTime.Now.AddDays(-(days - 1)).Date;
            dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);
            btnQuery_Click(null, null);
        }

        private void dgvWeighing_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Row 0 is labelled "1". The event also fires on selection changes, so the labels are
            // rewritten often.
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();//行表头自动补全序号
        }

        public void RedisPrinter(List<PrinterModel> modelList)
        {
            try
            {
                //包装打印条码到Reids
                string printbarcode_num = (string)Mtd.rhdb14.RedisDatabase.HashGet("PrintBarCode", "num");//读取当前打印序号
                // A missing counter starts at "1", "17" becomes "18", and "255" wraps to "1". A
                // stored value that is not numeric throws, and the catch logs it.
                if (string.IsNullOrEmpty(printbarcode_num)) printbarcode_num = "1";
                else printbarcode_num = Convert.ToInt32(printbarcode_num) + 1 > 255 ? "1" : (Convert.ToInt32(printbarcode_num) + 1).ToString();
                // Content is stored before num, so by the time num changes the hash already holds
                // the new list.
                Mtd.rhdb14.RedisDatabase.HashSet("PrintBarCode", "content", Newtonsoft.Json.JsonConvert.SerializeObject(modelList));//加入当前打印条码数据
                Mtd.rhdb14.RedisDatabase.HashSet("PrintBarCode", "num", printbarcode_num);//保存当前打印序号
            }
            catch (Exception ex)
            {
                ArrayList ar = new ArrayList();
                ar.Add(ex.Message);
                // Errors are logged under the "Printer" tag as well as shown to the user.
                Log.GetIns().WriteReadmeLog(ar, Log.LogType.ERROR, "Printer");
                MessageBox.Show(ex.Message);
            }
        }
    }
}
