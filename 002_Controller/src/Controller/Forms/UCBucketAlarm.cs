/*
 * Shows one row per device with an on/off flag held on an OPC UA server, and writes edited flags
 * back to the server. The constructor that takes a session copies the server's "BucketAlarm"
 * group, keeping only items whose ClientHandle is within the machine count, and creates a live
 * group from the copy. It subscribes to the group's read and write completion and starts an async
 * read. Read completion merges values into listIOConfig and binds the grid on the UI thread. The
 * Save menu item pushes the checkbox values into the group and issues an async write; write
 * completion rebuilds the list and reads again. Descriptions and control texts are translated
 * through hashtables keyed by language and word code, and keep their current text when no
 * translation is found.
 */
using Controller.Forms;
using FrmTemp;
using Opc.Ua.Reference.Client.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Controller.Forms
{
    public class UCBucketAlarm : UserControl
    {
        /// <summary>
        /// Has the same signature as SetDgvDataSource, so that method can marshal a call to itself
        /// onto the grid's thread through Invoke.
        /// </summary>
        private delegate void dgvDelegate(List<Item> listConfig, string groupName);

        /// <summary>
        /// Used only in InitOpcGroup to create OpcGroup. The parameterless constructor leaves it
        /// null and never calls InitOpcGroup.
        /// </summary>
        private Opc.Ua.Reference.Client.IOpcuaSession OpcuaSession;
        protected Server OpcServer { get; set; }
        /// <summary>
        /// The live group; its Items are the source when listIOConfig is rebuilt and the target of
        /// writes. It stays null until InitOpcGroup creates it, and while it is null LoadData does
        /// nothing.
        /// </summary>
        protected Opc.Ua.Reference.Client.IOpcuaGroup OpcGroup { get; set; }
        /// <summary>
        /// Set by SetFormLanguage. Its Name is the form name used in mapping lookups, and ChgLang2
        /// scans its non-public fields for menu and status strips.
        /// </summary>
        private Control FrmControl;

        protected System.Windows.Forms.DataGridView dgvAlarm;

        /// <summary>
        /// Maps a language code to a hashtable of word code to text. GetWordByCode reads it using
        /// the "Language" entry of _systemConfig.
        /// </summary>
        public Dictionary<string, Hashtable> _languageDic = new Dictionary<string, Hashtable>();
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        /// <summary>
        /// Per-item copies whose Value is turned into a bool for the checkbox column. LoadData and
        /// write completion clear and rebuild it; read completion updates the values in place.
        /// </summary>
        private List<Item> listIOConfig = new List<Item>();

        protected System.Windows.Forms.ContextMenuStrip Defaults;
        private System.Windows.Forms.ToolStripMenuItem tsmiSave;
        private DataGridViewTextBoxColumn TankName;
        /// <summary>
        /// Bound to Item.Value. SaveSystemParameter reads it by the name "Value6", so renaming the
        /// column breaks saving.
        /// </summary>
        private DataGridViewCheckBoxColumn Value6;
        /// <summary>
        /// Hidden, but needed: SaveSystemParameter uses this cell's int value to match each grid
        /// row to its group item.
        /// </summary>
        private DataGridViewTextBoxColumn ClientHandle;
        
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Used by the designer. No group is created, so the grid stays empty.
        /// </summary>
        public UCBucketAlarm()
        {
            InitializeComponent();
        }

        public UCBucketAlarm(Opc.Ua.Reference.Client.IOpcuaSession OpcuaSession, Server OpcServer, Dictionary<string, Hashtable> languages, Dictionary<string, string> _systemConfig)
        {
            // Must run before InitOpcGroup, which translates controls and binds the grid, so the
            // controls have to exist first.
            InitializeComponent();
            this.OpcuaSession = OpcuaSession;
            this.OpcServer = OpcServer;
            _languageDic = languages;
            this._systemConfig = _systemConfig;
            InitOpcGroup();
        }

        private void InitOpcGroup()
        {
            // Translates using the global Common.Mtd settings, not the dictionaries passed to the
            // constructor. Passing this makes this control the FrmControl.
            SetFormLanguage(this, Common.Mtd.Language, Common.Mtd.listWordLangMapping, Common.Mtd.languageDic);
            int MachineNum = Common.Mtd.MachineNum();//取设备数
            if (OpcServer != null)
            {
                // Takes the first group named "BucketAlarm". If there is none, datagroup keeps an
                // empty Items list and a group is still created from it.
                Group group = OpcServer.Groups.Where(n => n.Name == "BucketAlarm").FirstOrDefault();
                Group datagroup = new Group();
                datagroup.Items = new List<Item>();
                if (group != null && group.Items != null)
                {
                    foreach (Item item in group.Items)
                    {
                        // Example: with MachineNum 3 and items with handles 1 to 5, only handles
                        // 1, 2 and 3 are kept.
                        if (item.ClientHandle <= MachineNum)//只加载有的设备数的IO点
                        {
                            datagroup.Items.Add(item);
                        }
                    }
                }
                if (datagroup != null && datagroup.Items != null)
                {
                    OpcGroup = OpcuaSession.CreateGroup(datagroup);
                    OpcGroup.AsyncReadComplete += OpcGroup_AsyncReadComplete;
                    OpcGroup.AsyncWriteComplete += OpcGroup_AsyncWriteComplete;
                    // "Parameter" is the only group name that LoadData and SetDgvDataSource act
                    // on.
                    LoadData("Parameter");
                }
            }
        }

        /// <summary>
        /// Builds the grid list from the group's current items, then requests fresh values. The
        /// grid is bound only when the read completes. Any other GroupName does nothing, and
        /// exceptions are logged rather than thrown.
        /// </summary>
        private void LoadData(string GroupName)
        {
            try
            {
                if (OpcGroup != null && OpcGroup.Items != null)
                {
                    switch (GroupName)
                    {
                        case "Parameter":
                            listIOConfig.Clear();
                            foreach (var item in OpcGroup.Items)
                            {
                                Item config = new Item();
                                config.Path = item.Path;
                                config.NodeId = item.NodeId;
                                config.LanguageCode = item.LanguageCode;
                                config.Name = item.Name;
                                config.SamplingInterval = item.SamplingInterval;
                                config.ServerHandle = item.ServerHandle;
                                config.Type = item.Type;
                                config.Byte = item.Byte;
                                config.ClientHandle = item.ClientHandle;
                                config.DecimalDigit = item.DecimalDigit;
                                // LanguageTips returns the translation for the item's language
                                // code, or the original description if there is none.
                                config.Description = LanguageTips(item.LanguageCode, item.Description);
                                // Only a value whose text is exactly "1" becomes true. For
                                // example, int 1 or string "1" gives true, while null, "0" or
                                // "True" give false.
                                if (item.Value != null && item.Value.ToString() == "1")
                                {
                                    config.Value = true;
                                }
                                else
                                {
                                    config.Value = false;
                                }
                                listIOConfig.Add(config);
                            }
                            List<Item> Items = OpcGroup.Items;
                            // Request handle 0; the completion handler does not look at it.
                            OpcGroup.AsyncRead(Items.ToArray(), 0);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Applies read results only when every item reports ResultID true; one failed item leaves
        /// both the list and the grid unchanged. Each list entry takes the value of the first
        /// result with the same ClientHandle, copied as delivered. Entries with no matching result
        /// keep the bool from LoadData.
        /// </summary>
        private void OpcGroup_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // An empty result array passes this check, and the list is rebound with its
                // existing values.
                if (ItemValues != null && ItemValues.Where(v => v.ResultID == false).Count() == 0)
                {
                    foreach (var item in listIOConfig)
                    {
                        foreach (var value in ItemValues)
                        {
                            if (item.ClientHandle == value.ClientHandle)
                            {
                                item.Value = value.Value;
                                break;
                            }
                        }
                    }
                    SetDgvDataSource(listIOConfig, "Parameter");
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// An empty list returns without touching the grid, so an earlier binding stays on screen.
        /// Binding to an array copy fixes the set of rows until the next call, but the rows still
        /// refer to the same Item objects held in listIOConfig.
        /// </summary>
        private void SetDgvDataSource(List<Item> listConfig, string groupName)
        {
            try
            {
                if (listConfig.Count <= 0) { return; }
                switch (groupName)
                {
                    case "Parameter":
                        // Read completion may arrive on a worker thread, so the call is sent to
                        // the grid's thread and binding happens in the else branch on that second
                        // pass.
                        if (dgvAlarm.InvokeRequired)
                        {
                            dgvDelegate d = new dgvDelegate(SetDgvDataSource);
                            dgvAlarm.Invoke(d, new object[] { listConfig, groupName });
                        }
                        else
                        {
                            // Turned off so only the three designer columns appear, each filled
                            // through its DataPropertyName.
                            dgvAlarm.AutoGenerateColumns = false;
                            dgvAlarm.DataSource = listConfig.ToArray();
                        }
                        break;
                    default: break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Ignores ItemValues and their results. It rebuilds listIOConfig from OpcGroup.Items, then
        /// reads again so the grid shows the server's state after the write.
        /// </summary>
        private void OpcGroup_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                listIOConfig.Clear();
                foreach (var item in OpcGroup.Items)
                {
                    Item config = new Item();
                    config.Path = item.Path;
                    config.NodeId = item.NodeId;
                    config.LanguageCode = item.LanguageCode;
                    config.Name = item.Name;
                    config.SamplingInterval = item.SamplingInterval;
                    config.ServerHandle = item.ServerHandle;
                    config.Type = item.Type;
                    config.Byte = item.Byte;
                    config.ClientHandle = item.ClientHandle;
                    config.DecimalDigit = item.DecimalDigit;
                    config.Description = LanguageTips(item.LanguageCode, item.Description);
                    // item.Value as string is null for any value that is not a string, so such
                    // values map to false here. The AsyncRead below then replaces them through
                    // OpcGroup_AsyncReadComplete.
                    switch (item.Value as string)
                    {
                        case "1":
                            config.Value = true;
                            break;
                        default:
                            config.Value = false;
                            break;
                    }
                    listIOConfig.Add(config);
                }
                List<Item> Items = OpcGroup.Items;
                OpcGroup.AsyncRead(Items.ToArray(), 0);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits any pending edit in the focused control before the grid is
                // read.
                this.Validate();
                SaveSystemParameter();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Copies each row's checkbox into every group item with the same ClientHandle, then writes
        /// the whole group, changed or not. A ClientHandle cell that is null or not an int, or a
        /// checkbox cell that is null, throws. The exception is logged and no write is sent.
        /// </summary>
        private void SaveSystemParameter()
        {
            try
            {
                // Commits a checkbox that is still in edit mode, so its new state is in the cell
                // value.
                dgvAlarm.EndEdit();
                List<Item> itemConfig = OpcGroup.Items;
                foreach (DataGridViewRow dr in dgvAlarm.Rows)
                {
                    foreach (var item in itemConfig)
                    {
                        if (item.ClientHandle == (int)dr.Cells["ClientHandle"].Value)
                        {
                            // The cell holds a bool, so ToString gives "True" or "False", which
                            // bool.Parse accepts.
                            item.Value = bool.Parse(dr.Cells["Value6"].Value.ToString());
                        }
                    }
                }
                // With zero items no write is sent, so write completion never fires.
                if (itemConfig.Count > 0)
                {
                    OpcGroup.AsyncWrite(itemConfig.ToArray(), 0);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <param name="wordcode">代码</param>
        /// <param name="text">原始文字</param>
        public string LanguageTips(string wordcode, string text)
        {
            // Uses the translation only when a code is given and the lookup returns non-null.
            // GetWordByCode falls back to text itself, so the result is either the translation or
            // the original. Example: code "A1" with no table entry returns text.
            string messgae = text;
            if (!string.IsNullOrEmpty(wordcode) && GetWordByCode(wordcode, text) != null)
            {
                messgae = GetWordByCode(wordcode, text);
            }
            return messgae;
        }

        /// <summary>
        /// 通过代码获取当前多语言文字方法
        /// </summary>
        public string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // A missing "Language" entry gives an empty language, and msg is returned
                // unchanged.
                string language = (_systemConfig != null && _systemConfig.ContainsKey("Language")) ? _systemConfig["Language"] : string.Empty;
                if (!string.IsNullOrEmpty(language) && _languageDic != null && _languageDic.Count > 0)
                {
                    if (_languageDic.ContainsKey(language))
                    {
                        Hashtable hTable = _languageDic[language];
                        if (hTable != null && hTable.Count > 0)
                        {
                            // A word code that is missing, or mapped to null, returns msg.
                            return hTable.ContainsKey(wordCode) && hTable[wordCode] != null ? hTable[wordCode].ToString() : msg;
                        }
                    }
                }
                return msg;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
                return msg;
            }
        }

        /// <summary>
        /// Handling DataError stops the grid from raising its own error dialog; only the exception
        /// message is shown.
        /// </summary>
        private void dgvParameter_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// Tints the editor and attaches the numeric key filter. If the editing control is not a
        /// TextBox, the cast throws and is logged, so only text editors get the filter.
        /// </summary>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = System.Drawing.Color.Aquamarine;
                TextBox tb = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                tb.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Checks the whole editor text, not the caret position or selection. Control characters
        /// (code 31 or lower, such as backspace) always pass. Non-digit printable keys are blocked,
        /// except a first '.'.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar > 31)
                {
                    if (e.KeyChar == '.')
                    {
                        // Allows one decimal point. For example, typing '.' into "1.2" is blocked,
                        // while typing it into "12" is allowed.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                            e.Handled = true;
                        return;
                    }
                    e.Handled = true;
                    return;
                }
                if (e.KeyChar > 31)
                {
                    e.Handled = false;
                    if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        // Blocks a digit once four digits already follow the point. For example,
                        // "1.2345" rejects another digit, while "1.234" accepts one.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            e.Handled = true;
                    }
                    return;
                }
                else
                    e.Handled = false;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        #region 内容多语言设置

        /// <summary>
        /// 切换界面语言
        /// </summary>
        /// <param name="control">改变字符的界面</param>
        /// <param name="language">语言类型</param>
        /// <param name="listWordLangMapping">文字对照表</param>
        /// <param name="multilingual">语言内含</param>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                // FrmControl is stored before any check, so ChgLang2 and later lookups use this
                // control even when translation is skipped. Translation runs only when the
                // language has a non-empty table and the mapping list is non-empty.
                FrmControl = control;
                if (multilingual != null && multilingual.Count > 0)
                {
                    if (multilingual.ContainsKey(language))
                    {
                        Hashtable hTable = multilingual[language];
                        if (hTable != null && hTable.Count > 0)
                        {
                            if (listWordLangMapping != null && listWordLangMapping.Count > 0)
                            {
                                SetLanguage(control, language, listWordLangMapping, hTable);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 修改控件的语言
        /// </summary>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // ChgLang walks the Controls tree. ChgLang2 then handles context menus and status
                // strips, whose items are not in that tree.
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                // An exception in ChgLang stops ChgLang2 from running, so menu texts stay
                // untranslated.
                global::Common.Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 遍历设置界面内控件语言
        /// </summary>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Recursive. It sets ctl.Text itself, keeping the old text when no translation exists,
            // then handles each child. Children are matched by exact type, so a class derived from
            // Label or Button is not given text here but is still recursed into. Literal "\r\n"
            // sequences in the stored text become real line breaks for labels, buttons, checkboxes
            // and column headers.
            string controlName = string.Empty;
            string wordTxt = string.Empty;
            string formName = string.Empty;

            formName = FrmControl.Name;
            controlName = ctl.Name;
            wordTxt = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
            // The root and any other recursed control get no "\r\n" replacement here.
            ctl.Text = string.IsNullOrEmpty(wordTxt) ? ctl.Text : wordTxt;
            foreach (Control ConLable in ctl.Controls)
            {
                if (ConLable.GetType() == typeof(Label))
                {
                    controlName = ((Label)ConLable).Name;
                    wordTxt = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordTxt)) { wordTxt = wordTxt.Replace("\\r\\n", "\r\n"); ((Label)ConLable).Text = wordTxt; };
                }
                else if (ConLable.GetType() == typeof(Button))
                {
                    controlName = ((Button)ConLable).Name;
                    wordTxt = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordTxt)) { wordTxt = wordTxt.Replace("\\r\\n", "\r\n"); ((Button)ConLable).Text = wordTxt; };
                }
                else if (ConLable.GetType() == typeof(DataGridView))
                {
                    // Columns are looked up by column Name, so the mapping list must use
                    // "TankName", "Value6" and so on.
                    foreach (DataGridViewColumn item in ((DataGridView)ConLable).Columns)
                    {
                        controlName = item.Name;
                        wordTxt = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(wordTxt)) { wordTxt = wordTxt.Replace("\\r\\n", "\r\n"); item.HeaderText = wordTxt; };
                    }
                }
                else if (ConLable.GetType() == typeof(System.Windows.Forms.CheckBox))
                {
                    controlName = ((System.Windows.Forms.CheckBox)ConLable).Name;
                    wordTxt = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordTxt)) { wordTxt = wordTxt.Replace("\\r\\n", "\r\n"); ((System.Windows.Forms.CheckBox)ConLable).Text = wordTxt; };
                }
                // Every child is visited, so texts of controls at any depth are found. A label can
                // be set twice: once by its parent's branch and once here as ctl.
                ChgLang(ConLable, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// 遍历设置界面内控菜单栏语言
        /// </summary>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string wordTxt = string.Empty;

            // Returns the non-public instance fields of the control's runtime type, which here
            // include Defaults. A null field value, or a context-menu item that is not a
            // ToolStripMenuItem, throws, and the remaining fields are skipped.
            System.Reflection.FieldInfo[] fi = FrmControl.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            for (int i = 0; i < fi.Length; i++)
            {
                switch (fi[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        var cms = (ContextMenuStrip)(fi[i].GetValue(FrmControl));
                        // Items are matched by their own Name, such as "tsmiSave", not by the
                        // strip's name "cms1".
                        foreach (ToolStripMenuItem tls_currit in cms.Items)
                        {
                            wordTxt = GetWordTextByFormControlName(FrmControl.Name, tls_currit.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(wordTxt))
                            {
                                tls_currit.Text = wordTxt.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        var statRip = (StatusStrip)(fi[i].GetValue(FrmControl));
                        foreach (var itemTspl in statRip.Items)
                        {
                            if (itemTspl.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel toolStrip = (ToolStripStatusLabel)itemTspl;
                                wordTxt = GetWordTextByFormControlName(FrmControl.Name, toolStrip.Name, language, listWordLangMapping, hTable);
                                // Status labels get no "\r\n" replacement.
                                toolStrip.Text = string.IsNullOrEmpty(wordTxt) ? toolStrip.Text : wordTxt;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 指定的控件，获取缓存的文字语言
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // Uses the first mapping whose form name and control name both match, and looks
                // its word code up in hTable. An empty string means no mapping or entry, and
                // callers then keep the current text.
                if (listWordLangMapping != null)
                {
                    WordLangMappingModel wordLangMappingModelTemp = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                    if (wordLangMappingModelTemp != null)
                    {
                        return hTable.ContainsKey(wordLangMappingModelTemp.WordCode) && hTable[wordLangMappingModelTemp.WordCode] != null ? hTable[wordLangMappingModelTemp.WordCode].ToString() : string.Empty;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex);
                return string.Empty;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components holds Defaults, which was created with that container, so the context
            // menu is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// Designer-generated layout. Column Names are read by string in SaveSystemParameter and by
        /// the language mapping, and DataPropertyName values must match Item properties, so keep
        /// both when editing columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.dgvAlarm = new DataGridView();
            this.Defaults = new ContextMenuStrip(this.components);
            this.tsmiSave = new ToolStripMenuItem();
            this.TankName = new DataGridViewTextBoxColumn();
            this.Value6 = new DataGridViewCheckBoxColumn();
            this.ClientHandle = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarm)).BeginInit();
            this.Defaults.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvAlarm
            // 
            this.dgvAlarm.AllowUserToAddRows = false;
            this.dgvAlarm.AllowUserToDeleteRows = false;
            this.dgvAlarm.AllowUserToResizeRows = false;
            this.dgvAlarm.BackgroundColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgvAlarm.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvAlarm.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAlarm.Columns.AddRange(new DataGridViewColumn[] {
            this.TankName,
            this.Value6,
            this.ClientHandle});
            this.dgvAlarm.ContextMenuStrip = this.Defaults;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            this.dgvAlarm.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvAlarm.Dock = DockStyle.Fill;
            this.dgvAlarm.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgvAlarm.Location = new System.Drawing.Point(0, 0);
            this.dgvAlarm.Name = "dgvAlarm";
            this.dgvAlarm.RowTemplate.Height = 23;
            this.dgvAlarm.Size = new System.Drawing.Size(600, 674);
            this.dgvAlarm.TabIndex = 5;
            this.dgvAlarm.DataError += new DataGridViewDataErrorEventHandler(this.dgvParameter_DataError);
            this.dgvAlarm.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // Defaults
            // 
            this.Defaults.Items.AddRange(new ToolStripItem[] {
            this.tsmiSave});
            this.Defaults.Name = "cms1";
            this.Defaults.Size = new System.Drawing.Size(116, 26);
            // 
            // tsmiSave
            // 
            this.tsmiSave.Name = "tsmiSave";
            this.tsmiSave.Size = new System.Drawing.Size(115, 22);
            this.tsmiSave.Text = "存档(&S)";
            this.tsmiSave.Click += new EventHandler(this.tsmiSave_Click);
            // 
            // TankName
            // 
            this.TankName.DataPropertyName = "Description";
            this.TankName.Frozen = true;
            this.TankName.HeaderText = "桶号";
            this.TankName.MinimumWidth = 80;
            this.TankName.Name = "TankName";
            this.TankName.ReadOnly = true;
            this.TankName.Width = 300;
            // 
            // Value6
            // 
            this.Value6.DataPropertyName = "Value";
            this.Value6.Frozen = true;
            this.Value6.HeaderText = "启用料位报警";
            this.Value6.Name = "Value6";
            this.Value6.Width = 300;
            // 
            // ClientHandle
            // 
            this.ClientHandle.DataPropertyName = "ClientHandle";
            this.ClientHandle.Frozen = true;
            this.ClientHandle.HeaderText = "ClientHandle";
            this.ClientHandle.Name = "ClientHandle";
            this.ClientHandle.Visible = false;
            // 
            // UCBucketAlarm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dgvAlarm);
            this.Name = "UCBucketAlarm";
            this.Size = new System.Drawing.Size(600, 674);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlarm)).EndInit();
            this.Defaults.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
