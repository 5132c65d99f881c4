/*
 * Shows and saves one on/off feeding setting held on an OPC UA server, through a user control with
 * a single check box and a save menu item. Construction localizes the captions, looks up the
 * server group named FeedingParameter, opens it on the session and starts an asynchronous read;
 * the Load event reads again once the window handle exists. Read results come back through
 * OpcGroup_AsyncReadComplete, which sets the check box on the UI thread. Saving writes the check
 * box state to the item with client handle 1, and a fully successful write triggers a fresh read
 * so the box reflects the server. Two language sources are used: control captions come from
 * Common.Mtd, while GetWordByCode uses the dictionaries passed to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Event;

namespace Controller.Forms
{
    public partial class UCFeedingCheckBox : UserControl
    {
        /// <summary>
        /// Session used to open OpcGroup; it is set only by the parameterised constructor.
        /// </summary>
        private IOpcuaSession OpcuaSession;
        /// <summary>
        /// Server description whose Groups list is searched by name in InitOpcGroup.
        /// </summary>
        protected Server OpcServer { get; set; }
        /// <summary>
        /// Stays null when the server or the FeedingParameter group is missing, which turns reads
        /// and saves into no-ops.
        /// </summary>
        protected IOpcuaGroup OpcGroup { get; set; }
        /// <summary>
        /// Root control whose Name is the form name in every mapping lookup; SetFormLanguage sets
        /// it before any of its guards, so ChgLang and ChgLang2 can rely on it.
        /// </summary>
        private Control FrmControl;

        /// <summary>
        /// Language code to word-code table, read by GetWordByCode together with the Language key
        /// of _systemConfig.
        /// </summary>
        public Dictionary<string, Hashtable> _languageDic = new Dictionary<string, Hashtable>();
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        /// <summary>
        /// Snapshot of the group items with values turned into booleans, rebuilt each time LoadData
        /// runs for Parameter.
        /// </summary>
        private List<Item> listIOConfig = new List<Item>();
        /// <summary>
        /// Leaves the control without a session or group and registers no Load read, so every OPC
        /// method returns early.
        /// </summary>
        public UCFeedingCheckBox()
        {
            InitializeComponent();
        }
        public UCFeedingCheckBox(IOpcuaSession OpcuaSession, Server OpcServer, Dictionary<string, Hashtable> languages, Dictionary<string, string> _systemConfig)
        {
            InitializeComponent();
            this.OpcuaSession = OpcuaSession;
            this.OpcServer = OpcServer;
            _languageDic = languages;
            this._systemConfig = _systemConfig;
            // Must run after the fields above are stored: InitOpcGroup needs OpcServer and
            // OpcuaSession, and LoadData needs the language dictionaries for item descriptions.
            InitOpcGroup();
            this.Load += (s, e) => GetDeviceFeeding();   //控件建好后再读一次: 建好前读完的值显示不了
        }
        #region 加载方法
        /// <summary>
        /// 初始化OPC通信组
        /// </summary>
        private void InitOpcGroup()
        {
            // Localizes captions before any OPC work, using the global language settings rather
            // than the constructor arguments.
            SetFormLanguage(this, Common.Mtd.Language, Common.Mtd.listWordLangMapping, Common.Mtd.languageDic);
            if (OpcServer != null)
            {
                // Only the first group named FeedingParameter is used; other groups on the server
                // are ignored.
                var g = OpcServer.Groups.Where(n => n.Name == "FeedingParameter").FirstOrDefault();
                if (g != null && g.Items != null)
                {
                    OpcGroup = OpcuaSession.CreateGroup(g);
                    // Handlers are attached right after the group is created and before LoadData
                    // issues its first read, so that read's completion is not missed.
                    OpcGroup.AsyncReadComplete += OpcGroup_AsyncReadComplete;
                    OpcGroup.AsyncWriteComplete += OpcGroup_AsyncWriteComplete;
                    LoadData("Parameter");
                }
            }
        }
        private void LoadData(string GroupName)
        {
            try
            {
                if (OpcGroup == null)
                {
                    return;
                }
                if (OpcGroup.Items == null)
                {
                    return;
                }
                // Only Parameter is handled; any other name does nothing.
                switch (GroupName)
                {
                    case "Parameter":
                        listIOConfig.Clear();
                        foreach (var r in OpcGroup.Items)
                        {
                            var model = new Item();
                            model.Path = r.Path;
                            model.NodeId = r.NodeId;
                            model.LanguageCode = r.LanguageCode;
                            model.Name = r.Name;
                            model.SamplingInterval = r.SamplingInterval;
                            model.ServerHandle = r.ServerHandle;
                            model.Type = r.Type;
                            model.Byte = r.Byte;
                            model.ClientHandle = r.ClientHandle;
                            model.DecimalDigit = r.DecimalDigit;
                            model.Description = LanguageTips(r.LanguageCode, r.Description);
                            // Only a raw value whose text is exactly 1 counts as true; for example
                            // 1 gives true, while 0, a boxed bool True or null give false.
                            if (r.Value != null && r.Value.ToString() == "1")
                            {
                                model.Value = true;
                            }
                            else
                            {
                                model.Value = false;
                            }
                            listIOConfig.Add(model);
                        }
                        var Items = OpcGroup.Items;
                        // Request handle 0 is passed; the completion handlers do not look at it.
                        OpcGroup.AsyncRead(Items.ToArray(), 0);
                        break;

                }

            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }
        /// <summary>
        /// OPC端写完之后
        /// </summary>
        private void OpcGroup_AsyncWriteComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // The first item whose ResultID is false stops the loop: its path is logged, the
                // error message is shown and no re-read is done, so the check box keeps the user's
                // unsaved state.
                foreach (var param in ItemValues)
                {
                    if (!param.ResultID)
                    {
                        string content = Common.Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        global::Common.Log.GetIns().WriteReadmeLog(new ArrayList() { "系统参数设置错误:" + param.Path }, global::Common.Log.LogType.DataChange);
                        MessageBox.Show(content);
                        return;
                    }
                }
                // Reading back after a good write makes the check box show what the server now
                // holds.
                GetDeviceFeeding();
                MessageBox.Show(Common.Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }

        /// <summary>
        /// OPC端读完之后
        /// </summary>
        private void OpcGroup_AsyncReadComplete(Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Completion may arrive off the UI thread, so the box is updated through Invoke;
                // Invoke throws while the handle does not yet exist, which is why the Load event
                // reads again.
                this.Invoke(new Action(() =>
                {
                    // Each item overwrites the box, so the last item decides; for example values
                    // true then false leave it unchecked.
                    foreach (var param in ItemValues)
                    {
                        // A failed read or null value shows unchecked rather than keeping the old
                        // state.
                        if (param.ResultID && param.Value != null)
                        {
                            // The value must already be a boxed bool; any other type throws, and
                            // the exception leaves Invoke and is logged below.
                            FeedingcheckBox.Checked = (bool)param.Value;
                        }
                        else
                        {
                            FeedingcheckBox.Checked = false;
                        }
                    }
                }));

            }
            catch (Exception ex)
            {
                // This handler logs through FilesOperation.Log, unlike the others, which use
                // Common.Log.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.DataChange);
            }
        }

        #endregion

        /// <summary>
        /// 从OPC端获取数据
        /// </summary>
        private void GetDeviceFeeding()
        {
            try
            {
                // No-op when the group was never created.
                if (OpcGroup != null)
                {
                    var Items = OpcGroup.Items;
                    OpcGroup.AsyncRead(Items.ToArray(), 0);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validate commits the focused control's pending input before the check box state
                // is read.
                Validate();
                SaveSystemParameter();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }

        private void SaveSystemParameter()
        {
            try
            {
                List<Item> Items = new List<Item>();
                if (OpcGroup != null && OpcGroup.Items != null)
                {
                    // The feeding switch is the item with client handle 1; if no item has it, item
                    // is null, the next line throws and the exception is only logged, so nothing
                    // is written.
                    var item = OpcGroup.Items.Where(w => w.ClientHandle == 1).FirstOrDefault();
                    item.Value = FeedingcheckBox.Checked;
                    Items.Add(item);
                }
                // When the group exists but has no items, an empty array is still written.
                if (OpcGroup != null)
                {
                    OpcGroup.AsyncWrite(Items.ToArray(), 0);
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }
        /// <summary>
        /// 提示信息用
        /// </summary>
        public string LanguageTips(string wordcode, string text)
        {
            // Starts with the fallback so a null or empty word code returns text unchanged.
            string val = text;
            // GetWordByCode returns the fallback when no translation exists, so the null check
            // only matters when text itself is null.
            if (wordcode != null && wordcode != "" && GetWordByCode(wordcode, text) != null)
            {
                val = GetWordByCode(wordcode, text);
            }
            return val;
        }
        /// <summary>
        /// 根据名字获取文字
        /// </summary>
        /// <param name="wordCode">文字名字</param>
        /// <param name="msg">默认文字</param>
        public string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // The language comes from the system config given to the constructor; a missing
                // config or key yields an empty language and so the fallback.
                string language = (_systemConfig != null && _systemConfig.ContainsKey("Language")) ? _systemConfig["Language"] : string.Empty;
                if (!string.IsNullOrEmpty(language) && _languageDic != null && _languageDic.Count > 0 && _languageDic.ContainsKey(language))
                {
                    Hashtable hTable = _languageDic[language];
                    if (hTable != null && hTable.Count > 0)
                    {
                        // Example: Language en with an en table mapping a code to Save returns
                        // Save; a missing code or null entry returns msg.
                        return hTable.ContainsKey(wordCode) && hTable[wordCode] != null ? hTable[wordCode].ToString() : msg;
                    }
                }
                return msg;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
                return msg;
            }
        }

        #region 多语言替换代码
        /// <summary>
        /// 根据语言配置替换当前语言文字
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                // Stored before the guards so that FrmControl is set even when no translation
                // happens.
                FrmControl = control;
                // Any missing table or mapping list returns quietly, leaving the designer captions
                // in place.
                if (multilingual == null || multilingual.Count <= 0) return;
                if (!multilingual.ContainsKey(language)) return;
                Hashtable hTable = multilingual[language];
                if (hTable == null || hTable.Count <= 0) return;
                if (listWordLangMapping == null || listWordLangMapping.Count <= 0) return;
                SetLanguage(control, language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }
        /// <summary>
        /// 更新语言
        /// </summary>
        private void SetLanguage(Control ctrl, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // The control tree is done first, then the reflected menu and status strips; an
                // exception in either is logged and skips the rest.
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
            }
        }
        /// <summary>
        /// 递归
        /// </summary>
        private void ChgLang(Control ctl, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string _funControlName = string.Empty;
            string _wordName = string.Empty;
            string _funName = string.Empty;
            // Every lookup uses the root control's name as form name, however deep the recursion
            // goes.
            _funName = FrmControl.Name;
            _funControlName = ctl.Name;
            _wordName = GetWordTextByFormControlName(_funName, _funControlName, language, listWordLangMapping, hTable);
            // An empty lookup result keeps the current text.
            ctl.Text = string.IsNullOrEmpty(_wordName) ? ctl.Text : _wordName;
            foreach (var item in ctl.Controls)
            {
                // Exact type checks are used, so subclasses of Label, Button, DataGridView or
                // CheckBox are not matched here.
                if (item.GetType() == typeof(Label))
                {
                    _funControlName = ((Label)item).Name;
                    _wordName = GetWordTextByFormControlName(_funName, _funControlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(_wordName))
                    {
                        // Mapping text stores line breaks as the literal characters backslash r
                        // backslash n; they become real line breaks.
                        _wordName = _wordName.Replace("\\r\\n", "\r\n");
                        ((Label)item).Text = _wordName;
                    }
                }
                else if (item.GetType() == typeof(Button))
                {
                    _funControlName = ((Button)item).Name;
                    _wordName = GetWordTextByFormControlName(_funName, _funControlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(_wordName))
                    {
                        _wordName = _wordName.Replace("\\r\\n", "\r\n");
                        ((Button)item).Text = _wordName;
                    }
                }
                else if (item.GetType() == typeof(DataGridView))
                {
                    DataGridView dataGrid = item as DataGridView;
                    // Grid columns are matched by column Name and only their header text changes.
                    foreach (DataGridViewColumn dataGridTitle in dataGrid.Columns)
                    {
                        _funControlName = dataGridTitle.Name;
                        _wordName = GetWordTextByFormControlName(_funName, _funControlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(_wordName))
                        {
                            _wordName = _wordName.Replace("\\r\\n", "\r\n");
                            dataGridTitle.HeaderText = _wordName;
                        }
                    }
                }
                else if (item.GetType() == typeof(CheckBox))
                {
                    _funControlName = ((CheckBox)item).Name;
                    _wordName = GetWordTextByFormControlName(_funName, _funControlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(_wordName))
                    {
                        _wordName = _wordName.Replace("\\r\\n", "\r\n");
                        ((CheckBox)item).Text = _wordName;
                    }
                }
                // Every child is recursed into, whatever its type, so nested containers are
                // reached and each child's own Text is also looked up as the root of that call.
                ChgLang((Control)item, language, listWordLangMapping, hTable);
            }
        }
        /// <summary>
        /// 改变窗体内下拉列表语言
        /// </summary>
        private void ChgLang2(string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Reflection reads the non-public instance fields of the root's runtime type, which
            // finds strips such as the protected Defaults menu that are not in Controls.
            var fields = FrmControl.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            string _wordName;
            for (int i = 0; i < fields.Length; i++)
            {
                // Fields are matched on the exact type name, so only ContextMenuStrip and
                // StatusStrip fields are handled.
                switch (fields[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        var contextStrip = (ContextMenuStrip)fields[i].GetValue(FrmControl);
                        // Each menu entry is translated by its own Name, such as tsmiSave.
                        foreach (ToolStripMenuItem item in contextStrip.Items)
                        {
                            _wordName = GetWordTextByFormControlName(FrmControl.Name, item.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(_wordName))
                            {
                                item.Text = _wordName.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        var statusStrip = (StatusStrip)fields[i].GetValue(FrmControl);
                        foreach (var item in statusStrip.Items)
                        {
                            // Only ToolStripStatusLabel entries are translated; other status items
                            // are left as they are.
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel tsb = (ToolStripStatusLabel)item;
                                _wordName = GetWordTextByFormControlName(FrmControl.Name, tsb.Name, language, listWordLangMapping, hTable);
                                tsb.Text = string.IsNullOrEmpty(_wordName) ? tsb.Text : _wordName;
                            }
                        }
                        break;
                    default:
                        break;
                }

            }
        }
        /// <summary>
        /// 根据配置文件取文字
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            global::FrmTemp.WordLangMappingModel _wordModel;
            try
            {
                if (listWordLangMapping == null)
                {
                    return string.Empty;
                }
                // The first mapping whose form name and control name both match wins; later
                // duplicates are ignored.
                _wordModel = listWordLangMapping.Find(o => (o.FormName == formName && o.ControlName == ControlName));
                if (_wordModel != null)
                {
                    // An empty string signals no translation, and every caller then keeps the
                    // existing text.
                    return hTable.ContainsKey(_wordModel.WordCode) && hTable[_wordModel.WordCode] != null ? hTable[_wordModel.WordCode].ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.DataChange);
                return string.Empty;
            }
        }
        #endregion
    }
}
