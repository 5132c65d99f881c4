/*
 * Queries interface log entries for the write-data category and shows them in a read-only grid.
 * The class is exported to MEF as IFormManageCompose under the name "M044", and the importing
 * constructor receives the system config, login user and language dictionaries. On load it fills
 * the interface-type and date-range combo boxes from B_WorkOrder.GetWords and then runs a first
 * query. Changing the date range only moves the two pickers; the Query button builds new criteria
 * from the type combo and pickers and rebinds the grid. Each handler catches its own exceptions,
 * writes them to the error log and shows the message, so failures never leave the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Data.SqlClient;
using System.Windows.Forms;
using FilesOperation;
using ComponentParts;
using WorkOrders.Common;
using WorkOrders.BLL.Forms;
using BLLWorkOrder = WorkOrders.BLL.Forms.B_WorkOrder;
using WorkOrders.Model;
using Model = WorkOrders.Model;
using BLL = WorkOrders.BLL.Forms;
using WorkOrders.dbHelper;
using System.Collections;
using System.Data;

namespace WorkOrders.Forms
{
    [Export(typeof(IFormManageCompose)), ExportMetadata("name", "M044")]
    public partial class frm_MFG_InterfaceLog : FrmTemp
    {
        /// <summary>
        /// Category values for InterfaceLogModel.IFType; this form only ever sends WriteData, which
        /// matches its single tab.
        /// </summary>
        public struct IFType
        {
            public static string WriteData = "WriteData";
            public static string SearchData = "SearchData";
            public static string ReportData = "ReportData";
        }

       
        /// <summary>
        /// Runs the log query for dgvInterfaceLogDataBind.
        /// </summary>
        B_InterfaceLog bm = new B_InterfaceLog();
      
        /// <summary>
        /// The current query criteria, read by dgvInterfaceLogDataBind. Load and btnQuery_Click
        /// replace it with a new instance instead of editing it, so a field set for one query never
        /// carries over to the next.
        /// </summary>
        InterfaceLogModel interfaceLogModel = new Model.InterfaceLogModel();
        /// <summary>
        /// Supplies the word lists behind both combo boxes.
        /// </summary>
        BLLWorkOrder bw = new BLLWorkOrder();


        public frm_MFG_InterfaceLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化对接接口日志
        /// </summary>
        /// <param name="systemConfig"></param>
        /// <param name="loginUser"></param>
        [ImportingConstructor]
        public frm_MFG_InterfaceLog([Import("SystemConfig")]Dictionary<string, string> systemConfig,
                [Import("LoginUser")]Dictionary<string, string> loginUser, [Import("Languages")]Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();

            // Keeps the dictionaries MEF injected on the form for later use.
            this.systemConfig = systemConfig;            
            this.loginUser = loginUser;
            languageDic = languages;
        }

        #region  界面操作

        private void frm_MFG_InterfaceLog_Load(object sender, EventArgs e)
        {
            try
            {
                //界面初始化
                fromInitialize();

                // 绑定类型
                this.bindIFType();

                //绑定日期
                this.bindCB();

                //时间信息
                interfaceLogModel = new Model.InterfaceLogModel();
                // IFCode is left unset on the first query, unlike btnQuery_Click, which always
                // sets it from the type combo.
                interfaceLogModel.IFType = IFType.WriteData;
                // The pickers are read only after bindCB, because binding the date range selects
                // its first row and that handler sets both pickers. From keeps minute precision,
                // while To keeps seconds, so an end of 23:59:59 still covers the last minute of
                // the day.
                interfaceLogModel.CreateTimeFrom = dtpFrom.Value.ToString("yyyy-MM-dd HH:mm");
                interfaceLogModel.CreateTimeTo = dtpTo.Value.ToString("yyyy-MM-dd HH:mm:ss");
                
                this.dgvInterfaceLogDataBind(); 
                            

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// DisplayMember and ValueMember are set before DataSource, so SelectedValue is already
        /// WordCode when the first row gets selected and cbDateRange_SelectedIndexChanged parses
        /// it.
        /// </summary>
        private void bindCB()
        {
            try
            {
                //日期选择
                DataTable dt = bw.GetWords("DateRange", 3, null);
                this.cbDateRange.DisplayMember = "WordName";
                this.cbDateRange.ValueMember = "WordCode";
                this.cbDateRange.DataSource = dt;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        //绑定接口类型
        private void bindIFType()
        {
            try
            {
                //类型选择
                DataTable dt = bw.GetWords("IFType", 3, null);
                // A blank row is inserted at index 0, so the type list opens on an empty choice;
                // selecting it sends "" as IFCode.
                DataRow m = dt.NewRow();
                m["WordCode"] = "";
                m["WordName"] = "";
                dt.Rows.InsertAt(m, 0);
                this.cmbIFType.DisplayMember = "WordName";
                this.cmbIFType.ValueMember = "WordCode";
                this.cmbIFType.DataSource = dt;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }
     
         

        /// <summary>
        /// 界面绑定
        /// </summary>
        public void dgvInterfaceLogDataBind()
        {
            try
            {
                DataTable dt = bm.GetInterfaceLog(interfaceLogModel);
                dgvInterfaceLog.AutoGenerateColumns = false;
                // The old result is cleared first, so a query that returns no rows leaves an empty
                // grid instead of stale rows.
                this.dgvInterfaceLog.DataSource = null;
  
                if (dt.Rows.Count > 0 )
                {
                    dgvInterfaceLog.AutoGenerateColumns = false;

                    // AutoGenerateColumns is off, so only the five designer columns appear, each
                    // matched to a result column by its DataPropertyName.
                    this.dgvInterfaceLog.DataSource = dt;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }   
        }

      
        /// <summary>
        /// 日期刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbDateRange_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedValue is null while the list is unbound or empty, so the pickers are
                // left unchanged.
                if (this.cbDateRange.SelectedValue == null)
                {
                    return;
                }
                // WordCode must parse as an int; any other value throws FormatException, which is
                // caught and shown.
                int dateRange = int.Parse(this.cbDateRange.SelectedValue.ToString());
                // For N days the range ends today. With N = 7, From is midnight six days ago and
                // To is today at 23:59:59, the next midnight minus one second. With N = 1, only
                // today is covered.
                dtpFrom.Value = DateTime.Now.AddDays(-(dateRange - 1)).Date;
                dtpTo.Value = DateTime.Now.AddDays(1).Date.AddSeconds(-1);

                

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                interfaceLogModel = new Model.InterfaceLogModel();
                interfaceLogModel.IFType = IFType.WriteData;
                // The value comes from WordCode in bindIFType's table.
                interfaceLogModel.IFCode = cmbIFType.SelectedValue.ToString();
                interfaceLogModel.CreateTimeFrom = dtpFrom.Value.ToString("yyyy-MM-dd HH:mm");
                interfaceLogModel.CreateTimeTo = dtpTo.Value.ToString("yyyy-MM-dd HH:mm:ss");
                this.dgvInterfaceLogDataBind();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }


        #endregion
    }
}
