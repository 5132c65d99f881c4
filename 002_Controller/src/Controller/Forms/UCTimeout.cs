/*
 * Shows the timeout parameters of the devices in the "SetBucket" group with Num 5 in a grid, reads
 * their values through a Redis group and writes edited values back. The constructor translates the
 * control, binds the filtered device list, creates the Redis group and hooks its read and write
 * callbacks. Reads are issued at construction and again on Load, and each completed read is scaled
 * down by 10^DecimalDigit and rebound on the UI thread. Saving scales entered values up to
 * integers and writes them; the write callback either reports a failure or reads the values again.
 * While a cell is edited, key presses are limited to digits, one point and at most four decimals.
 */
using Common;
using ComponentParts;
using FilesOperation;
using RedisService;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Controller.BLL;

namespace Controller.Forms
{
    public partial class UCTimeout : UserControl
    {
        /// <summary>
        /// Redis database wrapper passed to the constructor; Binding uses it to create the group
        /// for the filtered devices.
        /// </summary>
        public RedisService.Redis.RedisDatabaseEx redisDbEx;

        /// <summary>
        /// Binding reads only the groups of the first service in this list.
        /// </summary>
        public List<DeviceService> deviceServices = new List<DeviceService>();

        /// <summary>
        /// Created in Binding over the same list that becomes the grid's data source. VTimeOut only
        /// uses it once that data source is set, so an early return in Binding leaves it unused.
        /// </summary>
        private RedisGroup redisGroupTimeOut;

        /// <summary>
        /// Root control whose Name keys every language lookup and whose non-public fields ChgLang2
        /// scans. It is set at the start of SetFormLanguage, before any of the checks that can
        /// return early.
        /// </summary>
        private System.Windows.Forms.Control FrmControl;
        /// <summary>
        /// Builds only the designer layout: no binding, no group and no read, so the grid stays
        /// empty.
        /// </summary>
        public UCTimeout()
        {
            InitializeComponent();
        }

        public UCTimeout(List<DeviceService> deviceServices, RedisDatabaseEx redisDbEx)
        {
            InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            // Must run before the Load handler below is added, because VTimeOut needs the data
            // source and group that Binding sets up.
            Binding();
            this.Load += (s, e) => VTimeOut();   //控件建好后再读一次: 建好前读完的值显示不了
        }

