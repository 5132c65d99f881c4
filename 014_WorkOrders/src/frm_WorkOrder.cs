/*
 * Shows work orders in a read-only grid and runs every action from the grid's right-click menu:
 * add, CSV import, filtered query, delete, target-batch change, dispatch-order sort, recipe view
 * and closing an order. On load it creates the shared Redis server and database-14 handle in
 * Common.Mtd if they are missing, then fills the grid through BindWorkOrder, which asks
 * B_WorkOrder for rows using the filter properties and isDefaultLoad. Each action either calls
 * B_WorkOrder directly or opens a child dialog whose completion event calls back into this form.
 * After a change, the form rebinds the grid and increments the RefreshWorkOrderList counter in
 * Redis, so anything watching that hash field can tell the list changed. Only the query dialog
 * clears isDefaultLoad, so filtering stays in effect for later refreshes.
 */
using FilesOperation;
using FrmTemp;
using RedisOperation;
using StackExchange.Redis;
using System;
using System.Collections;
using System.Collections.Generic;

using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using WorkOrders.BLL;
using WorkOrders.BLL.Forms;
using WorkOrders.Common;
using WorkOrders.Model;
using System.Linq;
using Model = WorkOrders.Model;

namespace WorkOrders
{
    /// <summary>
    /// MEF exports this form under the IFormManageCompose contract with metadata name "M010", so a
    /// composing host can find it and create it through the importing constructor below.
    /// </summary>
    [Export(typeof(ComponentParts.IFormManageCompose))]
    [ExportMetadata("name", "M010")]
    public class frm_WorkOrder : FrmTemp
    {
        #region 属性

        /// <summary>
        /// Product filter passed to GetWorkOrder. It starts empty and nothing in this class sets
        /// it, so any product filter has to be set from outside through the public property.
        /// </summary>
        private string _strProductNo = string.Empty;
        /// <summary>
        /// 查询产品
        /// </summary>
        public string strProductNo
        {
            get { return _strProductNo; }
            set { _strProductNo = value; }
        }

        /// <summary>
        /// Start of the date filter. It is null by default and is handed to GetWorkOrder unchanged,
        /// so GetWorkOrder decides what null means.
        /// </summary>
        private DateTime? _DateF = null;

        public DateTime? DateF
        {
            get { return _DateF; }
            set { _DateF = value; }
        }


        /// <summary>
        /// End of the date filter, paired with DateF. Like DateF, it is null until something
        /// outside this class sets it.
        /// </summary>
        private DateTime? _DateT = null;

        public DateTime? DateT
        {
            get { return _DateT; }
            set { _DateT = value; }
        }

        /// <summary>
        /// State filter list for GetWorkOrder. This class never assigns it, so it is null unless
        /// another caller fills it before a rebind.
        /// </summary>
        public List<string> ltState { get; set; }

        /// <summary>
        /// Chooses the default query mode in GetWorkOrder. Load sets it to true and only the query
        /// dialog's EndQuery callback sets it to false; after that, every rebind (after add,
        /// delete, sort, import and the rest) keeps using the filter properties.
        /// </summary>
        private bool isDefaultLoad = true;

        #endregion 属性

        #region 构造函数
        /// <summary>
        /// Constructor used when the form is built without composition. The config, user and
        /// language dictionaries stay unset.
        /// </summary>
        public frm_WorkOrder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this constructor when composing the form. Each dictionary comes from the
        /// container by contract name and is stored in members this class does not declare, so
        /// those members come from FrmTemp.
        /// </summary>
        [ImportingConstructor]
        public frm_WorkOrder(
            [Import("SystemConfig")] Dictionary<string, string> systemConfig,
            [Import("LoginUser")] Dictionary<string, string> loginUser,
            [Import("Languages")] Dictionary<string, Hashtable> languages
            )
        {
            InitializeComponent();
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            languageDic = languages;
        }

        #endregion

        #region 事件

        /// <summary>
        /// Runs on the Load event wired in InitializeComponent. fromInitialize runs first, then the
        /// Redis handles are checked; if no connection string is configured, the handler returns
        /// before binding and the grid stays empty.
        /// </summary>
        private void frm_WorkOrder_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();

                if (string.IsNullOrEmpty(Common.Mtd.RedisConns))
                {
                    MessageBox.Show("获取不到Redis连接地址，无法进行Redis连接");
                    return;
                }

                // rdServer and rhdb14 live on Common.Mtd and are created only while still null, so
                // later openings of this form, and other code using Common.Mtd, reuse the same
                // connection. 6379 is the standard Redis port.
                if (Common.Mtd.rdServer == null)
                {
                    Common.Mtd.rdServer = new RedisOperation.RedisServer(Common.Mtd.RedisConns, Common.Mtd.RedisIP, 6379);
                }

