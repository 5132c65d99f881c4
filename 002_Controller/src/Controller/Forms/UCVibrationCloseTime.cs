/*
 * A WinForms user control that lists the device parameters of one Redis device group in a grid and
 * lets the operator read, edit and save them. The first service's group named "SetBucket" with Num
 * 4 supplies the devices, kept only up to the machine count, and that list becomes the grid's data
 * source. Reads and writes always go through deep copies of that list, and the async completion
 * handlers bring results back. Raw values are integers scaled by 10^DecimalDigit, divided for
 * display and multiplied back before a write. Texts are localized from word tables, partly by
 * walking the control tree and partly by reflection over fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using Controller.Forms;
using Controller.Forms.Common;
using System.Reflection;
using RedisService.DeviceItem;
using RedisService.Redis;
using Controller.BLL;
using Common;
using FrmTemp;

namespace Controller.Forms
{
    /// <summary>
    /// 关货时间
    /// </summary>
    public class UCVibrationCloseTime : UserControl
    {
        public RedisDatabaseEx redisDbEx;
        /// <summary>
        /// Created in Binding; if Binding returns early it stays null, but the grid's DataSource
        /// also stays null, so VCloseTime stops before using it.
        /// </summary>
        private RedisGroup redisGroupCloseTime;

        /// <summary>
        /// Set by SetFormLanguage. ChgLang uses its Name as the form key in the word mapping, and
        /// ChgLang2 reflects over its fields.
        /// </summary>
        private Control FrmControl;

        private DataGridView dgvVibrationCloseTime;
        private DataGridViewTextBoxColumn ClientHandle3;
        private DataGridViewTextBoxColumn Description3;
        private DataGridViewTextBoxColumn DecimalDigit3;
        private DataGridViewTextBoxColumn Value3;
        protected ContextMenuStrip contextMenuSave;
        private ToolStripMenuItem tsmiSave2;
        private ToolStripMenuItem tsmiDefaults;

        /// <summary>
        /// Only the Groups of the first element are used by Binding.
        /// </summary>
        public List<RedisService.DeviceItem.DeviceService> deviceServices = new List<RedisService.DeviceItem.DeviceService>();

        private IContainer components = null;

        public UCVibrationCloseTime()
        {
            // Builds the controls only: no group is created and no data is bound, so VCloseTime
            // returns at once.
            this.InitializeComponent();
        }

        public UCVibrationCloseTime(List<RedisService.DeviceItem.DeviceService> deviceServices, RedisDatabaseEx redisDbEx)
        {
            // The grid must exist before Binding binds it, and both fields must be assigned before
            // Binding reads them.
            this.InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            this.Binding();
            this.Load += (s, e) => VCloseTime();   //控件建好后再读一次: 建好前读完的值显示不了
        }

        /// <summary>
        /// Localizes the control, picks the devices, creates the Redis group with its two
        /// completion handlers, binds the grid and starts the first read. Any exception is logged
        /// and leaves the grid unbound.
        /// </summary>
        private void Binding()
        {
            try
            {
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);

                // Takes the Groups of the first service only; with no services or no groups
                // nothing is bound.
                var groups = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (groups == null || groups.Count <= 0)
                    return;

                int tankNum = Mtd.MachineNum();

                var devices = groups.Where(w => w.Name == "SetBucket" && w.Num == 4).Select(s => s.Devices).FirstOrDefault();
                // Keeps devices whose ClientHandle does not exceed the machine count; with a count
                // of 3, handles above 3 are dropped.
                List<Device> list = devices.Where(w => w.ClientHandle <= tankNum).ToList();

                this.redisGroupCloseTime = this.redisDbEx.CreateGroup(list, null);
                this.redisGroupCloseTime.AsyncReadComplete += RedisGroupCloseTime_AsyncReadComplete;
                this.redisGroupCloseTime.AsyncWriteComplete += RedisGroupCloseTime_AsyncWriteComplete;
                // Translates descriptions in place before binding, so the grid shows them from the
                // first paint.
                this.SetLanguage(list);

                // Only the four designer columns, matched by DataPropertyName, are shown; other
                // Device properties get no column.
                this.dgvVibrationCloseTime.AutoGenerateColumns = false;
                this.dgvVibrationCloseTime.DataSource = list;
                // This first read can finish before the handle exists and be dropped by the read
                // handler; the Load handler reads again.
                this.VCloseTime();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Any item whose ResultID is not Succeed shows one error box, logs that item's address and
        /// returns without a reread. When all items succeed, or the list is empty, values are
        /// reread from Redis and a success message is shown.
        /// </summary>
        private void RedisGroupCloseTime_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (var item in ItemValues)
                {
                    if (item.ResultID == OperationEnum.Succeed)
                    {
                        continue;
                    }
                    else
                    {
                        string m = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");

                        MessageBox.Show(m);
                        FilesOperation.Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + item.Address }, FilesOperation.Log.LogType.Error);
                        return;
                    }
                }

                VCloseTime();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Merges read results into a fresh copy of the bound list and rebinds it on the UI thread.
        /// Results that come in before the grid handle exists are dropped.
        /// </summary>
        private void RedisGroupCloseTime_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                if (!this.dgvVibrationCloseTime.IsHandleCreated)
                    return;

                // Invoke runs the update on the UI thread, because the callback may come from
                // another thread.
                this.Invoke(new Action(() =>
                {
                    var list = ListDeepCopy(this.dgvVibrationCloseTime.DataSource as List<Device>);

                    foreach (var itemValue in ItemValues)
                    {
                        // Results are matched to rows by Address; the first row with that address
                        // is updated.
                        var tempDevice = list.Where(w => w.Address == itemValue.Address).FirstOrDefault();
                        if (itemValue.ResultID == OperationEnum.Succeed)
                        {
                            // Converts the raw integer to display units, for example raw "1234"
                            // with DecimalDigit 2 becomes 1234 / 100 = "12.34".
                            tempDevice.Value = Convert.ToString(Convert.ToInt32(itemValue.Value) / Math.Pow(10, itemValue.DecimalDigit)); ;
                        }
                        else
                        {
                            // A failed read shows "0" rather than keeping the old value.
                            tempDevice.Value = "0";
                        }
                    }
                    // Assigning a new list object makes the grid rebind and show the updated
                    // values.
                    this.dgvVibrationCloseTime.DataSource = list;
                }));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Starts an async read of every bound device; the values come back through
        /// RedisGroupCloseTime_AsyncReadComplete. A copy is sent so the read works apart from the
        /// list the grid is bound to.
        /// </summary>
        private void VCloseTime()
        {
            if (this.dgvVibrationCloseTime.DataSource == null)
                return;

            List<Device> Devices = ListDeepCopy<List<Device>>(this.dgvVibrationCloseTime.DataSource as List<Device>);

            this.redisGroupCloseTime.AsynRead(Devices);
        }

        /// <summary>
        /// Replaces each device's Description with the word for its LanguageCode; when the code is
        /// empty or has no word, the description stays as is. Null entries are skipped.
        /// </summary>
        public void SetLanguage(List<Device> devices)
        {
            if (devices == null || devices.Count <= 0)
                return;

            foreach (var item in devices)
            {
                if (item == null)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(item.LanguageCode))
                {
                    var des = Mtd.GetWordByCode(item.LanguageCode, "");
                    if (!string.IsNullOrEmpty(des))
                        item.Description = des;
                }
            }
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T ListDeepCopy<T>(T obj)
        {
            // Copies by an XML serialization round trip, so T must be a type XmlSerializer can
            // handle, and only its serialized public members are carried over.
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                // The stream must be rewound after writing, or Deserialize would start at the end
                // and find no data.
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            this.SetParameter();
        }

        private void tsmiDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                // Loads the "VibrationClose" defaults through the grid; this handler itself writes
                // nothing to Redis, so the defaults are stored only when Save is chosen.
                B_SystemConfig b = new B_SystemConfig();
                b.ReadXmlDefaultParameter("VibrationClose", this.dgvVibrationCloseTime);

                // Commits a cell still in edit mode.
                this.dgvVibrationCloseTime.EndEdit();
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Converts the edited display values back to raw integers on a copy and sends them as one
        /// async write. The result arrives in RedisGroupCloseTime_AsyncWriteComplete.
        /// </summary>
        private void SetParameter()
        {
            try
            {
                // Commits the cell being edited so its new text is part of the copy below.
                this.dgvVibrationCloseTime.EndEdit();

                List<Device> Devices = ListDeepCopy<List<Device>>(this.dgvVibrationCloseTime.DataSource as List<Device>);

                if (Devices == null)
                    return;

                foreach (var device in Devices)
                {
                    // Null devices and empty values are not converted; they stay in the list as
                    // they are and are still sent.
                    if (device == null || string.IsNullOrEmpty(device.Value))
                        continue;

                    var tempdig = device.DecimalDigit;
                    // The reverse of the read scaling: "12.34" with DecimalDigit 2 gives 12.34 *
                    // 100 = 1234, rounded to an integer by Convert.ToInt32.
                    device.Value = Convert.ToString(Convert.ToInt32(Convert.ToDouble(device.Value) * Math.Pow(10, tempdig)));
                }

                // Only the copy holds raw values; the grid keeps showing display units until the
                // reread after a successful write.
                this.redisGroupCloseTime.AsyncWrite(Devices);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Highlights the cell being edited and attaches the key filter to its editing TextBox.
        /// </summary>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = Color.Aquamarine;

                TextBox tbx = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                // Removing before adding keeps a single subscription when the grid reuses the same
                // editing control for later cells.
                tbx.KeyPress -= new KeyPressEventHandler(this.cotrol_KeyPress);
                tbx.KeyPress += new KeyPressEventHandler(this.cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Lets through digits, control characters (code 31 or less, such as backspace) and one
        /// '.', and blocks every other key, so signs and letters cannot be typed.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if ((e.KeyChar >= 48 && e.KeyChar <= 57) || e.KeyChar <= 31)
                {
                    if (e.KeyChar > 31)
                    {
                        // Once the text holds a '.', a digit is blocked if 4 or more digits
                        // already follow it; with "1.2345", typing 6 is refused.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                        {
                            if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            {
                                e.Handled = true;
                            }
                        }
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
                else if (e.KeyChar == 46)
                {
                    // A second '.' is refused when the text already contains one.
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
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Shows the grid's data error message, for example when an entered value cannot be stored
        /// in the bound property.
        /// </summary>
        private void dgvVibrationCloseTime_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// Stores the control as the root for later lookups, then localizes only when a non-empty
        /// word table exists for the language and the mapping list is not empty.
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                this.FrmControl = control;

                if (multilingual == null || multilingual.Count <= 0)
                    return;

                if (!multilingual.ContainsKey(language))
                    return;

                Hashtable hWordTable = (Hashtable)multilingual[language];
                if (hWordTable == null || hWordTable.Count <= 0)
                    return;

                if (listWordLangMapping == null || listWordLangMapping.Count <= 0)
                    return;

                this.SetLanguage(control, language, listWordLangMapping, hWordTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Walks the control tree first, then the context menus and status strips found by
        /// reflection; both steps use the same form name from FrmControl.
        /// </summary>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                this.ChgLang(ctrl, language, listWordLangMapping, hTable);
                this.ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Sets the control's own text, then the texts of its direct children whose exact type is
        /// Label, Button, CheckBox or DataGridView, then recurses into every child. Derived types
        /// do not match the exact type checks. A literal "\r\n" in a word becomes a real line
        /// break.
        /// </summary>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string controlName = String.Empty;
            string newText = string.Empty;
            string formName = string.Empty;

            formName = this.FrmControl.Name;
            controlName = ctl.Name;
            newText = this.GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
            // An empty lookup result keeps the current text.
            ctl.Text = (string.IsNullOrEmpty(newText) == false) ? newText : ctl.Text;

            foreach (Control cl in ctl.Controls)
            {
                if (cl.GetType() == typeof(Label))
                {
                    controlName = ((Label)cl).Name;
                    newText = this.GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(newText))
                    {
                        newText = newText.Replace("\\r\\n", "\r\n");
                        ((Label)cl).Text = newText;
                    }
                }
                else if (cl.GetType() == typeof(Button))
                {
                    controlName = ((Button)cl).Name;
                    newText = this.GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(newText))
                    {
                        newText = newText.Replace("\\r\\n", "\r\n");
                        ((Button)cl).Text = newText;
                    }
                }
                else if (cl.GetType() == typeof(DataGridView))
                {
                    // Grid column headers are looked up by column Name, such as "Description3".
                    foreach (DataGridViewColumn col in ((DataGridView)cl).Columns)
                    {
                        controlName = col.Name;
                        newText = this.GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(newText))
                        {
                            newText = newText.Replace("\\r\\n", "\r\n");
                            col.HeaderText = newText;
                        }
                    }
                }
                else if (cl.GetType() == typeof(CheckBox))
                {
                    controlName = ((CheckBox)cl).Name;
                    newText = this.GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(newText))
                    {
                        newText = newText.Replace("\\r\\n", "\r\n");
                        ((CheckBox)cl).Text = newText;
                    }
                }
                // Recursion reaches nested controls, including the children of the controls
                // handled above.
                this.ChgLang(cl, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// Uses reflection to find non-public instance fields of the root control whose type name
        /// is exactly "ContextMenuStrip" or "StatusStrip", then translates their items by item
        /// Name.
        /// </summary>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // On this control the protected contextMenuSave field is found here, so its save and
            // defaults items are translated.
            FieldInfo[] controlFields = FrmControl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            string newText;
            for (int i = 0; i < controlFields.Length; i++)
            {
                switch (controlFields[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip contextMenu = (ContextMenuStrip)(controlFields[i].GetValue(FrmControl));
                        foreach (ToolStripMenuItem toolItem in contextMenu.Items)
                        {
                            newText = this.GetWordTextByFormControlName(FrmControl.Name, toolItem.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(newText))
                            {
                                toolItem.Text = newText.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip statusStrip = (StatusStrip)(controlFields[i].GetValue(FrmControl));
                        foreach (var item in statusStrip.Items)
                        {
                            // Only ToolStripStatusLabel items are translated; other status strip
                            // items are left unchanged.
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel statusLabel = (ToolStripStatusLabel)item;
                                newText = this.GetWordTextByFormControlName(FrmControl.Name, statusLabel.Name, language, listWordLangMapping, hTable);

                                statusLabel.Text = (string.IsNullOrEmpty(newText) == false) ? newText : statusLabel.Text;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the first mapping with the same form name and control name, then returns the word
        /// stored under its WordCode. An empty string, meaning "keep the current text", is returned
        /// when the mapping list is null, no mapping matches, the code is missing or its value is
        /// null, or an error occurs.
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null)
                    return String.Empty;

                WordLangMappingModel wordmap = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);

                if (wordmap != null)
                    return ((hTable.ContainsKey(wordmap.WordCode) && hTable[wordmap.WordCode] != null) ? hTable[wordmap.WordCode].ToString() : string.Empty);

                return String.Empty;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.Error);
                return String.Empty;
            }
        }

        /// <summary>
        /// Disposes the components container, which owns the context menu, then the base control.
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
        /// Builds a docked grid with four bound columns: ClientHandle is hidden, Description and
        /// DecimalDigit are read-only and only Value can be edited. EditOnEnter opens the editor as
        /// soon as a cell is entered, and the save and defaults menu is set as the control's
        /// context menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle valueCellStyle = new DataGridViewCellStyle();
            this.dgvVibrationCloseTime = new DataGridView();
            this.ClientHandle3 = new DataGridViewTextBoxColumn();
            this.Description3 = new DataGridViewTextBoxColumn();
            this.DecimalDigit3 = new DataGridViewTextBoxColumn();
            this.Value3 = new DataGridViewTextBoxColumn();
            this.contextMenuSave = new ContextMenuStrip(this.components);
            this.tsmiSave2 = new ToolStripMenuItem();
            this.tsmiDefaults = new ToolStripMenuItem();
            ((ISupportInitialize)(this.dgvVibrationCloseTime)).BeginInit();
            this.contextMenuSave.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvVibrationCloseTime
            // 
            this.dgvVibrationCloseTime.AllowUserToAddRows = false;
            this.dgvVibrationCloseTime.AllowUserToDeleteRows = false;
            this.dgvVibrationCloseTime.AllowUserToResizeRows = false;
            this.dgvVibrationCloseTime.BackgroundColor = Color.White;
            this.dgvVibrationCloseTime.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvVibrationCloseTime.Columns.AddRange(new DataGridViewColumn[] {
            this.ClientHandle3,
            this.Description3,
            this.DecimalDigit3,
            this.Value3});
            this.dgvVibrationCloseTime.Dock = DockStyle.Fill;
            this.dgvVibrationCloseTime.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgvVibrationCloseTime.Location = new Point(0, 0);
            this.dgvVibrationCloseTime.Name = "dgvVibrationCloseTime";
            this.dgvVibrationCloseTime.RowTemplate.Height = 23;
            this.dgvVibrationCloseTime.Size = new Size(600, 674);
            this.dgvVibrationCloseTime.TabIndex = 2;
            this.dgvVibrationCloseTime.DataError += new DataGridViewDataErrorEventHandler(this.dgvVibrationCloseTime_DataError);
            this.dgvVibrationCloseTime.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            // 
            // ClientHandle3
            // 
            this.ClientHandle3.DataPropertyName = "ClientHandle";
            this.ClientHandle3.Frozen = true;
            this.ClientHandle3.HeaderText = "ClientHandle";
            this.ClientHandle3.Name = "ClientHandle3";
            this.ClientHandle3.Visible = false;
            // 
            // Description3
            // 
            this.Description3.DataPropertyName = "Description";
            this.Description3.Frozen = true;
            this.Description3.HeaderText = "参数名称";
            this.Description3.MinimumWidth = 200;
            this.Description3.Name = "Description3";
            this.Description3.ReadOnly = true;
            this.Description3.Width = 200;
            // 
            // DecimalDigit3
            // 
            this.DecimalDigit3.DataPropertyName = "DecimalDigit";
            this.DecimalDigit3.Frozen = true;
            this.DecimalDigit3.HeaderText = "小数位数";
            this.DecimalDigit3.Name = "DecimalDigit3";
            this.DecimalDigit3.ReadOnly = true;
            this.DecimalDigit3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Value3
            // 
            this.Value3.DataPropertyName = "Value";
            valueCellStyle.BackColor = Color.FromArgb(255, 255, 192);
            this.Value3.DefaultCellStyle = valueCellStyle;
            this.Value3.Frozen = true;
            this.Value3.HeaderText = "参数值";
            this.Value3.MinimumWidth = 100;
            this.Value3.Name = "Value3";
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
            // UCVibrationCloseTime
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuSave;
            this.Controls.Add(this.dgvVibrationCloseTime);
            this.Name = "UCVibrationCloseTime";
            this.Size = new Size(600, 674);
            ((ISupportInitialize)(this.dgvVibrationCloseTime)).EndInit();
            this.contextMenuSave.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
