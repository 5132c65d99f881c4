/*
 * User control that edits one set of bucket parameters stored in Redis. Construction translates
 * the UI and filters the devices. It binds them to the grid and starts an asynchronous read; the
 * read-complete handler divides each raw integer by 10^DecimalDigit for display. Saving multiplies
 * the edited values back into integers and writes them asynchronously. The write-complete handler
 * re-reads the devices and reports the result. The default-values menu fills the grid from the XML
 * defaults file, and those values are sent only on the next save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Common;
using Controller.Forms.Common;
using Controller.BLL;
using FilesOperation;
using FrmTemp;
using RedisService;
using RedisService.DeviceItem;
using RedisService.Redis;
namespace Controller.Forms
{
    public class UCVibrationOpenTime : UserControl
    {
        public RedisService.Redis.RedisDatabaseEx redisDbEx;
        private RedisGroup redisGroupOpenTime;
        /// <summary>
        /// Only the Groups of the first service in this list are used when binding.
        /// </summary>
        public List<RedisService.DeviceItem.DeviceService> deviceServices = new List<RedisService.DeviceItem.DeviceService>();
        /// <summary>
        /// Root control whose Name keys every translation lookup and whose private fields are
        /// scanned for menus and status strips; SetFormLanguage sets it before the other language
        /// methods run.
        /// </summary>
        private Control FrmControl;
        private DataGridView dgvVibrationOpenTime;
        private DataGridViewTextBoxColumn ClientHandle2;
        private DataGridViewTextBoxColumn Description2;
        private DataGridViewTextBoxColumn DecimalDigit;
        private DataGridViewTextBoxColumn Value2;
        protected ContextMenuStrip contextMenuSave;
        private ToolStripMenuItem tsmiSave2;
        private ToolStripMenuItem tsmiDefaults;
        private IContainer components = null;
        /// <summary>
        /// Creates no Redis group and binds no data, so VOpenTime returns at its DataSource check
        /// and the menus have nothing to write.
        /// </summary>
        public UCVibrationOpenTime()
        {
            InitializeComponent();
        }
        public UCVibrationOpenTime(List<RedisService.DeviceItem.DeviceService> deviceServices, RedisService.Redis.RedisDatabaseEx redisDbEx)
        {
            InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            Binding();
            this.Load += (s, e) => VOpenTime();   //控件建好后再读一次: 建好前读完的值显示不了
        }
        private void Binding()
        {
            try
            {
                SetFormLanguage(this, Controller.Forms.Common.Mtd.Language, Controller.Forms.Common.Mtd.listWordLangMapping, Controller.Forms.Common.Mtd.languageDic);
                // An empty service list or empty group list leaves the grid unbound.
                List<Group> g = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (g != null && g.Count > 0)
                {
                    int tankNum = Controller.Forms.Common.Mtd.MachineNum();
                    // Takes the devices of the first group named "SetBucket" with Num 3. If none
                    // exists, k is null, the next line throws, and the exception is logged below
                    // with the grid left empty.
                    List<Device> k = g.Where(w => w.Name == "SetBucket" && w.Num == 3).Select(s => s.Devices).FirstOrDefault();
                    // Keeps devices whose ClientHandle is within the machine count: with 5 scales,
                    // 2 empty and 3 buckets per scale, handles up to 9 are shown.
                    List<Device> m= k.Where(w => w.ClientHandle <= tankNum).ToList();
                    redisGroupOpenTime = redisDbEx.CreateGroup(m, null);
                    //写入库完成后触发
                    redisGroupOpenTime.AsyncReadComplete += RedisGroupOpenTime_AsyncReadComplete;
                    redisGroupOpenTime.AsyncWriteComplete += RedisGroupOpenTime_AsyncWriteComplete;
                    // Descriptions are translated before binding, so the grid shows them from the
                    // first paint.
                    SetLanguage(m);
                    // Only the four designer columns appear, each bound through its
                    // DataPropertyName to a Device property.
                    dgvVibrationOpenTime.AutoGenerateColumns = false;
                    dgvVibrationOpenTime.DataSource = m;
                    // This first read can complete before the grid has a handle; in that case its
                    // result is dropped, and the Load handler reads again.
                    VOpenTime();
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 异步读取完成
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupOpenTime_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                if (!dgvVibrationOpenTime.IsHandleCreated)
                    return;
                // Completion can be reported off the UI thread, so the grid update is marshalled
                // with Invoke.
                this.Invoke(new Action(() =>
                {
                    // Updates a separate copy of the bound list and then assigns it as the new
                    // DataSource, so the grid rebinds to the updated values.
                    List<Device> dgvList = ListDeepCopy((dgvVibrationOpenTime.DataSource as List<Device>));
                    foreach (Device item in ItemValues)
                    {
                        Device model = dgvList.Where(w => w.Address == item.Address).FirstOrDefault();
                        if (item.ResultID == OperationEnum.OK)
                        {
                            // The stored integer is scaled for display: raw 1500 with DecimalDigit
                            // 2 becomes 15. An item with a failed read shows "0".
                            model.Value = (Convert.ToInt32(item.Value) / (Math.Pow(10, item.DecimalDigit))).ToString();
                        }
                        else
                        {
                            model.Value = "0";
                        }
                    }
                    dgvVibrationOpenTime.DataSource = dgvList;
                }));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }
        /// <summary>
        /// 异步写完成
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupOpenTime_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // The first failed item shows an error, logs its address and returns without
                // re-reading, so the grid keeps the user's entries.
                foreach (Device item in ItemValues)
                {
                    // 操作结果
                    if (item.ResultID != RedisService.Redis.OperationEnum.OK)
                    {
                        string msg = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        MessageBox.Show(msg);
                        System.Collections.ArrayList list = new System.Collections.ArrayList(){"系统参数设置错误:" + item.Address};
                        FilesOperation.Log.GetIns().WriteReadmeLog(list, FilesOperation.Log.LogType.异常消息);
                        return;
                    }
                }
                // After a fully successful write, the devices are read again so the grid shows
                // what Redis now holds.
                VOpenTime();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void VOpenTime()
        {
            // DataSource is set only after the group is created in Binding, so this check also
            // keeps redisGroupOpenTime non-null below.
            if (dgvVibrationOpenTime.DataSource == null)
                return;
            List<Device> dgvList = ListDeepCopy((dgvVibrationOpenTime.DataSource as List<Device>));
            redisGroupOpenTime.AsynRead(dgvList);
        }
        public void SetLanguage(List<Device> devices)
        {
            if (devices == null || !(devices.Count > 0))
                return;
            foreach (Device d in devices)
            {
                if (d == null)
                    continue;
                if (string.IsNullOrEmpty(d.LanguageCode))
                    continue;
                // A code with no translation returns "", and the device keeps its existing
                // description.
                string languageCode = Controller.Forms.Common.Mtd.GetWordByCode(d.LanguageCode, "");
                if (!string.IsNullOrEmpty(languageCode))
                    d.Description = languageCode;
            }
        }
        /// <summary>
        /// 泛型方法转换类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T ListDeepCopy<T>(T obj)
        {
            // Copies by XML serialization round trip, so T must be serializable by XmlSerializer,
            // and only public read/write members are carried into the copy.
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }
        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            SetParameter();
        }

        private void tsmiDefaults_Click(object sender, EventArgs e)
        {
            // Writes defaults into grid column 3 by matching column 0. This relies on the designer
            // order ClientHandle, Description, DecimalDigit, Value.
            B_SystemConfig BSystemConfig = new B_SystemConfig();
            BSystemConfig.ReadXmlDefaultParameter("VibrationOpen", dgvVibrationOpenTime);
            // Ends any active cell edit so the grid's values are committed.
            dgvVibrationOpenTime.EndEdit();
        }

        private void SetParameter()
        {
            try
            {
                // Ends any active cell edit first, so the value still being typed is committed to
                // the bound list before it is copied.
                dgvVibrationOpenTime.EndEdit();
                List<Device> dgvList = ListDeepCopy((dgvVibrationOpenTime.DataSource as List<Device>));
                if (dgvList == null)
                    return;
                foreach (Device device in dgvList)
                {
                    // Empty values are skipped and sent unchanged.
                    if (device == null || string.IsNullOrEmpty(device.Value))
                        continue;
                    var decimalDigit = device.DecimalDigit;
                    // Converts the display value back to the stored integer: "15.25" with
                    // DecimalDigit 2 gives 1525, with rounding to the nearest integer. A
                    // non-numeric entry throws, is logged, and nothing is written.
                    device.Value = (Convert.ToInt32(Convert.ToDouble(device.Value) * (Math.Pow(10, decimalDigit)))).ToString();
                }
                redisGroupOpenTime.AsyncWrite(dgvList);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 限制编辑内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = Color.Aquamarine;
                // Every grid column is a text box column, so the editing control is cast to
                // TextBox.
                TextBox txtSender = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                // The editing control is reused across cells, so the handler is removed before it
                // is added to keep a single subscription.
                txtSender.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(cotrol_KeyPress);
                txtSender.KeyPress += new System.Windows.Forms.KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }
        private void cotrol_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                // Control characters such as backspace pass through. A '.' is accepted only if the
                // text has none yet, and every other non-digit, including '-', is rejected.
                if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar > 31)
                {
                    if (e.KeyChar == '.')
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                        {
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    if (e.KeyChar <= 31)
                    {
                        e.Handled = false;
                    }
                    else
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                        {
                            // A digit is rejected once there are 4 characters after the existing
                            // '.': with "12.3456", typing another digit is blocked, matching the
                            // 4-decimal limit of the editor.
                            if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            {
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void dgvVibrationOpenTime_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        #region 把语言设置为当前
        /// <summary>
        /// 把语言设置为当前
        /// </summary>
        /// <param name="control"></param>
        /// <param name="language"></param>
        /// <param name="listWordLangMapping"></param>
        /// <param name="multilingual"></param>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                // The root is stored before the guards, so later calls that rely on FrmControl
                // have it even when no translation is applied.
                FrmControl = control;
                //字库
                if (multilingual == null || multilingual.Count <= 0)
                    return;
                if (!multilingual.ContainsKey(language))
                    return;
                Hashtable hTable = multilingual[language];
                if (hTable == null || hTable.Count <= 0)
                    return;
                if (listWordLangMapping == null || listWordLangMapping.Count <= 0)
                    return;
                // Runs only when the chosen language has a non-empty word table and the mapping
                // list is non-empty.
                SetLanguage(control, language, listWordLangMapping, hTable);
            }
            catch (Exception errExp)
            {
                global::Common.Log.GetIns().WriteErrorLog(errExp);
            }
        }
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                // Context menus and status strips are not in the Controls tree, so ChgLang2
                // reaches them through the root's fields after the recursive pass.
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception errExp)
            {
                global::Common.Log.GetIns().WriteErrorLog(errExp);
            }
        }
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string ctlName = string.Empty;
            string wordText = string.Empty;
            string formControlName = string.Empty;
            formControlName = FrmControl.Name;
            ctlName = ctl.Name;
            // Every lookup pairs the root control's name with the control's own name, so mappings
            // are keyed by this control, not by the nested child's parent.
            wordText = GetWordTextByFormControlName(formControlName, ctlName, language, listWordLangMapping, hTable);
            ctl.Text = string.IsNullOrEmpty(wordText) ? ctl.Text : wordText;
            foreach (Control c in ctl.Controls)
            {
                //控件是Label
                if (c.GetType() == typeof(System.Windows.Forms.Label))
                {
                    ctlName = ((Label)c).Name;
                    wordText = GetWordTextByFormControlName(formControlName, ctlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordText))
                    {
                        // Mapped text may carry a literal backslash-r-backslash-n sequence, which
                        // is turned into a real line break.
                        wordText = wordText.Replace(@"\r\n", "\r\n");
                        ((Label)c).Text = wordText;

                    }
                }
                else if (c.GetType() == typeof(System.Windows.Forms.Button))
                {
                    ctlName = ((Button)c).Name;
                    wordText = GetWordTextByFormControlName(formControlName, ctlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordText))
                    {
                        wordText = wordText.Replace(@"\r\n", "\r\n");
                        ((Button)c).Text = wordText;
                    }
                }
                else if (c.GetType() == typeof(System.Windows.Forms.DataGridView))
                {
                    //DataGridView每个Column名称
                    foreach (DataGridViewColumn dgc in (c as DataGridView).Columns)
                    {
                        ctlName = dgc.Name;
                        wordText = GetWordTextByFormControlName(formControlName, ctlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(wordText))
                        {
                            wordText = wordText.Replace(@"\r\n", "\r\n");
                            dgc.HeaderText = wordText;
                        }
                    }
                }
                else if (c.GetType() == typeof(System.Windows.Forms.CheckBox))
                {
                    ctlName = ((CheckBox)c).Name;
                    wordText = GetWordTextByFormControlName(formControlName, ctlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordText))
                    {
                        wordText = wordText.Replace(@"\r\n", "\r\n");
                        ((CheckBox)c).Text = wordText;
                    }
                }
                // Recurses into every child, so nested containers are translated at any depth.
                ChgLang(c, language, listWordLangMapping, hTable);
            }

        }
        /// <summary>
        /// 设置其他的对象，如LabLanguage
        /// </summary>
        /// <param name="language"></param>
        /// <param name="listWordLangMapping"></param>
        /// <param name="hTable"></param>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            #region System.Windows.Forms.ContextMenuStrip
            // Reads the root's non-public instance fields and dispatches on the exact field type
            // name, which is how contextMenuSave is found.
            FieldInfo[] fis = FrmControl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            string wordText = string.Empty;
            for (int i = 0; i < fis.Length; i++)
            {
                switch (fis[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip cms = (ContextMenuStrip)fis[i].GetValue(FrmControl);
                        // Each menu entry is treated as a ToolStripMenuItem and renamed only when
                        // a translation exists.
                        foreach (ToolStripMenuItem item in cms.Items)
                        {
                            wordText = GetWordTextByFormControlName(FrmControl.Name, item.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(wordText))
                            {
                                item.Text = wordText.Replace(@"\r\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip statusStrip = (StatusStrip)fis[i].GetValue(FrmControl);
                        //判断poItems内的类型是那种,如果是需要的,则进行相关的转换
                        foreach (Object o in statusStrip.Items)
                        {
                            if (o.GetType() == typeof(System.Windows.Forms.ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel lab = (ToolStripStatusLabel)o;
                                wordText = GetWordTextByFormControlName(FrmControl.Name, lab.Name, language, listWordLangMapping, hTable);
                                // Only status-strip labels are translated; an empty lookup keeps
                                // the current text.
                                lab.Text = string.IsNullOrEmpty(wordText) ? lab.Text : wordText;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }
        /// <summary>
        /// 返回控件名称
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="ControlName"></param>
        /// <param name="language"></param>
        /// <param name="listWordLangMapping"></param>
        /// <returns></returns>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null)
                {
                    return string.Empty;
                }
                // Two-step lookup: the mapping gives a word code for the form and control name
                // pair, and hTable gives the text for that code. Any missing step returns "", so
                // callers keep the existing text.
                WordLangMappingModel itemWordLang = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                if (itemWordLang == null)
                {

                    return string.Empty;
                }
                else
                {
                    return (hTable.ContainsKey(itemWordLang.WordCode) && hTable[itemWordLang.WordCode] != null) ? hTable[itemWordLang.WordCode].ToString() : string.Empty;
                }

            }
            catch (Exception errExp)
            {
                global::Common.Log.GetIns().WriteErrorLog(errExp);
                return string.Empty;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Column order matters: B_SystemConfig reads handles from column 0 and
        /// writes values to column 3.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.dgvVibrationOpenTime = new DataGridView();
            this.ClientHandle2 = new DataGridViewTextBoxColumn();
            this.Description2 = new DataGridViewTextBoxColumn();
            this.DecimalDigit = new DataGridViewTextBoxColumn();
            this.Value2 = new DataGridViewTextBoxColumn();
            this.contextMenuSave = new ContextMenuStrip(this.components);
            this.tsmiSave2 = new ToolStripMenuItem();
            this.tsmiDefaults = new ToolStripMenuItem();
            ((ISupportInitialize)(this.dgvVibrationOpenTime)).BeginInit();
            this.contextMenuSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvVibrationOpenTime
            // 
            this.dgvVibrationOpenTime.AllowUserToAddRows = false;
            this.dgvVibrationOpenTime.AllowUserToDeleteRows = false;
            this.dgvVibrationOpenTime.AllowUserToResizeRows = false;
            this.dgvVibrationOpenTime.BackgroundColor = Color.White;
            this.dgvVibrationOpenTime.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvVibrationOpenTime.Columns.AddRange(new DataGridViewColumn[] {
            this.ClientHandle2,
            this.Description2,
            this.DecimalDigit,
            this.Value2});
            this.dgvVibrationOpenTime.ContextMenuStrip = this.contextMenuSave;
            this.dgvVibrationOpenTime.Dock = DockStyle.Fill;
            this.dgvVibrationOpenTime.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgvVibrationOpenTime.Location = new Point(0, 0);
            this.dgvVibrationOpenTime.Name = "dgvVibrationOpenTime";
            this.dgvVibrationOpenTime.RowTemplate.Height = 23;
            this.dgvVibrationOpenTime.Size = new Size(600, 674);
            this.dgvVibrationOpenTime.TabIndex = 2;
            this.dgvVibrationOpenTime.DataError += new DataGridViewDataErrorEventHandler(this.dgvVibrationOpenTime_DataError);
            this.dgvVibrationOpenTime.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle2
            // 
            this.ClientHandle2.DataPropertyName = "ClientHandle";
            this.ClientHandle2.Frozen = true;
            this.ClientHandle2.HeaderText = "ClientHandle";
            this.ClientHandle2.Name = "ClientHandle2";
            this.ClientHandle2.Visible = false;
            // 
            // Description2
            // 
            this.Description2.DataPropertyName = "Description";
            this.Description2.Frozen = true;
            this.Description2.HeaderText = "参数名称";
            this.Description2.MinimumWidth = 200;
            this.Description2.Name = "Description2";
            this.Description2.ReadOnly = true;
            this.Description2.Width = 200;
            // 
            // DecimalDigit
            // 
            this.DecimalDigit.DataPropertyName = "DecimalDigit";
            this.DecimalDigit.Frozen = true;
            this.DecimalDigit.HeaderText = "小数位数";
            this.DecimalDigit.Name = "DecimalDigit";
            this.DecimalDigit.ReadOnly = true;
            this.DecimalDigit.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Value2
            // 
            this.Value2.DataPropertyName = "Value";
            dataGridViewCellStyle1.BackColor = Color.FromArgb(255, 255, 192);
            this.Value2.DefaultCellStyle = dataGridViewCellStyle1;
            this.Value2.Frozen = true;
            this.Value2.HeaderText = "参数值";
            this.Value2.MinimumWidth = 100;
            this.Value2.Name = "Value2";
            // 
            // contextMenuSave
            // 
            this.contextMenuSave.Items.AddRange(new ToolStripItem[] {
            this.tsmiSave2,
            this.tsmiDefaults});
            this.contextMenuSave.Name = "cms1";
            this.contextMenuSave.Size = new Size(157, 48);
            // 
            // tsmiSave2
            // 
            this.tsmiSave2.Name = "tsmiSave2";
            this.tsmiSave2.Size = new Size(156, 22);
            this.tsmiSave2.Text = "存档(&S)";
            this.tsmiSave2.Click += new EventHandler(this.tsmiSave2_Click);
            // 
            // tsmiDefaults
            // 
            this.tsmiDefaults.Name = "tsmiDefaults";
            this.tsmiDefaults.Size = new Size(156, 22);
            this.tsmiDefaults.Text = "复归默认值(&M)";
            this.tsmiDefaults.Click += new EventHandler(this.tsmiDefaults_Click);
            // 
            // UCVibrationOpenTime
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvVibrationOpenTime);
            this.Name = "UCVibrationOpenTime";
            this.Size = new Size(600, 674);
            ((ISupportInitialize)(this.dgvVibrationOpenTime)).EndInit();
            this.contextMenuSave.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