        /// <summary>
        /// 视图绑定数据
        /// </summary>
        private void Binding()
        {
            try
            {
                // Labels and column headers are translated before any data is bound.
                SetFormLanguage(this, Common.Mtd.Language, Common.Mtd.listWordLangMapping, Common.Mtd.languageDic);

                // Null when there are no services, which the next check turns into an early
                // return.
                List<Group> groups = deviceServices
                    .Select(s => s.Groups)
                    .FirstOrDefault();
                // Returning here leaves the grid unbound and redisGroupTimeOut null.
                if (groups == null || groups.Count <= 0)
                    return;
                //获取当前槽数量
                int tankNum = Controller.Forms.Common.Mtd.MachineNum();
                // Takes the first group matching both name and number. If none matches, devices is
                // null, the Where below throws, and the catch logs it.
                var devices = groups
                    .Where(w => w.Name == "SetBucket" && w.Num == 5)
                    .Select(s => s.Devices)
                    .FirstOrDefault();

                // Keeps only handles up to the machine count: with tankNum 3, a device with
                // ClientHandle 3 stays and one with ClientHandle 4 is dropped.
                var deviceTemps = devices.Where(w => w.ClientHandle <= tankNum).ToList();
                redisGroupTimeOut = redisDbEx.CreateGroup(deviceTemps);
                
                redisGroupTimeOut.AsyncReadComplete += RedisGroupTimeOut_AsyncReadComplete;
                redisGroupTimeOut.AsyncWriteComplete += RedisGroupTimeOut_AsyncWriteComplete;

                // Run before binding so the translated Description is what the read-only column
                // shows.
                SetLanguage(deviceTemps);

                // With this off, only the designer columns show, each matched to a device property
                // by its DataPropertyName.
                dgvTimeout.AutoGenerateColumns= false;
                dgvTimeout.DataSource = deviceTemps;
                VTimeOut();
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns()
                    .WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Any device whose result is not Success stops the loop: one message and one log entry
        /// naming its address, then a return with no reread. If every result is Success, the values
        /// are read back and a success message follows.
        /// </summary>
        private void RedisGroupTimeOut_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (Device device in ItemValues)
                {
                    if (device.ResultID==OperationEnum.Success)
                    {
                        continue;
                    }
                    string noticeInfo= (Controller.Forms.Common.Mtd.GetWordByCode("W1257", "存档出错，请重新存档"));
                    MessageBox.Show(noticeInfo);
                    FilesOperation.Log
                                  .GetIns()
                                  .WriteReadmeLog(new ArrayList { "系统参数设置错误:" + device.Address }, FilesOperation.Log.LogType.Error);
                    return;
                }
                // Reads the stored values back so the grid shows what was actually saved.
                VTimeOut();
                MessageBox.Show(Controller.Forms.Common.Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch(Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 读取回调事件
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupTimeOut_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                if (!dgvTimeout.IsHandleCreated)
                    return;
                // Runs the grid update on the control's UI thread.
                this.Invoke(new Action(() =>
                {
                    // Fills a deep copy and assigns it as a new DataSource, so the grid rebinds to
                    // the whole list at once.
                    var SourceDevices = ListDeepCopy<List<Device>>(dgvTimeout.DataSource as List<Device>);
                    foreach (var device in ItemValues)
                    {
                        // Matched by Address. A returned device with no match leaves tempD null,
                        // and the exception comes back through Invoke to the catch below.
                        var tempD = SourceDevices
                                    .Where(w => w.Address == device.Address)
                                    .FirstOrDefault();
                        if (device.ResultID == OperationEnum.Success)
                        {
                            // Turns the stored integer into the shown value: "1500" with
                            // DecimalDigit 2 becomes "15". Convert.ToInt32 needs integral text.
                            tempD.Value = Convert.ToString(Convert.ToInt32(device.Value) / Math.Pow(10, device.DecimalDigit));
                        }
                        else tempD.Value = "0";
                    }
                    dgvTimeout.DataSource = SourceDevices;
                }));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
        /// 获取设备超时时间
        /// </summary>
        private void VTimeOut()
        {
            // Null until Binding has bound the list.
            if (dgvTimeout.DataSource == null)
                return;
            // The group gets its own copy, so its read works on a list separate from the one the
            // grid shows.
            var devices = ListDeepCopy<List<Device>>(dgvTimeout.DataSource as List<Device>);
            redisGroupTimeOut.AsynRead(devices);
        }

        /// <summary>
        /// 修改设备组中文描述
        /// </summary>
        /// <param name="devices"></param>
        public void SetLanguage(List<Device> devices)
        {
            // Replaces Description with the word found for LanguageCode. The original text is kept
            // when the code is empty or no word comes back.
            if (devices == null || !(devices.Count > 0))
                return;
            foreach (var device in devices)
            {
                if (device == null)
                    continue;

                if (!string.IsNullOrEmpty(device.LanguageCode))
                {
                    string acess = Controller.Forms.Common.Mtd.GetWordByCode(device.LanguageCode, "");
                    if (!string.IsNullOrEmpty(acess))
                        device.Description = acess;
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
            // Copies through an XmlSerializer round trip, so T and its members must be
            // XML-serializable, and only members the serializer handles are carried over.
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
        /// <summary>
        /// 存档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            // Saves the grid values.
            SetParameter();
        }

        /// <summary>
        /// Fills the grid with the defaults stored under "MeasuringTimeout" and commits the edit.
        /// Nothing is written to Redis until the user saves.
        /// </summary>
        private void tsmiDefaults_Click(object sender, EventArgs e)
        {
            try
            {
                BLL.B_SystemConfig bLL = new BLL.B_SystemConfig();
                bLL.ReadXmlDefaultParameter("MeasuringTimeout",dgvTimeout);
                dgvTimeout.EndEdit();
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
                return;
            }
        }

        private void SetParameter()
        {
            try
            {
                // Commits a cell that is still being edited; otherwise its value is missing from
                // the data source when it is copied.
                dgvTimeout.EndEdit();
                var devices = ListDeepCopy<List<Device>>(dgvTimeout.DataSource as List<Device>);
                if (devices == null)
                    return;
                foreach (var device in devices)
                {
                    // Devices with an empty value are not scaled but are still sent in the list.
                    if (device == null || string.IsNullOrEmpty(device.Value))
                        continue;

                    var s = device.DecimalDigit;
                    // Scales the entry up to the stored integer: "1.5" with DecimalDigit 2 gives
                    // 150. Convert.ToInt32 rounds to the nearest integer, and text that cannot be
                    // parsed throws, which aborts the whole save before anything is written.
                    device.Value = Convert.ToString(Convert.ToInt32(Convert.ToDouble(device.Value) * Math.Pow(10, s)));
                }
                redisGroupTimeOut.AsyncWrite(devices);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
            }
        }

        /// <summary>
		/// 设置只能输入数字，控制输入小数点后几位
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                //当前单元格可编辑时背景色
                e.CellStyle.BackColor = System.Drawing.Color.Aquamarine;
                // Assumes the cell is edited in a text box; any other editing control makes the
                // cast throw, and the catch logs it.
                DataGridViewTextBoxEditingControl tb = (DataGridViewTextBoxEditingControl)((System.Windows.Forms.DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                //绑定事件，只能输入数字
                tb.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                // Removing the handler first keeps it attached only once when the grid reuses the
                // same editing control.
                tb.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
                return;
            }
        }

        /// <summary>
        /// 输入判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Codes 48–57 are digits, 46 is the point and codes up to 31 are control keys such as
            // backspace. The checks look at the existing text, not the caret: with "2." a second
            // point is refused, and with "2.1234" a further digit is refused.
            try
            {
                //只能输入数字，小数点,删除键（小数点至多一个）
                if ((e.KeyChar < 48 || e.KeyChar > 57) && e.KeyChar > 31)//如果不是数字和删除键
                {
                    if (e.KeyChar == 46)//如果是小数点
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)//文本框中输入小数点字符，且有一次小数点字符，则不能输入第二个小数点
                            e.Handled = true;
                    }
                    else//如果不是小数点
                    {
                        e.Handled = true;
                    }
                }
                else//如果输入的是数字或删除键
                {
                    if (e.KeyChar <= 31)//响应删除按键
                    {
                        e.Handled = false;
                    }
                    else//如果输入的是数字
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)//文本框中有小数点
                        {
                            if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                                e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Error);
                return;
            }
        }

        /// <summary>
        /// Shows the grid's conversion or validation error as a plain message.
        /// </summary>
        private void dgvTimeout_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// Gives up quietly when the language table, the entry for this language or the mapping
        /// list is missing or empty, leaving the designer texts.
        /// </summary>
        public virtual void SetFormLanguage(System.Windows.Forms.Control control, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                FrmControl = control;
                if (multilingual == null || !(multilingual.Count > 0))
                    return;

                if (!multilingual.ContainsKey(language))
                    return;

                Hashtable hTable = multilingual[language];
                if (hTable == null || !(hTable.Count > 0))
                    return;

                if (listWordLangMapping == null || !(listWordLangMapping.Count > 0))
                    return;

                SetLanguage(control, language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns()
                      .WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        private void SetLanguage(System.Windows.Forms.Control ctrl, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // Child controls are done first, then the fields that hold menus and status
                // strips.
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns()
                     .WriteErrorLog(ex, global::Common.Log.LogType.Error);
            }
        }

        /// <summary>
        /// Translates the control's own Text, then the text of each direct child whose type is
        /// exactly Label, Button, DataGridView or CheckBox; subclasses are skipped. After that it
        /// recurses into every child. Looked-up children get the literal "\r\n" turned into real
        /// line breaks, and grid columns are looked up by column Name, such as "Description4".
        /// </summary>
        private void ChgLang(System.Windows.Forms.Control ctl, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string name = string.Empty;
            var FormName = string.Empty;
            var Text = string.Empty;
            FormName = FrmControl.Name;
            name = ctl.Name;
            Text = GetWordTextByFormControlName(FormName, name, language, listWordLangMapping, hTable);
            ctl.Text = string.IsNullOrEmpty(Text) ? ctl.Text : Text;


            foreach (Control ctrl in ctl.Controls)
            {
                if (ctrl.GetType() == typeof(Label))
                {
                    name = ((Label)ctrl).Name;
                    Text = GetWordTextByFormControlName(FormName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(Text))
                    {
                        Text = Text.Replace(@"\r\n", "\r\n");
                        ((Label)ctrl).Text = Text;
                    }
                }
                else if (ctrl.GetType() == typeof(Button))
                {
                    name = ((Button)ctrl).Name;
                    Text = GetWordTextByFormControlName(FormName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(Text))
                    {
                        Text = Text.Replace(@"\r\n", "\r\n");
                        ((Button)ctrl).Text = Text;
                    }
                }
                else if (ctrl.GetType() == typeof(DataGridView))
                {
                    foreach (System.Windows.Forms.DataGridViewColumn item in ((DataGridView)ctrl).Columns)
                    {
                        name = item.Name;
                        Text = GetWordTextByFormControlName(FormName, name, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(Text))
                        {
                            Text = Text.Replace(@"\r\n", "\r\n");
                            item.HeaderText = Text;
                        }

                    }
                }
                else if (ctrl.GetType() == typeof(CheckBox))
                {
                    name = ((CheckBox)ctrl).Name;
                    Text = GetWordTextByFormControlName(FormName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(Text))
                    {
                        Text = Text.Replace(@"\r\n", "\r\n");
                        ((CheckBox)ctrl).Text = Text;
                    }
                }

                ChgLang(ctrl, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// 改变菜单多语言
        /// </summary>
        private void ChgLang2(string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Finds menus through reflection on FrmControl's non-public instance fields, so the
            // protected contextMenuSave is included. Fields are matched only by the exact type
            // names ContextMenuStrip and StatusStrip.
            System.Reflection.FieldInfo[] fis = FrmControl.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            foreach (var item in fis)
            {
                string Text = string.Empty;
                switch (item.FieldType.Name)
                {
                    case nameof(ContextMenuStrip):
                        ContextMenuStrip contextMenuStrip = (ContextMenuStrip)item.GetValue(FrmControl);
                        foreach (ToolStripMenuItem FirstLevelMenuItem in contextMenuStrip.Items)
                        {
                            Text = GetWordTextByFormControlName(FrmControl.Name, FirstLevelMenuItem.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(Text))
                            {
                                FirstLevelMenuItem.Text = Text.Replace(@"\r\n", "\r\n");
                            }
                        }
                        break;
                    case nameof(StatusStrip):
                        StatusStrip statusStrip = (StatusStrip)item.GetValue(FrmControl);
                        foreach (var ctrl in statusStrip.Items)
                        {
                            if (ctrl.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel label = (ToolStripStatusLabel)ctrl;
                                Text = GetWordTextByFormControlName(FrmControl.Name, label.Name, language, listWordLangMapping, hTable);
                                label.Text = string.IsNullOrEmpty(Text) ? label.Text : Text;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the first mapping that matches both form and control name, then looks up its word
        /// code in hTable. It returns an empty string when there is no mapping, no entry or a null
        /// value, and callers treat that as "keep the current text".
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null)
                {
                    return string.Empty;
                }
                var LMM = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                if (LMM != null)
                {
                    return hTable.ContainsKey(LMM.WordCode) && hTable[LMM.WordCode] != null ? hTable[LMM.WordCode].ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns()
                    .WriteErrorLog(ex, global::Common.Log.LogType.Error);
                return string.Empty;
            }
        }
    }
}