                if (Common.Mtd.rhdb14 == null)
                {
                    // Database index 14 holds the RefreshWorkOrderList and RealTimeWorkOrder
                    // hashes this form reads and writes.
                    Common.Mtd.rhdb14 = Common.Mtd.rdServer.GetDataBase(14);
                }

                // Makes sure the first bind uses default mode rather than the filter properties.
                isDefaultLoad = true;

                BindWorkOrder();
                // The machine code column is hidden after binding but stays in the grid, so
                // delete, batch change and closing can still read its cell value.
                MachineCode.Visible = false;
            }
            catch (RedisException)
            {
                MessageBox.Show("Redis服务连接异常");
                // Setting DialogResult closes the form when it was opened with ShowDialog. Other
                // exceptions are logged and shown but leave the form open.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvWorkOrder_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only right clicks on a data cell are handled. Clicks on headers arrive with index -1
            // and are skipped.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                // Selects the clicked row unless it is already selected, so the menu actions that
                // read SelectedRows[0] work on the row under the pointer.
                if (!dgvWorkOrder.Rows[e.RowIndex].Selected)
                {
                    dgvWorkOrder.ClearSelection();
                    dgvWorkOrder.Rows[e.RowIndex].Selected = true;
                }

                if (dgvWorkOrder.SelectedRows.Count == 1)
                {
                    // Moving CurrentCell too keeps the focus on the clicked cell. With MultiSelect
                    // off in the designer, this count is normally one.
                    dgvWorkOrder.CurrentCell = dgvWorkOrder.Rows[e.RowIndex].Cells[e.ColumnIndex];
                }
                // MousePosition is in screen coordinates, which is what
                // ContextMenuStrip.Show(Point) expects.
                cms_WorkOrder.Show(new Point(MousePosition.X, MousePosition.Y));
            }
        }

        /// <summary>
        /// 新建菜单项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            // The add dialog reports success through EndAddWorkOrder, and the handler then rebinds
            // the grid and bumps the shared refresh counter.
            frm_WorkOrderAdd frm = new frm_WorkOrderAdd();
            frm.FrmAutoList = FrmAutoList;
            frm.EndAddWorkOrder += new frm_WorkOrderAdd.PopEventArgs(() =>
                {
                    BindWorkOrder();
                    // Refresh counter update used after every editing action: read the field,
                    // start at "1" when it is missing or empty, otherwise add one (for example "7"
                    // becomes "8"), then write it back with FireAndForget so the UI thread does
                    // not wait for a reply.
                    string dataValue = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList");
                    if (string.IsNullOrEmpty(dataValue))
                    {
                        dataValue = "1";
                    }
                    else
                    {
                        dataValue = (Convert.ToInt32(dataValue) + 1).ToString();
                    }
                    Common.Mtd.rhdb14.RedisDatabase.HashSet("RefreshWorkOrderList", "RefreshWorkOrderList", dataValue, When.Always, CommandFlags.FireAndForget);
                }
            );
            frm.EndParmAddWorkOrder += new frm_WorkOrderAdd.PopParmEventArgs(
                (obj) =>
                { }
                );

            // ShowDialog blocks until the dialog closes. A form shown modally is not disposed when
            // it closes, so it is disposed explicitly here.
            frm.ShowDialog();
            frm.Dispose();
        }


        /// <summary>
        /// 右键菜单过滤功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiQuery_Click(object sender, EventArgs e)
        {
            frm_WorkOrderQuery frm = new frm_WorkOrderQuery();
            frm.FrmAutoList = FrmAutoList;
            // Owner is set so the query dialog can reach this form, whose public filter properties
            // feed GetWorkOrder.
            frm.Owner = this;
            frm.EndQuery += new frm_WorkOrderQuery.ParamEventArgs(() =>
            {
                // Switches to filtered mode before rebinding. The flag stays false for all later
                // rebinds of this form instance.
                isDefaultLoad = false;
                BindWorkOrder();
            });
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// 右键菜单删除功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            // Nothing to delete when no row is selected, for example after a right click on empty
            // grid space.
            if (dgvWorkOrder.SelectedRows.Count <= 0)
            {
                return;
            }

            string strWorkOrderNo = dgvWorkOrder.SelectedRows[0].Cells["WorkOrderNo"].Value.ToString();
            string strMachineCode = dgvWorkOrder.SelectedRows[0].Cells["MachineCode"].Value.ToString();
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                // The business-rule check runs before the confirmation prompt, so the user is not
                // asked to confirm a delete that would be refused anyway.
                if (!bll.CanBeDeleteWorkOrder(strWorkOrderNo))
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0114", "工单已生产,不可删除"));
                    return;
                }

                if (MessageBox.Show(Common.Mtd.GetWordByCode("W0113", "确认删除该工单?"), "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                // The delete happens before logging. The log write has its own try, so a logging
                // failure only goes to the error log and does not skip the rebind and counter
                // update.
                bll.DeleteWorkOrder(strWorkOrderNo);

                //操作日志
                try
                {
                    OperationLogModel log = new OperationLogModel();
                    log.Operator = Common.Mtd.UserName;  // 操作人
                    log.OperatingForm = "W0098";  // 操作窗体
                    log.OperatingType = "W1190"; //操作类型
                    log.OperatingObject = strWorkOrderNo; //操作对象
                    log.OperatingTime = DateTime.Now;  // 操作时间
                    log.Field = "W0084";
                    log.NewValue = strWorkOrderNo;
                    B_OperationLog obll = new B_OperationLog();
                    obll.AddOperationLog(log);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }

                BindWorkOrder();

                // Same refresh counter bump as after adding an order.
                string dataValue = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList");
                if (string.IsNullOrEmpty(dataValue))
                {
                    dataValue = "1";
                }
                else
                {
                    dataValue = (Convert.ToInt32(dataValue) + 1).ToString();
                }
                Common.Mtd.rhdb14.RedisDatabase.HashSet("RefreshWorkOrderList", "RefreshWorkOrderList", dataValue, When.Always, CommandFlags.FireAndForget);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 右键菜单修改目标批次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiModifyBatch_Click(object sender, EventArgs e)
        {
            if (dgvWorkOrder.SelectedRows.Count <= 0)
            {
                return;
            }

            string machineCode = dgvWorkOrder.SelectedRows[0].Cells["MachineCode"].Value.ToString();
            WorkOrderModel model = new WorkOrderModel();
            // Row values are copied into one model that both the check and the batch dialog
            // receive.
            model.id = int.Parse(dgvWorkOrder.SelectedRows[0].Cells["id"].Value.ToString());
            int mid = 0;
            // MachineID uses TryParse, so an empty or non-numeric cell gives 0 instead of an
            // exception; the other numeric cells use int.Parse.
            int.TryParse(dgvWorkOrder.SelectedRows[0].Cells["MachineID"].Value.ToString(), out mid);
            model.MachineID = mid;
            model.WorkOrderNo = dgvWorkOrder.SelectedRows[0].Cells["WorkOrderNo"].Value.ToString();
            model.ProductNo = dgvWorkOrder.SelectedRows[0].Cells["ProductNo"].Value.ToString();
            model.OrderBatchNum = int.Parse(dgvWorkOrder.SelectedRows[0].Cells["OrderBatchNum"].Value.ToString());
            model.TargetBatchNum = int.Parse(dgvWorkOrder.SelectedRows[0].Cells["TargetBatchNum"].Value.ToString());
            model.FinishBatchNum = int.Parse(dgvWorkOrder.SelectedRows[0].Cells["FinishBatchNum"].Value.ToString());
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                // The dialog opens only when CanBeModifyTargetBatchNum returns less than 3. Any
                // other value shows the W0115 message instead.
                if (bll.CanBeModifyTargetBatchNum(model) < 3)
                {
                    frm_WorkOrderModBatch frm = new frm_WorkOrderModBatch(model);
                    frm.FrmAutoList = FrmAutoList;
                    frm.EndModifyWorkOrder += new frm_WorkOrderModBatch.PopEventArgs((string workOrderNo, int Batch) =>
                    {
                        // The callback's work order number and batch arguments are not used; it
                        // only rebinds the grid and bumps the refresh counter.
                        BindWorkOrder();
                        string dataValue = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList");
                        if (string.IsNullOrEmpty(dataValue))
                        {
                            dataValue = "1";
                        }
                        else
                        {
                            dataValue = (Convert.ToInt32(dataValue) + 1).ToString();
                        }
                        Common.Mtd.rhdb14.RedisDatabase.HashSet("RefreshWorkOrderList", "RefreshWorkOrderList", dataValue, When.Always, CommandFlags.FireAndForget);
                    }
                    );
                    frm.ShowDialog();
                    frm.Dispose();
                }
                else
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0115", "工单已完工,无法修改目标批次"));
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 右键菜单派工顺序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiSort_Click(object sender, EventArgs e)
        {
            // The sort dialog needs no selected row. When EndModifyWorkOrderSort fires, it rebinds
            // the grid and bumps the refresh counter.
            frm_WorkOrderModSort frm = new frm_WorkOrderModSort();
            frm.FrmAutoList = FrmAutoList;
            frm.EndModifyWorkOrderSort += new frm_WorkOrderModSort.PopEventArgs(() =>
                {
                    BindWorkOrder();
                    string dataValue = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList");
                    if (string.IsNullOrEmpty(dataValue))
                    {
                        dataValue = "1";
                    }
                    else
                    {
                        dataValue = (Convert.ToInt32(dataValue) + 1).ToString();
                    }
                    Common.Mtd.rhdb14.RedisDatabase.HashSet("RefreshWorkOrderList", "RefreshWorkOrderList", dataValue, When.Always, CommandFlags.FireAndForget);
                }
            );

            frm.ShowDialog();
            frm.Dispose();
        }
        /// <summary>
        /// 右键菜单工单结案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiEnd_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvWorkOrder.SelectedRows.Count <= 0)
                {
                    return;
                }

                string strWorkOrderNo = dgvWorkOrder.SelectedRows[0].Cells["WorkOrderNo"].Value.ToString();//选中的工单单号
                // Reads field WorkOrderNo of hash RealTimeWorkOrder. If the field is absent the
                // cast gives null, the equality test below is false, and only CanBeEndWorkOrder
                // decides.
                string currWorkOrderNo = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RealTimeWorkOrder", "WorkOrderNo");//当前在产的工单
                string machineCode = dgvWorkOrder.SelectedRows[0].Cells["MachineCode"].Value.ToString();//当前选中机台
                B_WorkOrder bll = new B_WorkOrder();
                // An order is refused if the BLL rejects it or if it matches the Redis value. For
                // example, selecting order A while Redis holds A shows W0116 even when the BLL
                // would allow closing it.
                if (!bll.CanBeEndWorkOrder(strWorkOrderNo) || strWorkOrderNo == currWorkOrderNo)
                {
                    MessageBox.Show(Common.Mtd.GetWordByCode("W0116", "工单当前状态不可结案"));
                    return;
                }

                // The prompt is built from the menu item's own text, so changing tsmiEnd.Text
                // changes the question shown.
                string msg = string.Format(Common.Mtd.GetWordByCode("W0612", "确认{0}?"), tsmiEnd.Text);
                if (MessageBox.Show(msg, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }

                // Same sequence as delete: close the order, log it in a separate try, rebind, then
                // bump the refresh counter.
                bll.EndWorkOrder(strWorkOrderNo);

                //操作日志
                try
                {
                    OperationLogModel log = new OperationLogModel();
                    log.Operator = Common.Mtd.UserName;  // 操作人
                    log.OperatingForm = "W0098";  // 操作窗体
                    log.OperatingType = "A0042"; //操作类型
                    log.OperatingObject = strWorkOrderNo; //操作对象
                    log.OperatingTime = DateTime.Now;  // 操作时间
                    log.Field = "W0084";
                    log.NewValue = strWorkOrderNo;
                    B_OperationLog obll = new B_OperationLog();
                    obll.AddOperationLog(log);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.DataBase);
                }


                BindWorkOrder();
                string dataValue = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList");
                if (string.IsNullOrEmpty(dataValue))
                {
                    dataValue = "1";
                }
                else
                {
                    dataValue = (Convert.ToInt32(dataValue) + 1).ToString();
                }
                Common.Mtd.rhdb14.RedisDatabase.HashSet("RefreshWorkOrderList", "RefreshWorkOrderList", dataValue, When.Always, CommandFlags.FireAndForget);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion 事件

        #region 操作

        /// <summary>
        /// 绑定生产段的工单  
        /// </summary>
        private void BindWorkOrder()
        {
            try
            {
                B_WorkOrder bll = new B_WorkOrder();
                // With automatic columns off, only the designer columns appear and each takes its
                // value by DataPropertyName. Source fields with no matching column are not
                // displayed.
                dgvWorkOrder.AutoGenerateColumns = false;
                // The filter properties and isDefaultLoad are passed every time, so each rebind
                // repeats the current query.
                dgvWorkOrder.DataSource = bll.GetWorkOrder(strProductNo, DateF, DateT, ltState, isDefaultLoad);
                #region 字体颜色设置
                //待命（待换型）用橙色字体 
                //在产用绿色字体   
                int rowCount = this.dgvWorkOrder.Rows.Count;
                // Colours are reapplied after each rebind because the new data source creates new
                // rows. OrderState "2" gets the green colour, "1" the orange one, and any other
                // value keeps the default; the hidden OrderState column still carries the value.
                for (int i = 0; i < rowCount; i++)
                {
                    //绿色
                    if (dgvWorkOrder.Rows[i].Cells["OrderState"].Value.ToString() == "2")
                    {
                        dgvWorkOrder.Rows[i].DefaultCellStyle.ForeColor = Color.FromArgb(18, 250, 177);
                    }
                    //橙色
                    else if (dgvWorkOrder.Rows[i].Cells["OrderState"].Value.ToString() == "1")
                    {
                        dgvWorkOrder.Rows[i].DefaultCellStyle.ForeColor = Color.FromArgb(230, 146, 4);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors here, including ones from the colour loop, are shown rather than thrown,
                // so callers still go on to the Redis counter bump when the bind failed.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 右键菜单导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiImport_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                // Only a single .csv file can be picked, and the dialog starts in
                // Common.Mtd.ImportPath.
                dlg.Filter = "(*.csv)|*.csv";
                dlg.InitialDirectory = Common.Mtd.ImportPath;
                dlg.Multiselect = false;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    CSVFileHelper CSVHelper = new CSVFileHelper();
                    // The whole CSV is read into one DataTable. ImportWorkOrder returns the number
                    // of records it imported, which is shown before the rebind.
                    DataTable dt = CSVHelper.OpenCSV(dlg.FileName);
                    B_WorkOrder bll = new B_WorkOrder();
                    int count = bll.ImportWorkOrder(dt);
                    string suffix = Common.Mtd.GetWordByCode("W0178", "条记录导入成功");
                    MessageBox.Show(count + " " + suffix);
                    BindWorkOrder();

                    //工单导入成功后，通知保存工单到缓存，避免从数据库读取工单延迟问题
                    string dataValue = (string)Common.Mtd.rhdb14.RedisDatabase.HashGet("RefreshWorkOrderList", "RefreshWorkOrderList");
                    if (string.IsNullOrEmpty(dataValue))
                    {
                        dataValue = "1";
                    }
                    else
                    {
                        dataValue = (Convert.ToInt32(dataValue) + 1).ToString();
                    }
                    Common.Mtd.rhdb14.RedisDatabase.HashSet("RefreshWorkOrderList", "RefreshWorkOrderList", dataValue, When.Always, CommandFlags.FireAndForget);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 右键菜单查看配方参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiFormulaAndPara_Click(object sender, EventArgs e)
        {
            if (dgvWorkOrder.SelectedRows.Count <= 0)
            {
                return;
            }

            string strWorkOrderNo = dgvWorkOrder.SelectedRows[0].Cells["WorkOrderNo"].Value.ToString();

            try
            {
                // The recipe and parameter dialog receives only the selected work order number.
                frm_WorkOrderFormula frm = new frm_WorkOrderFormula(strWorkOrderNo);
                frm.FrmAutoList = FrmAutoList;
                frm.ShowDialog();
                frm.Dispose();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void dgvWorkOrder_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Writes a 1-based row number into the row header, for example index 0 shows "1". The
            // 65-pixel header width set in InitializeComponent leaves room for it.
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }

        private void dgvWorkOrder_MouseDown(object sender, MouseEventArgs e)
        {
            // Right clicks anywhere on the grid, including empty space below the rows, open the
            // menu; for clicks on cells, CellMouseDown also handles row selection.
            if (e.Button == MouseButtons.Right)
            {
                cms_WorkOrder.Show(new Point(MousePosition.X, MousePosition.Y));
            }
        }

        #endregion 操作

        #region 窗体设计

        /// <summary>
        /// Container that owns the context menu and is released in Dispose.
        /// </summary>
        private IContainer components = null;
        private DataGridView dgvWorkOrder;
        /// <summary>
        /// The hidden columns (id, OrderBatchNum, RejectsWeight, OrderState, MachineID) stay bound,
        /// so the handlers can still read their cell values.
        /// </summary>
        private DataGridViewTextBoxColumn id;
        private DataGridViewTextBoxColumn WorkOrderNo;
        private DataGridViewTextBoxColumn MachineCode;
        private DataGridViewTextBoxColumn FormDate;
        private DataGridViewTextBoxColumn ProductNo;
        private DataGridViewTextBoxColumn OrderBatchNum;
        private DataGridViewTextBoxColumn TargetBatchNum;
        private DataGridViewTextBoxColumn OrderWeight;
        private DataGridViewTextBoxColumn FinishBatchNum;
        private DataGridViewTextBoxColumn FinishWeight;
        private DataGridViewTextBoxColumn RejectsWeight;
        private DataGridViewTextBoxColumn StartTime;
        private DataGridViewTextBoxColumn FinishTime;
        private DataGridViewTextBoxColumn OrderState;
        private DataGridViewTextBoxColumn CreateTime;
        private DataGridViewTextBoxColumn UpdateTime;
        private DataGridViewTextBoxColumn MachineID;
        private ContextMenuStrip cms_WorkOrder;
        private ToolStripMenuItem tsmiAdd;
        private ToolStripMenuItem tsmiImport;
        private ToolStripMenuItem tsmiQuery;
        private ToolStripMenuItem tsmiDelete;
        private ToolStripMenuItem tsmiModifyBatch;
        private ToolStripMenuItem tsmiSort;
        private ToolStripMenuItem tsmiFormulaAndPara;
        private ToolStripMenuItem tsmiEnd;

        /// <summary>
        /// Releases the components container, and with it the context menu, before base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the read-only, single-select grid with its seventeen bound columns and fills the
        /// context menu with its eight items. It also wires the grid mouse and row-state events,
        /// the menu clicks and the form Load event. Both constructors call it first, so every
        /// control exists before the injected dictionaries are stored.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle formDateStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle orderWeightStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle finishWeightStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle startTimeStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle finishTimeStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle createTimeStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle updateTimeStyle = new DataGridViewCellStyle();
            this.dgvWorkOrder = new DataGridView();
            this.id = new DataGridViewTextBoxColumn();
            this.WorkOrderNo = new DataGridViewTextBoxColumn();
            this.MachineCode = new DataGridViewTextBoxColumn();
            this.FormDate = new DataGridViewTextBoxColumn();
            this.ProductNo = new DataGridViewTextBoxColumn();
            this.OrderBatchNum = new DataGridViewTextBoxColumn();
            this.TargetBatchNum = new DataGridViewTextBoxColumn();
            this.OrderWeight = new DataGridViewTextBoxColumn();
            this.FinishBatchNum = new DataGridViewTextBoxColumn();
            this.FinishWeight = new DataGridViewTextBoxColumn();
            this.RejectsWeight = new DataGridViewTextBoxColumn();
            this.StartTime = new DataGridViewTextBoxColumn();
            this.FinishTime = new DataGridViewTextBoxColumn();
            this.OrderState = new DataGridViewTextBoxColumn();
            this.CreateTime = new DataGridViewTextBoxColumn();
            this.UpdateTime = new DataGridViewTextBoxColumn();
            this.MachineID = new DataGridViewTextBoxColumn();
            this.cms_WorkOrder = new ContextMenuStrip(this.components);
            this.tsmiAdd = new ToolStripMenuItem();
            this.tsmiImport = new ToolStripMenuItem();
            this.tsmiQuery = new ToolStripMenuItem();
            this.tsmiDelete = new ToolStripMenuItem();
            this.tsmiModifyBatch = new ToolStripMenuItem();
            this.tsmiSort = new ToolStripMenuItem();
            this.tsmiFormulaAndPara = new ToolStripMenuItem();
            this.tsmiEnd = new ToolStripMenuItem();
            ((ISupportInitialize)(this.dgvWorkOrder)).BeginInit();
            this.cms_WorkOrder.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvWorkOrder
            // 
            this.dgvWorkOrder.AllowUserToAddRows = false;
            this.dgvWorkOrder.AllowUserToDeleteRows = false;
            this.dgvWorkOrder.AllowUserToResizeRows = false;
            this.dgvWorkOrder.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvWorkOrder.BackgroundColor = Color.White;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Control;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvWorkOrder.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvWorkOrder.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvWorkOrder.Columns.AddRange(new DataGridViewColumn[] {
            this.id,
            this.WorkOrderNo,
            this.MachineCode,
            this.FormDate,
            this.ProductNo,
            this.OrderBatchNum,
            this.TargetBatchNum,
            this.OrderWeight,
            this.FinishBatchNum,
            this.FinishWeight,
            this.RejectsWeight,
            this.StartTime,
            this.FinishTime,
            this.OrderState,
            this.CreateTime,
            this.UpdateTime,
            this.MachineID});
            this.dgvWorkOrder.Dock = DockStyle.Fill;
            this.dgvWorkOrder.Location = new Point(0, 0);
            this.dgvWorkOrder.MultiSelect = false;
            this.dgvWorkOrder.Name = "dgvWorkOrder";
            this.dgvWorkOrder.ReadOnly = true;
            this.dgvWorkOrder.RowHeadersWidth = 65;
            this.dgvWorkOrder.RowTemplate.Height = 23;
            this.dgvWorkOrder.Size = new Size(1008, 647);
            this.dgvWorkOrder.TabIndex = 1;
            this.dgvWorkOrder.CellMouseDown += new DataGridViewCellMouseEventHandler(this.dgvWorkOrder_CellMouseDown);
            this.dgvWorkOrder.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.dgvWorkOrder_RowStateChanged);
            this.dgvWorkOrder.MouseDown += new MouseEventHandler(this.dgvWorkOrder_MouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            this.id.Width = 42;
            // 
            // WorkOrderNo
            // 
            this.WorkOrderNo.DataPropertyName = "WorkOrderNo";
            this.WorkOrderNo.HeaderText = "工单号";
            this.WorkOrderNo.Name = "WorkOrderNo";
            this.WorkOrderNo.ReadOnly = true;
            this.WorkOrderNo.Width = 66;
            // 
            // MachineCode
            // 
            this.MachineCode.DataPropertyName = "MachineCode";
            this.MachineCode.HeaderText = "机台编号";
            this.MachineCode.Name = "MachineCode";
            this.MachineCode.ReadOnly = true;
            this.MachineCode.Width = 78;
            // 
            // FormDate
            // 
            this.FormDate.DataPropertyName = "FormDate";
            formDateStyle.Format = "yyyy-MM-dd";
            this.FormDate.DefaultCellStyle = formDateStyle;
            this.FormDate.HeaderText = "单据日期";
            this.FormDate.Name = "FormDate";
            this.FormDate.ReadOnly = true;
            this.FormDate.Width = 78;
            // 
            // ProductNo
            // 
            this.ProductNo.DataPropertyName = "ProductNo";
            this.ProductNo.HeaderText = "产品编号";
            this.ProductNo.Name = "ProductNo";
            this.ProductNo.ReadOnly = true;
            this.ProductNo.Width = 78;
            // 
            // OrderBatchNum
            // 
            this.OrderBatchNum.DataPropertyName = "OrderBatchNum";
            this.OrderBatchNum.HeaderText = "工单批次";
            this.OrderBatchNum.Name = "OrderBatchNum";
            this.OrderBatchNum.ReadOnly = true;
            this.OrderBatchNum.Visible = false;
            this.OrderBatchNum.Width = 78;
            // 
            // TargetBatchNum
            // 
            this.TargetBatchNum.DataPropertyName = "TargetBatchNum";
            this.TargetBatchNum.HeaderText = "工单批次";
            this.TargetBatchNum.Name = "TargetBatchNum";
            this.TargetBatchNum.ReadOnly = true;
            this.TargetBatchNum.Width = 78;
            // 
            // OrderWeight
            // 
            this.OrderWeight.DataPropertyName = "OrderWeight";
            orderWeightStyle.Format = "N1";
            this.OrderWeight.DefaultCellStyle = orderWeightStyle;
            this.OrderWeight.HeaderText = "派工重量";
            this.OrderWeight.Name = "OrderWeight";
            this.OrderWeight.ReadOnly = true;
            this.OrderWeight.Width = 78;
            // 
            // FinishBatchNum
            // 
            this.FinishBatchNum.DataPropertyName = "FinishBatchNum";
            this.FinishBatchNum.HeaderText = "完工批次";
            this.FinishBatchNum.Name = "FinishBatchNum";
            this.FinishBatchNum.ReadOnly = true;
            this.FinishBatchNum.Width = 78;
            // 
            // FinishWeight
            // 
            this.FinishWeight.DataPropertyName = "FinishWeight";
            finishWeightStyle.Format = "N1";
            this.FinishWeight.DefaultCellStyle = finishWeightStyle;
            this.FinishWeight.HeaderText = "完工重量";
            this.FinishWeight.Name = "FinishWeight";
            this.FinishWeight.ReadOnly = true;
            this.FinishWeight.Width = 78;
            // 
            // RejectsWeight
            // 
            this.RejectsWeight.DataPropertyName = "RejectsWeight";
            this.RejectsWeight.HeaderText = "不良品重量";
            this.RejectsWeight.Name = "RejectsWeight";
            this.RejectsWeight.ReadOnly = true;
            this.RejectsWeight.Visible = false;
            this.RejectsWeight.Width = 90;
            // 
            // StartTime
            // 
            this.StartTime.DataPropertyName = "StartTime";
            startTimeStyle.Format = "yyyy-MM-dd HH:mm";
            this.StartTime.DefaultCellStyle = startTimeStyle;
            this.StartTime.HeaderText = "开工时间";
            this.StartTime.Name = "StartTime";
            this.StartTime.ReadOnly = true;
            this.StartTime.Width = 78;
            // 
            // FinishTime
            // 
            this.FinishTime.DataPropertyName = "FinishTime";
            finishTimeStyle.Format = "yyyy-MM-dd HH:mm";
            this.FinishTime.DefaultCellStyle = finishTimeStyle;
            this.FinishTime.HeaderText = "完工时间";
            this.FinishTime.Name = "FinishTime";
            this.FinishTime.ReadOnly = true;
            this.FinishTime.Width = 78;
            // 
            // OrderState
            // 
            this.OrderState.DataPropertyName = "OrderState";
            this.OrderState.HeaderText = "工单状态";
            this.OrderState.Name = "OrderState";
            this.OrderState.ReadOnly = true;
            this.OrderState.Visible = false;
            this.OrderState.Width = 78;
            // 
            // CreateTime
            // 
            this.CreateTime.DataPropertyName = "CreateTime";
            createTimeStyle.Format = "yyyy-MM-dd HH:mm";
            this.CreateTime.DefaultCellStyle = createTimeStyle;
            this.CreateTime.HeaderText = "创建时间";
            this.CreateTime.Name = "CreateTime";
            this.CreateTime.ReadOnly = true;
            this.CreateTime.Width = 78;
            // 
            // UpdateTime
            // 
            this.UpdateTime.DataPropertyName = "UpdateTime";
            updateTimeStyle.Format = "yyyy-MM-dd HH:mm";
            this.UpdateTime.DefaultCellStyle = updateTimeStyle;
            this.UpdateTime.HeaderText = "修改时间";
            this.UpdateTime.Name = "UpdateTime";
            this.UpdateTime.ReadOnly = true;
            this.UpdateTime.Width = 78;
            // 
            // MachineID
            // 
            this.MachineID.DataPropertyName = "MachineID";
            this.MachineID.HeaderText = "MachineID";
            this.MachineID.Name = "MachineID";
            this.MachineID.ReadOnly = true;
            this.MachineID.Visible = false;
            this.MachineID.Width = 84;
            // 
            // cms_WorkOrder
            // 
            this.cms_WorkOrder.Items.AddRange(new ToolStripItem[] {
            this.tsmiAdd,
            this.tsmiImport,
            this.tsmiQuery,
            this.tsmiDelete,
            this.tsmiModifyBatch,
            this.tsmiSort,
            this.tsmiFormulaAndPara,
            this.tsmiEnd});
            this.cms_WorkOrder.Name = "cms_WorkOrder";
            this.cms_WorkOrder.Size = new Size(181, 202);
            // 
            // tsmiAdd
            // 
            this.tsmiAdd.Name = "tsmiAdd";
            this.tsmiAdd.Size = new Size(180, 22);
            this.tsmiAdd.Text = "新建工单(&A)";
            this.tsmiAdd.Click += new EventHandler(this.tsmiAdd_Click);
            // 
            // tsmiImport
            // 
            this.tsmiImport.Name = "tsmiImport";
            this.tsmiImport.Size = new Size(180, 22);
            this.tsmiImport.Text = "导入(&I)";
            this.tsmiImport.Click += new EventHandler(this.tsmiImport_Click);
            // 
            // tsmiQuery
            // 
            this.tsmiQuery.Name = "tsmiQuery";
            this.tsmiQuery.Size = new Size(180, 22);
            this.tsmiQuery.Text = "查询工单(&Q)";
            this.tsmiQuery.Click += new EventHandler(this.tsmiQuery_Click);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new Size(180, 22);
            this.tsmiDelete.Text = "删除工单(&D)";
            this.tsmiDelete.Click += new EventHandler(this.tsmiDelete_Click);
            // 
            // tsmiModifyBatch
            // 
            this.tsmiModifyBatch.Name = "tsmiModifyBatch";
            this.tsmiModifyBatch.Size = new Size(180, 22);
            this.tsmiModifyBatch.Text = "修改生产批次(&X)";
            this.tsmiModifyBatch.Click += new EventHandler(this.tsmiModifyBatch_Click);
            // 
            // tsmiSort
            // 
            this.tsmiSort.Name = "tsmiSort";
            this.tsmiSort.Size = new Size(180, 22);
            this.tsmiSort.Text = "派工顺序调整(&T)";
            this.tsmiSort.Click += new EventHandler(this.tsmiSort_Click);
            // 
            // tsmiFormulaAndPara
            // 
            this.tsmiFormulaAndPara.Name = "tsmiFormulaAndPara";
            this.tsmiFormulaAndPara.Size = new Size(180, 22);
            this.tsmiFormulaAndPara.Tag = "FD";
            this.tsmiFormulaAndPara.Text = "查看配方及参数(&C)";
            this.tsmiFormulaAndPara.Click += new EventHandler(this.tsmiFormulaAndPara_Click);
            // 
            // tsmiEnd
            // 
            this.tsmiEnd.Name = "tsmiEnd";
            this.tsmiEnd.Size = new Size(180, 22);
            this.tsmiEnd.Text = "工单结案(&J)";
            this.tsmiEnd.Click += new EventHandler(this.tsmiEnd_Click);
            // 
            // frm_WorkOrder
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1008, 647);
            this.Controls.Add(this.dgvWorkOrder);
            this.MinimizeBox = false;
            this.Name = "frm_WorkOrder";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "工单管理";
            this.Load += new EventHandler(this.frm_WorkOrder_Load);
            ((ISupportInitialize)(this.dgvWorkOrder)).EndInit();
            this.cms_WorkOrder.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion 窗体设计

    }
}
