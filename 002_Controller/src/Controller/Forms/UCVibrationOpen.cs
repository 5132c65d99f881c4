/*
 * Shows one checkbox row per tank enable switch and keeps it in step with Redis through a device
 * group. The constructor with services builds the rows from the first service's "SetBucket" group,
 * filtered by machine count, and starts an asynchronous read; the read callback copies the bound
 * list, fills in the values and rebinds it on the UI thread. Saving, through either menu item,
 * turns the checkbox strings into "1"/"0" and writes them asynchronously; the write callback
 * checks each result and reads again on success. Menu, column and control texts are localised by
 * walking the control tree and the control's own fields.
 */
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Controller.Forms
{
    // UI常态下开启设备
    public partial class UCVibrationOpen : UserControl
    {
        public RedisDatabaseEx redisDbEx;

        private RedisGroup redisGroup;

        private Control FrmControl;

        public List<DeviceService> deviceServices = new List<DeviceService>();

        /// <summary>
        /// Parameterless form for the designer: no group is created and nothing is bound, so VOpen
        /// returns at once and a save only logs an exception.
        /// </summary>
        public UCVibrationOpen()
        {
            InitializeComponent();
        }

        public UCVibrationOpen(List<DeviceService> deviceServices, RedisDatabaseEx redisDbEx)
        {
            InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            Binding();
            this.Load += (s, e) => VOpen();   //控件建好后再读一次: 建好前读完的值显示不了
        }

        /// <summary>
        /// Must run before any read or save, because it creates redisGroup and sets the grid's
        /// DataSource, and VOpen and SetParameter use both. Any failure is logged and leaves the
        /// grid unbound.
        /// </summary>
        private void Binding()
        {
            try
            {
                SetFormLanguage(this, Common.Mtd.Language, Common.Mtd.listWordLangMapping, Common.Mtd.languageDic);

                // Only the first service's groups are used; with no services FirstOrDefault gives
                // null and binding stops here.
                List<Group> group = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (group == null || !(group.Count > 0)) return;

                int tankNum = Common.Mtd.MachineNum();

                // If no group has Name "SetBucket" and Num 2, devices is null, the next line
                // throws, and the catch below logs it.
                List<Device> devices = group.Where(w => w.Name == "SetBucket" && w.Num == 2).Select(s => s.Devices).FirstOrDefault(); //各槽设备启用开关
                // Keeps devices whose ClientHandle is at most the machine count: with 3 machines,
                // handles 1, 2 and 3 stay and 4 is dropped.
                List<Device> tmpList = devices.Where(w => w.ClientHandle <= tankNum).ToList();
                foreach (Device device in tmpList)
                {
                    // The Value column uses a StringCheckBoxCell whose ValueType is string, so the
                    // stored "1" becomes "true" and any other value becomes "false". These Device
                    // objects are the ones given to the group and bound to the grid.
                    device.Value = device.Value == "1" ? "true" : "false";
                }

                redisGroup = redisDbEx.CreateGroup(tmpList, null);
                redisGroup.AsyncReadComplete += RedisGroup_AsyncReadComplete;
                redisGroup.AsyncWriteComplete += RedisGroup_AsyncWriteComplete;

                SetLanguage(tmpList);
                // Rows map only to the designer columns, through their DataPropertyName: the
                // hidden ClientHandle column, Description and Value.
                dgvVibrationOpen.AutoGenerateColumns = false;
                dgvVibrationOpen.DataSource = tmpList;

                VOpen();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Normal);
            }
        }

        /// <summary>
        /// 异步写完成
        /// </summary>
        private void RedisGroup_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Stops at the first device whose ResultID is not STATUS_GOOD: its address is
                // logged, an error box is shown and no re-read is made. A success message and a
                // fresh read follow only when every item is good.
                foreach (Device device in ItemValues)
                {
                    if (device.ResultID != OperationEnum.STATUS_GOOD)
                    {
                        string msg = Common.Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        FilesOperation.Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList { $"系统参数设置错误:{device.Address}" }, FilesOperation.Log.LogType.Normal);
                        MessageBox.Show(msg);
                        return;
                    }
                }
                VOpen();
                MessageBox.Show(Common.Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Normal);
            }
        }

        /// <summary>
        /// 异步读完成
        /// </summary>
        private void RedisGroup_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Results that arrive before the grid has a window handle are dropped, which is
                // why the Load handler reads again.
                if (this.dgvVibrationOpen.IsHandleCreated)
                {
                    this.Invoke(new Action(() =>
                    {
                        // Updates a copy and then assigns it as the new DataSource, so the grid
                        // rebinds to a new list and redraws every row.
                        var result = ListDeepCopy(dgvVibrationOpen.DataSource as List<Device>);
                        foreach (Device device in ItemValues)
                        {
                            // Rows are matched on Address. An address not in the list leaves t
                            // null, and the exception passes back through Invoke to the catch
                            // below.
                            var t = result.Where(w => w.Address == device.Address).FirstOrDefault();
                            if (device.ResultID == OperationEnum.STATUS_GOOD)
                            {
                                t.Value = device.Value == "1" ? "true" : "false";
                            }
                            else
                            {
                                // A failed read shows the switch as unchecked rather than keeping
                                // the old value.
                                t.Value = "false";
                            }
                        }
                        dgvVibrationOpen.DataSource = result;
                    }));
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Normal);
            }
        }

        /// <summary>
        /// 存档
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            SetParameter();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        private void SetParameter()
        {
            try
            {
                // Commits a pending checkbox edit into the bound Device before the list is copied,
                // so the last click is included.
                dgvVibrationOpen.EndEdit();
                // The "1"/"0" conversion is done on a copy, so the bound rows keep the
                // "true"/"false" strings that the cells need.
                var datasouce = ListDeepCopy(dgvVibrationOpen.DataSource as List<Device>);
                if (datasouce == null) { return; }
                foreach (var data in datasouce)
                {

                    if (data == null || string.IsNullOrEmpty(data.Value)) { continue; }
                    // Convert.ToBoolean accepts only "true" or "false" in any case. Any other
                    // string throws, the catch logs it and nothing is written.
                    data.Value = (Convert.ToBoolean(data.Value) ? "1" : "0");
                }

                // Sends the whole list; success or failure is reported in
                // RedisGroup_AsyncWriteComplete.
                redisGroup.AsyncWrite(datasouce);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Normal);
            }
        }

        /// <summary>
        /// 显示各机组状态
        /// </summary>
        private void VOpen()
        {
            // Returns until Binding has set the grid's DataSource.
            if (dgvVibrationOpen.DataSource == null) return;
            // The read request gets a copy, so the list bound to the grid is not handed to the
            // group; the values come back through RedisGroup_AsyncReadComplete.
            var datasouce = ListDeepCopy(dgvVibrationOpen.DataSource as List<Device>);
            redisGroup.AsynRead(datasouce);
        }

        #region 语言切换

        /// <summary>
        /// 设置终端语言
        /// </summary>
        public void SetLanguage(List<Device> devices)
        {
            // Changes Description in place, and only when the device has a LanguageCode and the
            // lookup returns a non-empty word; otherwise the text is kept.
            if (devices == null || !(devices.Count > 0)) return;

            foreach (var device in devices)
            {
                if (device == null) continue;
                if (!string.IsNullOrEmpty(device.LanguageCode))
                {
                    string word = Common.Mtd.GetWordByCode(device.LanguageCode, "");
                    if (!string.IsNullOrEmpty(word))
                        device.Description = word;
                }
            }
        }

        /// <summary>
        /// 实现List 的深拷贝
        /// </summary>
        public static T ListDeepCopy<T>(T obj)
        {
            // Copies by XML round trip, so only what XmlSerializer handles is copied: public
            // read/write members of a type with a public parameterless constructor.
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                object copyResult = serializer.Deserialize(ms);
                ms.Close();
                return (T)copyResult;
            }
        }

        #endregion 语言切换

        /// <summary>
        /// 参数设置状态
        /// </summary>
        private void dgvVibrationOpen_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Shows the grid's conversion or validation error as a message box instead of the grid's
        /// default error dialog.
        /// </summary>
        private void dgvVibrationOpen_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// 事件
        /// </summary>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // Changes the back colour only while the cell is being edited.
                e.CellStyle.BackColor = System.Drawing.Color.Aquamarine;

                // The cast assumes a TextBox editor. Any other editor, such as a checkbox cell's,
                // makes it throw, and the catch only logs this.
                TextBox editText = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                // Removing the handler before adding it keeps repeated edits from attaching it
                // more than once.
                editText.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                editText.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Normal);
            }
        }
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Control characters (code 31 or below) and digits 0 to 9 go this way. Other
                // characters are blocked, except a first '.'.
                if ((e.KeyChar > 47 && e.KeyChar < 58) || e.KeyChar <= 31)
                {
                    // Once the text has a '.', a digit is blocked if four places already follow
                    // it: "1.2345" plus '6' gives Substring "2345" of length 4, so the key is
                    // handled.
                    if (e.KeyChar > 31 && (((System.Windows.Forms.DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1))
                    {
                        if (((System.Windows.Forms.DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((System.Windows.Forms.DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            e.Handled = true;
                    }
                    else
                        e.Handled = false;
                }
                else
                {
                    // A '.' is blocked only when the text already has one. Otherwise Handled keeps
                    // its default false and the dot is typed.
                    if (e.KeyChar == '.')
                    {
                        if (((System.Windows.Forms.DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                            e.Handled = true;
                    }
                    else
                        e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Normal);
            }
        }

        #region 右键菜单

        /// <summary>
        /// 复归设定值
        /// </summary>
        private void tsmiReset_Click(object sender, EventArgs e)
        {
            // Runs the same SetParameter as Save, writing the values now in the grid.
            SetParameter();
        }

        #endregion 右键菜单

        #region Form调用公共语言处理

        /// <summary>
        /// 根据不同语言显示不同文字
        /// </summary>
        /// <param name="language"></param>
        public virtual void SetFormLanguage(Control control, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                // FrmControl is set before the checks, because ChgLang and ChgLang2 take the form
                // name and the reflected fields from it. The method returns quietly when the
                // language table or the mapping list is missing or empty.
                FrmControl = control;
                if (multilingual == null || !(multilingual.Count > 0)) return;
                if (!multilingual.ContainsKey(language)) return;
                Hashtable hashtable = multilingual[language];
                if (hashtable == null || !(hashtable.Count > 0)) return;
                if (listWordLangMapping == null || !(listWordLangMapping.Count > 0)) return;
                SetLanguage(control, language, listWordLangMapping, hashtable);//递归遍历窗口上的控件
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Normal);
            }
        }

        private void SetLanguage(Control ctrl, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // Controls in the tree are handled first, then components held only in fields,
                // such as the context menu, which are not in Controls.
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Normal);
            }
        }

        //  登是一个递归函数，用于遍历窗体上的所有控件，并根据映射关系设置文本
        private void ChgLang(Control ctl, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string controlName = string.Empty;
            string languageStr = string.Empty;
            string formName = string.Empty;

            // Every lookup pairs the root control's Name with the current child's name, so
            // mappings must be registered under the root control's name.
            formName = FrmControl.Name;
            controlName = ctl.Name;
            languageStr = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
            // An empty lookup keeps the current text. The root and each nested control reached
            // through recursion go through this line.
            ctl.Text = (string.IsNullOrEmpty(languageStr)) ? ctl.Text : languageStr;

            foreach (Control c in ctl.Controls)
            {
                // Exact type checks, so subclasses of Label, Button, DataGridView or CheckBox are
                // not matched here.
                if (c.GetType() == typeof(Label))
                {
                    controlName = ((Label)c).Name;
                    languageStr = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(languageStr))
                    {
                        // Translations store line breaks as the literal characters
                        // backslash-r-backslash-n; this turns them into real line breaks.
                        languageStr = languageStr.Replace(@"\r\n", "\r\n");
                        ((Label)c).Text = languageStr;
                    }
                }

                if (c.GetType() == typeof(Button))
                {
                    controlName = ((Button)c).Name;
                    languageStr = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(languageStr))
                    {
                        languageStr = languageStr.Replace(@"\r\n", "\r\n");
                        ((Button)c).Text = languageStr;
                    }
                }

                if (c.GetType() == typeof(DataGridView))
                {
                    // Grid columns are looked up by column Name, here Description and Value, and
                    // only their header text is changed.
                    foreach (DataGridViewColumn col in ((DataGridView)c).Columns)
                    {
                        controlName = col.Name;
                        languageStr = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(languageStr))
                        {
                            languageStr = languageStr.Replace(@"\r\n", "\r\n");
                            col.HeaderText = languageStr;
                        }
                    }
                }

                if (c.GetType() == typeof(CheckBox))
                {
                    controlName = ((CheckBox)c).Name;
                    languageStr = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(languageStr))
                    {
                        languageStr = languageStr.Replace(@"\r\n", "\r\n");
                        ((CheckBox)c).Text = languageStr;
                    }
                }
                ChgLang(c, language, listWordLangMapping, hTable); //递归遍历窗体控件
            }
        }

        private void ChgLang2(string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Reads the non-public instance fields of the control's runtime type, which reaches
            // designer fields such as contextMenuSave.
            System.Reflection.FieldInfo[] fs = FrmControl.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            foreach (System.Reflection.FieldInfo f in fs)
            {
                // Matches on the exact type name, so only fields typed ContextMenuStrip or
                // StatusStrip are handled.
                switch (f.FieldType.Name)
                {
                    //切换程序菜单语言
                    case "ContextMenuStrip":
                        {
                            ContextMenuStrip temp = (ContextMenuStrip)f.GetValue(FrmControl);
                            // Each item is looked up by its Name, such as tsmiReset or tsmiSave,
                            // and keeps its text when no translation is found.
                            foreach (ToolStripMenuItem tsmi in temp.Items)
                            {
                                string strlanguage = GetWordTextByFormControlName(FrmControl.Name, tsmi.Name, language, listWordLangMapping, hTable);
                                if (!string.IsNullOrEmpty(strlanguage))
                                {
                                    tsmi.Text = strlanguage.Replace(@"\r\n", "\r\n");
                                }
                            }
                        }
                        break;
                    case "StatusStrip":
                        {
                            StatusStrip statusStrip = (StatusStrip)f.GetValue(FrmControl);
                            foreach (object obj in statusStrip.Items)
                            {
                                // Only ToolStripStatusLabel items are translated; other status
                                // strip items are skipped.
                                if (obj.GetType() == typeof(ToolStripStatusLabel))
                                {
                                    ToolStripStatusLabel temp = (ToolStripStatusLabel)obj;
                                    string languagestr = GetWordTextByFormControlName(FrmControl.Name, temp.Name, language, listWordLangMapping, hTable);
                                    temp.Text = string.IsNullOrEmpty(languagestr) ? temp.Text : languagestr;
                                }
                            }

                        }
                        break;
                }
            }
        }

        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null) return string.Empty;
                // Uses the first mapping whose form and control names both match. Its WordCode is
                // then looked up in the language table, and a missing or null entry gives an empty
                // string, which callers treat as keep the current text.
                global::FrmTemp.WordLangMappingModel wordObj = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                if (wordObj != null)
                {
                    return (hTable.ContainsKey(wordObj.WordCode) && hTable[wordObj.WordCode] != null) ? hTable[wordObj.WordCode].ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Normal);
                return string.Empty;
            }
        }
        #endregion
    }
}
