/*
 * Shows and edits device parameters held in an OPC UA group, as a two-column grid of translated
 * name and scaled value. Construction builds a group from the server's "PropertyParameter" items
 * whose ClientHandle is 10000 or more, fills HeaderDt with one row per item and binds it to the
 * grid. Reads are asynchronous: GetDeviceP starts them and OpcGroup_AsyncReadComplete divides each
 * raw value by 10^DecimalDigit into the table on the UI thread. Saving multiplies the edited text
 * back by 10^DecimalDigit, writes the group, and the write-complete handler reports failure or
 * re-reads on success. Control texts are translated through the word mapping lists.
 */
using Common;
using FilesOperation;
using Log = FilesOperation.Log;
using FrmTemp;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using Device = Opc.Ua.Reference.Client.Device;
using Opc.Ua.Reference.Client.Event;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Controller.Forms
{
    public partial class UCParameter : UserControl
    {
        /// <summary>
        /// Session that creates OpcGroup; it is only set by the two-argument constructor.
        /// </summary>
        private IOpcuaSession OpcuaSession;
        /// <summary>
        /// Null until InitOpcGroup runs with a non-null server; GetDeviceP checks this before
        /// reading.
        /// </summary>
        protected IOpcuaGroup OpcGroup { get; set; }
        protected Device.Server OpcServer { get; set; }

        /// <summary>
        /// Grid data source with ClientHandle, Description, DecimalDigit and Value columns;
        /// DecimalDigit has no grid column, so it is kept only for the table.
        /// </summary>
        private DataTable HeaderDt;
        /// <summary>
        /// Set by SetFormLanguage; ChgLang uses its Name as the form name for lookups, and ChgLang2
        /// reflects over its fields.
        /// </summary>
        private Control FrmControl;//当前窗体

        /// <summary>
        /// Lets SetDgvDataSource re-invoke itself on the grid's thread with the same two arguments.
        /// </summary>
        private delegate void dgvDelegate(DataTable HeaderDt, string groupName);

        /// <summary>
        /// Builds only the designed controls; no group is made, so OpcGroup stays null and nothing
        /// is read.
        /// </summary>
        public UCParameter()
        {
            InitializeComponent();
        }
        /// <summary>
        /// InitializeComponent must run first, since InitOpcGroup translates the created controls
        /// and binds the grid.
        /// </summary>
        public UCParameter(IOpcuaSession OpcuaSession, Device.Server OpcServer)
        {
            InitializeComponent();
            this.OpcuaSession = OpcuaSession;
            this.OpcServer = OpcServer;
            // Creates the group, fills the table and starts a first read.
            InitOpcGroup();
            // A read that finishes before the grid has a handle is dropped by the read handler, so
            // the value is fetched again once the control loads.
            this.Load += (s, e) => GetDeviceP();   //控件建好后再读一次: 建好前读完的值显示不了
        }

        /// <summary>
        /// 初始化OPC组
        /// </summary>
        private void InitOpcGroup()
        {
            // Runs even without a server, so texts are translated in all cases; it also sets
            // FrmControl to this control.
            SetFormLanguage(this, Common.Mtd.Language, Common.Mtd.listWordLangMapping, Common.Mtd.languageDic);
            if (OpcServer != null)
            {
                // The columns are built here, so a null server leaves HeaderDt null and the grid
                // unbound.
                HeaderDt = new DataTable();
                HeaderDt.Columns.Add("ClientHandle", Type.GetType("System.Int32"));
                HeaderDt.Columns.Add("Description", typeof(String));
                HeaderDt.Columns.Add("DecimalDigit", Type.GetType("System.Int32"));
                HeaderDt.Columns.Add("Value", typeof(String));
                // Only the first group with this exact name is used; if none exists, newGroup
                // keeps an empty item list and a group is still created.
                var findgp = OpcServer.Groups.Where(n => n.Name == "PropertyParameter").FirstOrDefault();
                Device.Group newGroup = new Device.Group();
                newGroup.Items = new List<Device.Item>();
                if (findgp != null)
                {
                    if (findgp.Items != null)
                    {
                        foreach (var item in findgp.Items)
                        {
                            // Items below 10000 are left out of the group and so never appear in
                            // the grid.
                            if (item.ClientHandle >= 10000)
                            {
                                newGroup.Items.Add(item);
                            }
                        }
                    }
                }
                // Handlers are attached right after creation, so later reads and writes report
                // back to this control.
                OpcGroup = OpcuaSession.CreateGroup(newGroup);
                OpcGroup.AsyncReadComplete += OpcGroup_AsyncReadComplete;
                OpcGroup.AsyncWriteComplete += OpcGroup_AsyncWriteComplete;
                // Rows come from the created group's items, not from newGroup, using the same
                // 10000 threshold.
                var items = OpcGroup.Items.Where(w => w.ClientHandle >= 10000);
                if (items != null)
                {
                    foreach (Device.Item item in items)
                    {
                        DataRow row = HeaderDt.NewRow();
                        row["ClientHandle"] = item.ClientHandle;
                        row["DecimalDigit"] = item.DecimalDigit;
                        if (item.Value != null)
                        {
                            // This is the item's raw value as held before any read; the read
                            // handler replaces it with the scaled text.
                            row["Value"] = item.Value;
                        }
                        else
                        {
                            // A missing value shows as 0 until the first successful read.
                            row["Value"] = 0;
                        }
                        
                        // A language code is preferred, but a blank translation falls back to the
                        // item's own Description.
                        if(!string.IsNullOrEmpty(item.LanguageCode))
                        {
                            var dcsSettingName = Common.Mtd.GetWordByCode(item.LanguageCode, "");
                            row["Description"] = string.IsNullOrWhiteSpace(dcsSettingName) ? item.Description : dcsSettingName;
                        }
                        else
                        {
                            row["Description"] = item.Description;
                        }
                        HeaderDt.Rows.Add(row);
                    }
                }
                // Binds even before values arrive, so names show at once; an empty table leaves
                // the grid unbound.
                SetDgvDataSource(HeaderDt, "Parameter");
                // Starts the first read; see the Load handler in the constructor for why it is
                // repeated.
                GetDeviceP();
            }
        }

        /// <summary>
        /// 获取PLC设备台参数
        /// </summary>
        private void GetDeviceP()
        {
            try
            {
                if (OpcGroup != null)
                {
                    // Reads the same items that have rows; the result arrives in
                    // OpcGroup_AsyncReadComplete.
                    var items = OpcGroup.Items.Where(w => w.ClientHandle >= 10000);
                    // Errors thrown while starting the read are logged and not shown.
                    OpcGroup.AsyncRead(items.ToArray(), 1000);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// OPC组读取参数值信息
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void OpcGroup_AsyncReadComplete(Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                //当前窗口没有被激活后，直接跳转，不再赋值
                if (!dgvParameter.IsHandleCreated) return;
                //读完的值在界面线程写入绑定的表(画表时别的线程改表会出错)
                if (dgvParameter.InvokeRequired) { dgvParameter.Invoke(new Action<Device.Item[], object>(OpcGroup_AsyncReadComplete), ItemValues, requestHandle); return; }
                // A null result array leaves the table as it was.
                if (ItemValues != null)
                {
                    // One failed item discards the whole batch, so the grid shows either all new
                    // values or none.
                    if (ItemValues.Where(v => v.ResultID == false).Count() == 0)
                    {
                        // Each table row is compared with every returned item by ClientHandle;
                        // unmatched rows keep their old value.
                        foreach (DataRow dr in HeaderDt.Rows)
                        {
                            foreach (Device.Item item in ItemValues)
                            {
                                if (Convert.ToInt32(dr["ClientHandle"]) == item.ClientHandle)
                                {
                                    // Scales the raw integer to display units: raw 1234 with
                                    // DecimalDigit 2 gives 1234 / 100 = "12.34"; DecimalDigit 0
                                    // leaves it unchanged.
                                    dr["Value"] = Convert.ToString(Convert.ToDouble(item.Value) / Math.Pow(10, item.DecimalDigit));
                                }
                            }
                        }
                        // Rebinds the same table so the grid picks up the new values.
                        SetDgvDataSource(HeaderDt, "Parameter");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// dgv数据集赋值
        /// </summary>
        /// <param name="headerDt"></param>
        /// <param name="groupName"></param>
        private void SetDgvDataSource(DataTable HeaderDt, string groupName)
        {
            try
            {
                    // An empty table is not bound, so the grid keeps whatever source it had.
                    if (HeaderDt.Rows.Count > 0)
                    {
                        switch (groupName)
                        {
                            // Only this group name is handled; any other name does nothing.
                            case "Parameter":
                                if (dgvParameter.InvokeRequired)
                                {
                                    dgvDelegate method = new dgvDelegate(SetDgvDataSource);
                                    // Invoke blocks until the UI thread has run the bind, then
                                    // this call returns.
                                    dgvParameter.Invoke(method, new object[] { HeaderDt, groupName });
                                }
                                else
                                {
                                    // Columns stay the three designed ones, which map to the table
                                    // through their DataPropertyName values.
                                    dgvParameter.AutoGenerateColumns = false;
                                    dgvParameter.DataSource = HeaderDt;
                                }
                                break;
                            default:
                                break;
                        }
                    }
            }
            catch (Exception ex)
            {
                // Rethrows, so callers see the exception; InitOpcGroup has no handler of its own
                // around this call.
                throw;
            }
        }

        /// <summary>
        /// 存档后反馈
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void OpcGroup_AsyncWriteComplete(Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                // A null array throws here and is only logged by the catch below.
                foreach (var item in ItemValues)
                {
                    //写入参数异常
                    if (item.ResultID == false)
                    {
                        // Stops at the first failed item: its path goes to the readme log and one
                        // message is shown, so later failures are not reported.
                        string errorMsg = Common.Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        Log.GetIns().WriteReadmeLog(new ArrayList() { "系统参数设置错误:" + item.Path });
                        MessageBox.Show(errorMsg);
                        return;
                    }
                }
                //写入成功
                GetDeviceP();
                MessageBox.Show(Common.Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// 设备参数没存档
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits the edit of the focused cell, so the typed text is in the grid before
                // values are collected.
                this.Validate();
                SaveSystemParameter();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// 保存系统参数
        /// </summary>
        private void SaveSystemParameter()
        {
            try
            {
                // Ends any grid edit still open, for the same reason as the Validate call.
                dgvParameter.EndEdit();
                // This is the group's own list, so the assignments below change the items in place
                // before they are written.
                List<Device.Item> items = OpcGroup.Items;
                foreach (DataGridViewRow row in dgvParameter.Rows)
                {
                    foreach (Device.Item item in items)
                    {
                        // Matches rows to items by the hidden ClientHandle column.
                        if (item.ClientHandle == (Int32)row.Cells["ClientHandle"].Value)
                        {
                            // Byte equal to 2 stores the value as a 32-bit integer; any other size
                            // stores it as a 16-bit short.
                            if (item.Byte == 2)
                            {
                                // Reverses the display scaling and rounds down: "12.5" with
                                // DecimalDigit 2 becomes floor(12.5 × 100) = 1250; an empty cell
                                // counts as 0.
                                item.Value = (Int32)Math.Floor(double.Parse(row.Cells["IOValue"].Value == null ? "0" : row.Cells["IOValue"].Value.ToString()) * Math.Pow(10, item.DecimalDigit));
                            }
                            else
                            {
                                item.Value = (short)Math.Floor(double.Parse(row.Cells["IOValue"].Value == null ? "0" : row.Cells["IOValue"].Value.ToString()) * Math.Pow(10, item.DecimalDigit));
                            }
                        }
                    }
                }
                // Every item in the group is written, whether or not its cell was changed; results
                // come back in OpcGroup_AsyncWriteComplete.
                if (items.Count > 0)
                {
                    OpcGroup.AsyncWrite(items.ToArray(), 0);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// Shows the grid's formatting or parsing error message instead of its default error
        /// dialog.
        /// </summary>
        private void dgvParameter_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// 添加keypress事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The cast to TextBox holds because all three designed columns are text box columns.
            try
            {
                // Marks the cell being edited with a different colour while its editor is open.
                e.CellStyle.BackColor = Color.Aquamarine;
                //编辑控件时增加事件处理程序
                TextBox textBox = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                // The grid reuses its editing control, so the handler is removed first to keep it
                // from being attached once per edit.
                textBox.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                textBox.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// Limits typing to an unsigned decimal number with at most four digits after the point.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Control characters (codes 0 to 31, such as Backspace) and digits go to the else
                // branch; other keys are rejected unless they are a dot.
                if (!((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar <= 31)))
                {
                    if (e.KeyChar == '.')
                    {
                        // A second dot is rejected when the text already holds one.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                            e.Handled = true;
                    }
                    else
                        e.Handled = true;
                }
                else
                {
                    // Control characters are always let through so the user can delete and move
                    // within the text.
                    if (e.KeyChar <= 31)
                    {
                        e.Handled = false;
                    }
                    else if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        // Counts characters after the first dot in the whole text: with "1.2345",
                        // a fifth decimal digit is rejected.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// 处理窗体TEXT转换为对应的语言
        /// </summary>
        /// <param name="control"></param>
        /// <param name="language"></param>
        /// <param name="multilingual"></param>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                // FrmControl is stored before the guards, so ChgLang and ChgLang2 have it even if
                // translation is skipped here.
                FrmControl = control;
                // Any missing piece (no dictionary, no entry for the language, empty table or
                // empty mapping list) leaves all texts unchanged.
                if (multilingual == null || multilingual.Count <= 0) return;
                if (!multilingual.ContainsKey(language)) return;
                Hashtable hTable = multilingual[language];
                if (hTable == null || hTable.Count <= 0) return;
                if (listWordLangMapping == null || listWordLangMapping.Count <= 0) return;
                SetLanguage(control, language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// 修改控件文本
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="language"></param>
        /// <param name="hTable"></param>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // Translates the control tree first, then the context menus and status strips held
                // in fields, which are not in the Controls tree.
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
            }
        }

        /// <summary>
        /// 递归查询
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="language"></param>
        /// <param name="hTable"></param>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Walks the tree depth first: each control's own Text is looked up, then its direct
            // children by exact type, then each child recursively.
            string name = string.Empty;
            string tempStr = string.Empty;
            string formName = string.Empty;

            formName = FrmControl.Name;
            name = ctl.Name;
            tempStr = GetWordTextByFormControlName(formName, name, language, listWordLangMapping, hTable);
            // An empty lookup keeps the current text, so unmapped controls keep their designed
            // text.
            ctl.Text = string.IsNullOrEmpty(tempStr) ? ctl.Text : tempStr;
            foreach (var obj in ctl.Controls)
            {
                // Exact type comparison, so subclasses of Label, Button, DataGridView or CheckBox
                // are not handled in these branches.
                if (obj.GetType() == typeof(Label))
                {
                    name = ((Label)obj).Name;
                    tempStr = GetWordTextByFormControlName(formName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(tempStr))
                    {
                        // Turns the two-character sequences backslash-r and backslash-n stored in
                        // the word text into a real line break.
                        tempStr = tempStr.Replace("\\r\\n", "\r\n");
                        ((Label)obj).Text = tempStr;
                    }
                }
                else if (obj.GetType() == typeof(Button))
                {
                    name = ((Button)obj).Name;
                    tempStr = GetWordTextByFormControlName(formName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(tempStr))
                    {
                        tempStr = tempStr.Replace("\\r\\n", "\r\n");
                        ((Button)obj).Text = tempStr;
                    }
                }
                else if (obj.GetType() == typeof(DataGridView))
                {
                    // Grid column headers are looked up by column name, as with "Description" and
                    // "IOValue" in this control.
                    foreach (DataGridViewColumn dgvCol in ((DataGridView)obj).Columns)
                    {
                        name = dgvCol.Name;
                        tempStr = GetWordTextByFormControlName(formName, name, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(tempStr))
                        {
                            tempStr = tempStr.Replace("\\r\\n", "\r\n");
                            dgvCol.HeaderText = tempStr;
                        }
                    }
                }
                else if (obj.GetType() == typeof(CheckBox))
                {
                    name = ((CheckBox)obj).Name;
                    tempStr = GetWordTextByFormControlName(formName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(tempStr))
                    {
                        tempStr = tempStr.Replace("\\r\\n", "\r\n");
                        ((CheckBox)obj).Text = tempStr;
                    }
                }
                // Every child is visited again, whatever its type.
                ChgLang((Control)obj, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// 改变内部控件文本
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="language"></param>
        /// <param name="hTable"></param>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Reads all non-public instance fields of FrmControl's type, which includes protected
            // fields such as Defaults.
            System.Reflection.FieldInfo[] myInfos = FrmControl.GetType().GetFields(System.Reflection.BindingFlags.Instance | //BindingFlags.Instance非公有访问  
                System.Reflection.BindingFlags.NonPublic); //BindingFlags.NonPublic非公有访问  

            foreach (System.Reflection.FieldInfo myInfo in myInfos)
            {
                ContextMenuStrip contextMenu;
                StatusStrip statusStrip;

                // Matches on the exact type name, so only fields declared as ContextMenuStrip or
                // StatusStrip are translated.
                switch (myInfo.FieldType.Name)
                {
                    case "ContextMenuStrip":
                        string strMenuItemName = string.Empty;
                        string strMenuItemText = string.Empty;
                        contextMenu = (ContextMenuStrip)myInfo.GetValue(FrmControl);
                        // Each menu entry is cast to ToolStripMenuItem by the foreach; the item
                        // name together with the form name is the lookup key.
                        foreach (System.Windows.Forms.ToolStripMenuItem contextMenuItem in contextMenu.Items)
                        {
                            strMenuItemName = contextMenuItem.Name;
                            strMenuItemText = GetWordTextByFormControlName(FrmControl.Name, strMenuItemName, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(strMenuItemText))
                            {
                                contextMenuItem.Text = strMenuItemText.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        string itemName = string.Empty;
                        string itemText = string.Empty;
                        statusStrip = (StatusStrip)myInfo.GetValue(FrmControl);
                        foreach (var myInfoObj in statusStrip.Items)
                        {
                            // Only status labels of exactly this type are translated; other strip
                            // items are skipped.
                            if (myInfoObj.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel StatusLabel = (ToolStripStatusLabel)myInfoObj;
                                itemName = StatusLabel.Name;
                                itemText = GetWordTextByFormControlName(FrmControl.Name, itemName, language, listWordLangMapping, hTable);
                                // As in ChgLang, an empty lookup keeps the existing label text.
                                StatusLabel.Text = string.IsNullOrEmpty(itemText) ? StatusLabel.Text : itemText;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 根据键得到链
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="ControlName"></param>
        /// <param name="language"></param>
        /// <param name="hashtable"></param>
        /// <returns></returns>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null)
                {
                    return string.Empty;
                }

                // Takes the first mapping whose form name and control name both match; the pair
                // acts as the key.
                WordLangMappingModel mapping = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                if (mapping != null)
                {
                    // Returns the word for the mapping's code, or empty when the code is missing
                    // or its value is null.
                    return (hTable.ContainsKey(mapping.WordCode) && hTable[mapping.WordCode] != null) ? hTable[mapping.WordCode].ToString() : string.Empty;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Main);
                // Every failure ends as an empty string, which callers treat as "keep the current
                // text".
                return string.Empty;
            }
        }
    }
}
