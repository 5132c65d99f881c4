/*
 * Shows material records in one grid and bucket-to-material assignments in another, loading and
 * saving both through B_MaterialAndBucket. After each bind the loaded table is copied so that a
 * save can pass the old copy and the edited table to the operation log. Load first makes sure the
 * shared Redis connection and database 14 exist on Mtd. Each successful save then bumps a counter
 * held in the Redis hash "MaterialAndBucket". A bucket save also rejects duplicate materials, asks
 * before overwriting a bucket that still holds stock, and raises this form's two events.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using FrmTemp;
using ComponentParts;
using System.ComponentModel.Composition;
using StackExchange.Redis;
using FilesOperation;
using BaseData.Common;
using BaseData.BLL;


namespace BaseData
{

    /// <summary>
    ///  原料-料桶
    /// </summary>
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M003")]//该类的对外描述数据
    public partial class frm_MaterialAndBucket : FrmTemp.FrmTemp
    {
        /// <summary>
        /// Live tables bound to the two grids; the save handlers pass these same instances to the
        /// BLL, so rows edited or deleted in the grid are what gets saved.
        /// </summary>
        DataTable dtPN = new DataTable(), dtBucket = new DataTable();
        /// <summary>
        /// Snapshots copied right after each bind and given to the operation log as the before
        /// state; each rebind after a save replaces them.
        /// </summary>
        DataTable OlddtPN = new DataTable(), OlddtBucket = new DataTable();

        /// <summary>
        /// Signature of doDelegCommon; the bucket save raises it with a null array.
        /// </summary>
        public delegate void DelegCommon(string[] p);
        public delegate void ParamEventArgs();

        /// <summary>
        /// Builds the controls only; systemConfig, loginUser and languageDic are left unset on this
        /// path.
        /// </summary>
        public frm_MaterialAndBucket()
        {
            InitializeComponent();            
        }
        /// <summary>
        /// 窗体提供给外部调用刷新参数的事件委托
        /// </summary>
        public event DelegCommon doDelegCommon;
        /// <summary>
        /// Constructor chosen by MEF, which supplies the three named imports; they are stored
        /// before Load runs.
        /// </summary>
        [ImportingConstructor]
        public frm_MaterialAndBucket(
            [Import("SystemConfig")] System.Collections.Generic.Dictionary<string, string> systemConfig,
            [Import("LoginUser")] System.Collections.Generic.Dictionary<string, string> loginUser,
            [Import("Languages")] System.Collections.Generic.Dictionary<string, System.Collections.Hashtable> languages
            )
        {
            InitializeComponent();
            this.systemConfig = systemConfig;//父窗体传递参数
            this.loginUser = loginUser;//父窗体传递参数
            languageDic = languages;
        }

        /// <summary>
        /// Redis objects on Mtd are created only when null, so later openings of the form reuse
        /// them. The bucket combo source is bound before the bucket rows so the cbPartNo values in
        /// those rows can be matched against the list.
        /// </summary>
        private void frm_MaterialAndBucket_Load(object sender, EventArgs e)
        {
            try
            {
                //initialize form plane and  language words
                fromInitialize();
                if (Mtd.rdServer == null)
                {
                    Mtd.rdServer = new RedisOperation.RedisServer(Mtd.RedisConns, Mtd.RedisIP, 6379);
                }
                if (Mtd.rhdb14 == null)
                {
                    Mtd.rhdb14 = Mtd.rdServer.GetDataBase(14);
                }
                bindDGV();
                bindMachine();
                BindTanksMaterial();
                
            }
            catch (RedisException)
            {
                // A Redis failure closes the form with Cancel; any other exception is logged and
                // shown, but the form stays open.
                MessageBox.Show("Redis服务连接异常");
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.DB);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 绑定网格1
        /// </summary>
        private void bindDGV()
        {
            try
            {
                B_MaterialAndBucket PartBll = new B_MaterialAndBucket();
                // The Units column shows WordName but stores WordCode, so the unit codes in dtPN
                // are displayed as names; its source is set before the grid is bound.
                Units.DisplayMember = "WordName";
                Units.ValueMember = "WordCode";
                Units.DataSource = PartBll.GetWords("Units", 3, null);//获取单位名称
                dtPN = PartBll.GetMaterials();
                this.dgvPN.AutoGenerateColumns = false;
                this.dgvPN.DataSource = dtPN;
                // Each failure inside this method is caught here, so Load continues with the
                // remaining binds.
                OlddtPN = ((DataTable)this.dgvPN.DataSource).Copy();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// 绑定料桶配置
        /// </summary>
        private void bindMachine()
        {
            try
            {
                B_MaterialAndBucket PartBll = new B_MaterialAndBucket();
                cbPartNo.DisplayMember = "PartName";
                // The value member has the same name as the bucket grid column's DataPropertyName,
                // so a bucket row's cbPartNo value must appear in this list's cbPartNo column.
                cbPartNo.ValueMember = "cbPartNo";
                cbPartNo.DataSource = PartBll.GetPartNoList();//获取物料编号
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        /// <summary>
        /// On a right-click over a cell, that row becomes the only selected row and its cell
        /// becomes current. Delete then acts on the row under the cursor.
        /// </summary>
        private void dgvPN_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    if (!dgvPN.Rows[e.RowIndex].Selected)
                    {
                        dgvPN.ClearSelection();
                        dgvPN.Rows[e.RowIndex].Selected = true;
                    }

                    if (this.dgvPN.SelectedRows.Count == 1)
                        dgvPN.CurrentCell = dgvPN.Rows[e.RowIndex].Cells[e.ColumnIndex];

                    this.CMS_PN.Show(Control.MousePosition.X, Control.MousePosition.Y);
                }
            }
            catch (Exception exp) { Log.GetIns().WriteErrorLog(exp, Log.LogType.DB); }
        }
        /// <summary>
        /// Opens the same menu for a right-click anywhere on the grid, including the empty area
        /// below the last row.
        /// </summary>
        private void dgvPN_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    this.CMS_PN.Show(Control.MousePosition.X, Control.MousePosition.Y);
                }
            }
            catch (Exception exp) { Log.GetIns().WriteErrorLog(exp, Log.LogType.DB); }
        }
        /// <summary>
        /// The add dialog is modal; its EndAddPart callback rebinds the material grid, the bucket
        /// combo source and the bucket rows, and the dialog is disposed once it closes.
        /// </summary>
        private void tsmAdd_Click(object sender, EventArgs e)
        {
            try
            {                
                frm_MaterialAndBucket_Add frmadd = new frm_MaterialAndBucket_Add();               
                frmadd.FrmAutoList = this.FrmAutoList;   
                frmadd.EndAddPart += () =>
                {
                    //更新原料资料
                    bindDGV();
                    //更新配置料桶配置--物料编码ComBox                    
                    bindMachine();
                    BindTanksMaterial();
                };
                frmadd.ShowDialog();
                frmadd.Dispose();
            }
            catch (Exception exp) { Log.GetIns().WriteErrorLog(exp, Log.LogType.DB); }
        }

        /// <summary>
        /// Deleting only marks the bound row as Deleted in dtPN; the database is changed when Save
        /// passes dtPN to SaveParts. A null PartNo cell throws and is shown as a message.
        /// </summary>
        private void tsmDelete_Click(object sender, EventArgs e)
        {
            if (dgvPN.SelectedRows.Count <= 0) { return; }
            try
            {
                B_MaterialAndBucket PartBll = new B_MaterialAndBucket();
                if (PartBll.CanBeDelete(dgvPN.SelectedRows[0].Cells["PartNo"].Value.ToString()) == true)
                {
                    ((DataRowView)dgvPN.SelectedRows[0].DataBoundItem).Delete();//Mono: Rows.RemoveAt leaves the bound row
                }
                else
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0172", "执行失败!"));
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void tsmSave_Click(object sender, EventArgs e)
        {
            try
            {
                B_MaterialAndBucket PartBll = new B_MaterialAndBucket();
                // Validate commits any cell still being edited into dtPN before it is saved.
                this.Validate();//验证单元格
                PartBll.SaveParts(dtPN, this.dgvPN);


                try
                {
                    AddOperationLog opLog = new AddOperationLog(Mtd.UserName, this, Mtd.listWordLangMapping);
                    opLog.AddOpLogs += new AddOperationLog.AddOperationLogsEventArgs(new B_OperationLog().AddOperationLogs);
                    // Logging failures are only written to the error log, so they never undo or
                    // block the save.
                    opLog.AddtOperationLog(OlddtPN, dtPN, this.dgvPN,"W0002","PartNo");                   
                }
                catch (Exception exp) { Log.GetIns().WriteErrorLog(exp, Log.LogType.DB); }

                bindDGV();
                //更新配置料桶配置--物料编码ComBox
                bindMachine();
                // The counter is read as a string. A missing or empty value becomes 1; otherwise
                // it is incremented and wraps back to 1 on reaching 255. For example, 254 gives
                // 255, which is not below 255, so 1 is stored; stored values therefore stay within
                // 1 to 254. A non-numeric value throws after the save is done and is shown by the
                // outer catch.
                string strResult = (string)Mtd.rhdb14.RedisDatabase.HashGet("MaterialAndBucket", "MaterialAndBucket");
                if (string.IsNullOrEmpty(strResult))
                {
                    strResult = "1";
                }
                else
                {
                    if (Convert.ToInt32(strResult) + 1 >= 255)
                    {
                        strResult = "1";
                    }
                    else
                    {
                        strResult = (Convert.ToInt32(strResult) + 1).ToString();
                    }
                }
                // FireAndForget sends the write without waiting for Redis to confirm it.
                Mtd.rhdb14.RedisDatabase.HashSet("MaterialAndBucket", "MaterialAndBucket", strResult, When.Always, CommandFlags.FireAndForget);
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void dgvBucket_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Raised when a cell value cannot be shown or committed, for example a cbPartNo value
            // that is not in the combo list.
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// 绑定料桶网格
        /// </summary>
        private void BindTanksMaterial()
        {
            try
            {
                B_MaterialAndBucket PartBll = new B_MaterialAndBucket();               
                // Loads only the buckets for Mtd.MachineID.
                dtBucket = PartBll.GetBuckets(Mtd.MachineID);
                this.dgvBucket.AutoGenerateColumns = false;
                this.dgvBucket.DataSource = dtBucket;
                OlddtBucket = ((DataTable)this.dgvBucket.DataSource).Copy();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }
        private void dgvBucket_MouseDown(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Right)
            {
                // This menu has only the bucket save item.
                CMS_Bucket.Show(Control.MousePosition.X, Control.MousePosition.Y);
            }
        }
        /// <summary>
        /// Raised after a successful bucket save, before doDelegCommon.
        /// </summary>
        public event ParamEventArgs ModifyBucketConfig;//料桶配置发生变化，重新下发该料桶配置信息

        private void tsmSaveBucket_Click(object sender, EventArgs e)
        {
            try
            {
                this.Validate();//验证单元格
                string strInfo = string.Empty;
                

                List<string> lstMaterialNo = new List<string>();
                // Duplicate check: Find returns the earlier matching part number or null. If two
                // rows both hold P1, the second row finds P1 and the save stops. Rows with an
                // empty part number match an empty string, which IsNullOrEmpty treats as no match,
                // so several buckets may be left empty. A null cell throws.
                foreach (DataGridViewRow dgvr in dgvBucket.Rows)
                {
                    //检查任何两料桶不能放置相同的物料

                    if (!string.IsNullOrEmpty(lstMaterialNo.Find(o => o == dgvr.Cells["cbPartNo"].Value.ToString())))
                    {
                        strInfo = Mtd.GetWordByCode("W0018", "各料桶中有重复料号");
                        MessageBox.Show(strInfo);
                        return;
                    }
                    lstMaterialNo.Add(dgvr.Cells["cbPartNo"].Value.ToString());
                }

                B_MaterialAndBucket Bll = new B_MaterialAndBucket();
                DataTable dt = Bll.getBucketStocks();

                string bucketno = string.Empty, partNo = string.Empty;
                foreach (DataGridViewRow dgvr in dgvBucket.Rows)
                {
                    bucketno = dgvr.Cells["BucketNo"].Value.ToString();
                    partNo = dgvr.Cells["cbPartNo"].Value.ToString();
                    // Looks for stock rows in this bucket whose material differs from the one now
                    // chosen. Only the first bucket found this way is named in the prompt, and
                    // answering No stops the save before anything is written.
                    var q = dt.AsEnumerable().Where(pp => pp.Field<string>("BucketNo").Equals(bucketno) && (!pp.Field<string>("MaterialNo").Equals(partNo)));
                    if (q != null && q.ToList().Count > 0)
                    {
                        partNo = q.FirstOrDefault().Field<string>("MaterialNo");
                        strInfo = Mtd.GetWordByCode("W0674", "料桶[{0}]中料号[{1}]还有存量，若存档存量将被清零，确认存档？");
                        strInfo =string.Format(strInfo,bucketno,partNo);
                        break;
                    }
                }
                if (!string.IsNullOrWhiteSpace(strInfo))
                {
                    if (MessageBox.Show(strInfo, "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return;
                    }
                        
                }
               
                Bll.SaveBuckets(dtBucket, dgvBucket);

                try
                {
                    // This overload is provided outside this class and is called with the bucket
                    // key column.
                    AddtOperationLog(OlddtBucket, dtBucket, this.dgvBucket,"W0011","BucketNo");
                }
                catch (Exception exp) { Log.GetIns().WriteErrorLog(exp, Log.LogType.DB); }


                // Stocks are updated only when the warning above was shown and confirmed.
                if (!string.IsNullOrWhiteSpace(strInfo))
                {
                    Bll.uptBucketStocks(dtBucket);
                }
                if (ModifyBucketConfig != null)
                {
                    ModifyBucketConfig.Invoke();
                }
                //------------------- 驱动同步给机台
                if (doDelegCommon != null)
                {
                    doDelegCommon(null);
                }

                // Same wrapping counter as the material save, bumped after every bucket save.
                string strResult = (string)Mtd.rhdb14.RedisDatabase.HashGet("MaterialAndBucket", "MaterialAndBucket");
                if (string.IsNullOrEmpty(strResult))
                {
                    strResult = "1";
                }
                else
                {
                    if (Convert.ToInt32(strResult) + 1 >= 255)
                    {
                        strResult = "1";
                    }
                    else
                    {
                        strResult = (Convert.ToInt32(strResult) + 1).ToString();
                    }
                }
                Mtd.rhdb14.RedisDatabase.HashSet("MaterialAndBucket", "MaterialAndBucket", strResult, When.Always, CommandFlags.FireAndForget);
                // Rebinding reloads the saved rows and refreshes OlddtBucket for the next save.
                this.BindTanksMaterial();
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        private void dgvBucket_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Stamps the edited row with the local time in the hidden EditTime column.
            this.dgvBucket.Rows[e.RowIndex].Cells["EditTime"].Value = DateTime.Now;
        }
    }
}
