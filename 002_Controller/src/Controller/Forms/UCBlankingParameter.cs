/*
 * Shows one checkbox per tank for the devices of the "SetBucket" group numbered 1, and writes the
 * user's choices back through a Redis group. The constructor stores the device services and
 * database, then Binding filters the devices, turns raw "1"/other values into "true"/"false"
 * strings for the checkbox column, binds them, creates the RedisGroup and starts a read. Read
 * results come back in RedisGroup_AsyncReadComplete, which rebuilds the bound list on the UI
 * thread. Saving converts a copy back to "1"/"0" and writes it; RedisGroup_AsyncWriteComplete
 * reports the first failed device or re-reads and confirms. Control, menu and column texts are
 * translated from the language tables during Binding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common;
using Controller.Forms.Common;
using FrmTemp;
using RedisService.DeviceItem;
using RedisService.Redis;
using System.Drawing;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Controller.Forms
{
    public class UCBlankingParameter : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Binding uses this to create redisGroup, so the constructor sets it before calling
        /// Binding.
        /// </summary>
        public RedisDatabaseEx redisDbEx;
        /// <summary>
        /// Created only when Binding reaches a non-empty device list; the read and write handlers
        /// are attached to it there.
        /// </summary>
        private RedisGroup redisGroup;
        /// <summary>
        /// Set by SetFormLanguage; its Name is the form key for every translation lookup, and
        /// ChgLang2 reflects over its private fields.
        /// </summary>
        private Control FrmControl;
        protected System.Windows.Forms.DataGridView dgvBlankingParameter;
        private System.Windows.Forms.DataGridViewTextBoxColumn ClientHandle4;
        private System.Windows.Forms.DataGridViewTextBoxColumn BucketNameB;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ValueB;
        protected System.Windows.Forms.ContextMenuStrip Defaults;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private IContainer components = null;
        /// <summary>
        /// Only the Groups of the first service in this list are used.
        /// </summary>
        public List<DeviceService> deviceServices = new List<DeviceService>();

        /// <summary>
        /// Parameterless constructor: no devices are bound and no Redis group is created, so
        /// GetDevice returns early.
        /// </summary>
        public UCBlankingParameter()
        {
            InitializeComponent();
        }

        public UCBlankingParameter(List<DeviceService> deviceServices, RedisDatabaseEx redisDbEx)
        {
            InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            // Binding needs deviceServices and redisDbEx, so it runs after both are assigned.
            Binding();
            this.Load += (s, e) => GetDevice();   //控件建好后再读一次: 建好前读完的值显示不了
        }
        private void Binding()
        {
            try
            {
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);
                // Groups of the first service, or null when the list is empty; either null or an
                // empty list leaves the grid unbound.
                List<Group> lsgroup = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (lsgroup == null || lsgroup.Count <= 0)
                {
                    return;
                }
                // Upper bound on ClientHandle for the rows shown.
                int tankNum = Mtd.MachineNum();
                var item = lsgroup.Where(w => w.Name == "SetBucket" && w.Num == 1).Select(s => s.Devices).FirstOrDefault();
                
                // Keeps devices whose ClientHandle is at most tankNum; with tankNum 6, handles 1
                // to 6 stay and 7 or more are dropped.
                var tanks = item.Where(w => w.ClientHandle <= tankNum).ToList();
                // Without this the grid would add a column for every public Device property next
                // to the three designer columns.
                dgvBlankingParameter.AutoGenerateColumns = false;
                foreach (Device devic in tanks)
                {
                    // The ValueB column binds strings, so the raw value is mapped before binding:
                    // "1" becomes "true", and anything else, null included, becomes "false".
                    devic.Value = devic.Value == "1" ? "true" : "false";
                }
                dgvBlankingParameter.DataSource = tanks;
                // The group is built over the same Device objects that the grid is bound to.
                this.redisGroup = this.redisDbEx.CreateGroup(tanks, null);
                this.redisGroup.AsyncReadComplete += new RedisGroup.AsyncReadCompleteEventHandler(RedisGroup_AsyncReadComplete);
                this.redisGroup.AsyncWriteComplete += new RedisGroup.AsyncWriteCompleteEventHandler(this.RedisGroup_AsyncWriteComplete);
                GetDevice();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }
        /// <summary>
        /// Runs when an AsyncWrite finishes. It checks each device's ResultID in turn. The first
        /// failure is logged with its address and shown to the user, and the handler returns
        /// without re-reading. If every device succeeded, it reads the values again and then
        /// reports success.
        /// </summary>
        private void RedisGroup_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (Device device in ItemValues)
                {
                    if (device.ResultID != OperationEnum.SUCCESS)
                    {
                        string str = Mtd.GetWordByCode("W1257", "存档出错，请重新存档"); //获取语言内容
                        Log.GetIns().WriteReadmeLog(new ArrayList { ("系统参数设置错误:" + device.Address) }, Log.LogType.UI);
                        MessageBox.Show(str);
                        return;
                    }
                }
                // Re-reading replaces the grid contents with the values now stored, not the ones
                // the user typed.
                GetDevice();

                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功")); //执行成功
            }
            catch (Exception exception)
            {
                Log.GetIns().WriteErrorLog(exception, Log.LogType.UI);
            }
        }


        /// <summary>
        /// Runs when an AsynRead finishes and copies the results into a new list that is then bound
        /// to the grid.
        /// </summary>
        private void RedisGroup_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Invoke needs a window handle. Results that arrive before the handle exists are
                // dropped, and the read started on Load supplies them later.
                if (!this.dgvBlankingParameter.IsHandleCreated)
                {
                    return;
                }

                // Invoke runs the update on the thread that owns the control, because the grid may
                // only be touched there.
                this.Invoke(new Action(delegate
                {
                    // Works on a copy and assigns it back, so the grid rebinds to a whole new list
                    // and the old list is never changed in place.
                    List<Device> DataSource = ListDeepCopy<List<Device>>(dgvBlankingParameter.DataSource as List<Device>);
                    foreach (Device temp in ItemValues)
                    {
                        // Results are matched to rows by Address, not by position.
                        Device device = DataSource.Where(w => w.Address == temp.Address).FirstOrDefault();
                        if (temp.ResultID == OperationEnum.SUCCESS)
                        {
                            // Same mapping as in Binding: "1" gives a ticked box and any other
                            // value an unticked one.
                            device.Value = temp.Value == "1" ? "true" : "false";
                        }
                        else
                        {
                            // A failed read shows the box unticked, not the last known value.
                            device.Value = "false";
                        }
                    }
                    dgvBlankingParameter.DataSource = DataSource;
                }));
            }
            catch (Exception exception)
            {
                Log.GetIns().WriteErrorLog(exception, Log.LogType.UI);
            }
        }

        /// <summary>
        /// The Save item of the context menu that is attached to the grid.
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            SetParameter();
        }
        private void SetParameter()
        {
            try
            {
                // Commits a checkbox edit still in progress, so the last toggle is in the bound
                // list before it is copied.
                dgvBlankingParameter.EndEdit();
                // The copy takes the "1"/"0" conversion, so the bound list keeps its
                // "true"/"false" strings for the checkbox cells.
                List<Device> DataSource = ListDeepCopy<List<Device>>(dgvBlankingParameter.DataSource as List<Device>);
                if (DataSource == null)
                    return;
                foreach (Device temp in DataSource)
                {
                    // Rows with no value are passed to the write unchanged.
                    if (temp == null || string.IsNullOrEmpty(temp.Value))
                        continue;
                    // Convert.ToBoolean accepts "true"/"false" in any case; any other text throws
                    // FormatException, and the catch then logs it and nothing is written.
                    temp.Value = Convert.ToBoolean(temp.Value) ? "1" : "0";
                }
                // The outcome is handled in RedisGroup_AsyncWriteComplete.
                this.redisGroup.AsyncWrite(DataSource);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }

        }

        /// <summary>
        /// Starts an asynchronous read of every bound device; the values are applied later by
        /// RedisGroup_AsyncReadComplete.
        /// </summary>
        private void GetDevice()
        {
            // A null DataSource means Binding never bound anything, so there is nothing to read
            // and redisGroup may not exist.
            if (dgvBlankingParameter.DataSource == null)
                return;

            // AsynRead is given its own Device objects rather than the ones bound to the grid.
            List<Device> DataSource = ListDeepCopy<List<Device>>(dgvBlankingParameter.DataSource as List<Device>);

            this.redisGroup.AsynRead(DataSource);
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T ListDeepCopy<T>(T obj)
        {
            // Deep copy by XML round trip: XmlSerializer copies only public read/write fields and
            // properties, and T needs a public parameterless constructor.
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                // Serialize leaves the stream at its end, so it is rewound before Deserialize
                // reads it.
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// Shows ClientHandle values as a two-digit tank label: 3 has one character and becomes
        /// "NO.03", while 12 becomes "NO.12". Both ClientHandle4 and BucketNameB bind ClientHandle,
        /// so both are formatted.
        /// </summary>
        private void dgvBlankingParameter_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            if (e != null && e.Value != null)
            {
                if (sender is DataGridView)
                {
                    DataGridView dgv = (DataGridView)sender;
                    if (dgv.Columns[e.ColumnIndex].DataPropertyName == "ClientHandle")
                        if (e.Value != null)
                            e.Value = e.Value.ToString().Length > 1 ? "NO." + e.Value.ToString() : "NO.0" + e.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Shows the grid's data error to the user instead of the default DataGridView error
        /// dialog.
        /// </summary>
        private void dgvBlankingParameter_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// DataGridView单元格编辑事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {

            try
            {
                // Colours the cell while it is being edited.
                e.CellStyle.BackColor = Color.Aquamarine;

                // 启动DataGridView控件编辑的TextBox        
                TextBox tb = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;

                // The editing control is reused between cells, so the handler is removed before it
                // is added; otherwise each edit would attach it once more.
                tb.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                tb.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }


        /// <summary>
        /// Lets through control keys, digits and a single '.', with at most four digits after the
        /// point. With "12.3", typing '5' is allowed because one digit follows the point; with
        /// "1.2345", any further digit is blocked. The check looks at the whole text, not at the
        /// caret position.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // A printable character that is not a digit; only the first '.' is let through.
                if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar > 31)
                {
                    if (e.KeyChar == '.')
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                            e.Handled = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }

                }
                else
                {
                    // Control characters such as Backspace (8) are always accepted.
                    if (e.KeyChar <= 31)
                    {
                        e.Handled = false;
                    }
                    else if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().
                            Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            e.Handled = true;
                    }
                }
            }
            catch (Exception exception)
            {
                Log.GetIns().WriteErrorLog(exception, Log.LogType.UI);
            }
        }


        /// <summary>
        /// Translates the texts of control and its children. FrmControl is set first, so it is set
        /// even when a null or empty table, or a language missing from multilingual, makes the
        /// method return without changes.
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                this.FrmControl = control;

                if (multilingual == null || !(multilingual.Count > 0))
                {
                    return;
                }


                if (!multilingual.ContainsKey(language))
                {
                    return;
                }

                Hashtable langHashtable = multilingual[language];
                if (langHashtable == null || !(langHashtable.Count > 0))
                {
                    return;
                }

                if (listWordLangMapping == null || !(listWordLangMapping.Count > 0))
                {
                    return;
                }

                SetLanguage(control, language, listWordLangMapping, langHashtable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }

        /// <summary>
        /// Applies both passes: the control tree first, then the menu and status strips found by
        /// reflection.
        /// </summary>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {

            try
            {
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
            }
        }


        /// <summary>
        /// Sets ctl's own text, then handles each child whose exact type is Label, Button,
        /// DataGridView or CheckBox (subclasses do not match the GetType comparison), and recurses
        /// into every child. Grid columns are looked up by column name and get a new header text.
        /// The form key stays FrmControl.Name at every depth.
        /// </summary>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string formControlName = string.Empty;
            string langValue = string.Empty;
            string formName = string.Empty;

            formName = FrmControl.Name;
            formControlName = ctl.Name;
            langValue = GetWordTextByFormControlName(formName, formControlName, language, listWordLangMapping, hTable);
            // An empty lookup result keeps the current text.
            ctl.Text = string.IsNullOrEmpty(langValue) ? ctl.Text : langValue;

            foreach (Control obj in ctl.Controls)
            {
                if (obj.GetType() == typeof(System.Windows.Forms.Label))
                {
                    formControlName = ((Label)obj).Name;
                    langValue = GetWordTextByFormControlName(formName, formControlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(langValue))
                    {
                        // The stored text holds the literal characters backslash-r-backslash-n,
                        // and they become a real line break here.
                        langValue = langValue.Replace("\\r\\n", "\r\n");
                        ((Label)obj).Text = langValue;
                    }
                }
                else if (obj.GetType() == typeof(System.Windows.Forms.Button))
                {
                    formControlName = ((Button)obj).Name;
                    langValue = GetWordTextByFormControlName(formName, formControlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(langValue))
                    {
                        langValue = langValue.Replace("\\r\\n", "\r\n");
                        ((Button)obj).Text = langValue;
                    }
                }
                else if (obj.GetType() == typeof(System.Windows.Forms.DataGridView))
                {
                    foreach (DataGridViewColumn gridViewCol in ((DataGridView)obj).Columns)
                    {
                        formControlName = gridViewCol.Name;
                        langValue = GetWordTextByFormControlName(formName, formControlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(langValue))
                        {
                            langValue = langValue.Replace("\\r\\n", "\r\n");
                            gridViewCol.HeaderText = langValue;
                        }
                    }
                }
                else if (obj.GetType() == typeof(System.Windows.Forms.CheckBox))
                {
                    formControlName = ((CheckBox)obj).Name;
                    langValue = GetWordTextByFormControlName(formName, formControlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(langValue))
                    {
                        langValue = langValue.Replace("\\r\\n", "\r\n");
                        ((CheckBox)obj).Text = langValue;
                    }
                }

                ChgLang(obj, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// Menu items and status labels are not in Controls, so they are reached through reflection
        /// over the non-public instance fields of FrmControl's runtime type. Fields are matched by
        /// type name, so only fields declared exactly as ContextMenuStrip or StatusStrip are
        /// handled.
        /// </summary>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            var frmControlFields = FrmControl.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            string langValue;
            for (int i = 0; i < frmControlFields.Length; i++)
            {
                switch (frmControlFields[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip contextMenuStrip = (ContextMenuStrip)frmControlFields[i].GetValue(FrmControl);
                        foreach (ToolStripMenuItem item in contextMenuStrip.Items)
                        {
                            langValue = GetWordTextByFormControlName(FrmControl.Name, item.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(langValue))
                            {
                                item.Text = langValue.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip statusStrip = (StatusStrip)frmControlFields[i].GetValue(FrmControl);
                        foreach (var item in statusStrip.Items)
                        {
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                var label = (ToolStripStatusLabel)item;
                                langValue = GetWordTextByFormControlName(FrmControl.Name, label.Name, language, listWordLangMapping, hTable);
                                // Status labels also keep their text when no translation is found.
                                label.Text = string.IsNullOrEmpty(langValue) ? label.Text : langValue;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the first mapping with this form and control name and returns that word code's
        /// text from hTable. It returns an empty string when there is no mapping, when the code is
        /// not in hTable, when its value is null, or when an exception is thrown; callers keep the
        /// existing text when the result is empty.
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null)
                    return string.Empty;
                WordLangMappingModel wordLangMapping = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                if (wordLangMapping!=null)
                    return hTable.ContainsKey(wordLangMapping.WordCode) && hTable[wordLangMapping.WordCode] != null ? hTable[wordLangMapping.WordCode].ToString() : string.Empty;
                else
                    return string.Empty;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.UI);
                return string.Empty;
            }
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the context menu created with it in InitializeComponent, so
            // disposing the container disposes the menu too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvBlankingParameter = new System.Windows.Forms.DataGridView();
            this.ClientHandle4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BucketNameB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ValueB = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Defaults = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiSave = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlankingParameter)).BeginInit();
            this.Defaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvBlankingParameter
            // 
            this.dgvBlankingParameter.AllowUserToAddRows = false;
            this.dgvBlankingParameter.AllowUserToDeleteRows = false;
            this.dgvBlankingParameter.AllowUserToResizeRows = false;
            this.dgvBlankingParameter.BackgroundColor = System.Drawing.Color.White;
            this.dgvBlankingParameter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvBlankingParameter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ClientHandle4,
            this.BucketNameB,
            this.ValueB});
            this.dgvBlankingParameter.ContextMenuStrip = this.Defaults;
            this.dgvBlankingParameter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBlankingParameter.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvBlankingParameter.Location = new System.Drawing.Point(0, 0);
            this.dgvBlankingParameter.Name = "dgvBlankingParameter";
            this.dgvBlankingParameter.RowTemplate.Height = 23;
            this.dgvBlankingParameter.Size = new System.Drawing.Size(600, 674);
            this.dgvBlankingParameter.TabIndex = 3;
            this.dgvBlankingParameter.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvBlankingParameter_CellFormatting);
            this.dgvBlankingParameter.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvBlankingParameter_DataError);
            this.dgvBlankingParameter.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle4
            // 
            this.ClientHandle4.DataPropertyName = "ClientHandle";
            this.ClientHandle4.Frozen = true;
            this.ClientHandle4.HeaderText = "ClientHandle";
            this.ClientHandle4.Name = "ClientHandle4";
            this.ClientHandle4.Visible = false;
            // 
            // BucketNameB
            // 
            this.BucketNameB.DataPropertyName = "ClientHandle";
            this.BucketNameB.Frozen = true;
            this.BucketNameB.HeaderText = "磅桶桶号";
            this.BucketNameB.MinimumWidth = 100;
            this.BucketNameB.Name = "BucketNameB";
            this.BucketNameB.ReadOnly = true;
            // 
            // ValueB
            // 
            this.ValueB.DataPropertyName = "Value";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            dataGridViewCellStyle6.NullValue = false;
            this.ValueB.DefaultCellStyle = dataGridViewCellStyle6;
            this.ValueB.Frozen = true;
            this.ValueB.HeaderText = "传送型式(勾选为螺旋,否则为皮带)";
            this.ValueB.MinimumWidth = 300;
            this.ValueB.Name = "ValueB";
            this.ValueB.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ValueB.CellTemplate = new StringCheckBoxCell();
            this.ValueB.CellTemplate.ValueType = typeof(string);
            this.ValueB.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ValueB.Width = 300;
            // 
            // Defaults
            // 
            this.Defaults.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiSave});
            this.Defaults.Name = "cms1";
            this.Defaults.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new System.EventHandler(this.tsmiSave_Click);
            // 
            // UCBlankingParameter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvBlankingParameter);
            this.Name = "UCBlankingParameter";
            this.Size = new System.Drawing.Size(600, 674);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBlankingParameter)).EndInit();
            this.Defaults.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
