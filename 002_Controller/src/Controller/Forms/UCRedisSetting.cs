/*
 * Edits device settings held in Redis from a user control. Two buttons rebuild Redis data from XML
 * files next to the assembly: connection hashes go into database 0, and fixed-width point strings
 * go into database 2. A grid shows the "ip:port" entries of one hash in database 1, and its
 * context menu adds, deletes, saves or reloads them. The list behind the grid is rebuilt from
 * Redis after each change and is also handed to the add and template dialogs. The constructor that
 * takes a server loads the grid, then applies translated texts through reflection over this
 * control's fields.
 */
using Common;
using Controller.Forms.Common;
using Controller.Forms.Files;
using ControllerLib.Business.Convert;
using RedisService.DeviceItem;
using RedisService.Redis;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace Controller.Forms
{
    public partial class UCRedisSetting : UserControl
    {
        /// <summary>
        /// Name of the hash in database 1 whose fields are "ip:port" and whose values are
        /// "type,startStation,length". GetPortData parses this format and tsmiSavePort_Click writes
        /// it.
        /// </summary>
        private string portRedisKey = "PORT";

        public RedisServer RServer;
        /// <summary>
        /// Bound to dgvPort as its DataSource, so row i of the grid is portList[i]. GetPortData
        /// replaces it with a new instance, which is why dialogs get it again after each reload.
        /// </summary>
        List<Controller.Forms.Model.PortModel> portList = new List<Model.PortModel>();

        /// <summary>
        /// FrmControl
        /// </summary>
        private Control FrmControl;

        /// <summary>
        /// Leaves RServer null and the grid unloaded, so the menu and button handlers that call
        /// RServer end in their catch blocks.
        /// </summary>
        public UCRedisSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The server must be set before GetPortData reads database 1. Language setting comes last,
        /// so header and menu texts are translated on top of the designer defaults.
        /// </summary>
        public UCRedisSetting(RedisServer RServer)
        {
            InitializeComponent();
            this.RServer = RServer;
            GetPortData();
            SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);
        }

        /// <summary>
        /// Fully resets database 0 from DeviceParameter.xml and writes one hash per device, named
        /// by its Key, with twelve string fields.
        /// </summary>
        private void btnPLCConnection_Click(object sender, EventArgs e)
        {
            try
            {
                string path = Mtd.AssemblyDirectory + "\\DeviceParameter.xml";
                // A missing or malformed file throws here, before anything is removed. The
                // exception is logged and its message shown.
                List<DeviceConnect> list = XMLConvert.XMLFileConvertClass<List<DeviceConnect>>(path);

                //清空所有数据
                RServer.RemoveAllKey(Mtd.RedisIP, 0);
                //将数据写入
                var redisDB0 = RServer.GetDataBase(0);
                // Each field is written by its own call, so a failure partway leaves that device's
                // hash with only some fields and later devices unwritten.
                foreach (var item in list)
                {
                    redisDB0.UpdateHashValue(item.Key.ToString(), "Name", item.DeviceParameters.Name);
                    redisDB0.UpdateHashValue(item.Key.ToString(), "Model", item.DeviceParameters.Model.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "Protocol", item.DeviceParameters.Protocol.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "IP", item.DeviceParameters.IP);
                    redisDB0.UpdateHashValue(item.Key.ToString(), "Port", item.DeviceParameters.Port.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "StationNO", item.DeviceParameters.StationNO.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "PortName", item.DeviceParameters.PortName.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "BaudRate", item.DeviceParameters.BaudRate.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "Parity", item.DeviceParameters.Parity.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "DataBits", item.DeviceParameters.DataBits.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "StopBits", item.DeviceParameters.StopBits.ToString());
                    redisDB0.UpdateHashValue(item.Key.ToString(), "PlcModel", item.DeviceParameters.PlcModel.ToString());
                }

                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Builds the point table in database 2 from the DeviceService.xml entry whose Name is "1".
        /// Each device gets a fixed-width string under its Key, and SystemFlag devices also get a
        /// hash "H"+Key holding Value.
        /// </summary>
        private void btnPLCAddr_Click(object sender, EventArgs e)
        {
            try
            {
                string path = Mtd.AssemblyDirectory + "\\DeviceService.xml";
                List<DeviceService> list = XMLConvert.XMLFileConvertClass<List<DeviceService>>(path);

                // When no entry has Name "1", sList is null and the next line throws. The catch
                // block then shows the message and nothing is cleared.
                var sList = list.Where(w => w.Name == "1").FirstOrDefault();
                // The clear uses the IP and DB index read from that XML entry, while the writes
                // below always go to database 2.
                RServer.RemoveAllKey(sList.IP, sList.DBIndex);
                var redisDB2 = RServer.GetDataBase(2);

                //获取时间戳
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Milliseconds since 1970-01-01, computed from local DateTime.Now. One value is
                // used for every device written in this pass.
                long t = (long)ts.TotalMilliseconds;
                foreach (var group in sList.Groups)
                {
                    foreach (var device in group.Devices)
                    {
                        // Layout: three single digits "0","1","0", a SystemFlag digit, "0",
                        // DataType left-aligned to width 2, "0", two spaces, then Address,
                        // ComCode, ComAddr and PLCAddr each padded to 20, t padded to 13,
                        // ReadMillisecond padded to 7, and t twice more at 13. Widths are
                        // minimums, so longer values push later fields right. Example: SystemFlag
                        // true and DataType 3 start the string as "01010" + "3 " + "0" + "  ".
                        var str = string.Format("{0:0}{1:0}{2:0}{3:0}0{4,-2}0{5,-2}{6,-20}{7,-20}{8,-20}{9,-20}{10,-13}{11,-7}{12,-13}{13,-13}",
                            0, 1, 0, device.SystemFlag ? 1 : 0, device.DataType, ""
                            , device.Address, device.ComCode, device.ComAddr, device.PLCAddr
                            , t, device.ReadMillisecond, t, t);
                        redisDB2.UpdateStringValue(device.Key, str);

                        if (device.SystemFlag)
                        {
                            // The "H" prefix keeps the hash apart from the string stored under the
                            // bare key.
                            redisDB2.UpdateHashValue("H" + device.Key, "Value", device.Value);
                        }

                    }
                }
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds portList from the PORT hash and rebinds the grid. An empty or missing hash
        /// binds an empty list so old rows disappear.
        /// </summary>
        private void GetPortData()
        {
            try
            {
                portList = new List<Model.PortModel>();
                var redisDB1 = RServer.GetDataBase(1);
                var pNoList = redisDB1.GetHashALL(portRedisKey);
                if (pNoList == null || pNoList.Count <= 0)
                {
                    dgvPort.DataSource = portList;
                    return;
                }

                foreach (KeyValuePair<string, string> item in pNoList)
                {
                    Model.PortModel pm = new Model.PortModel();
                    // Fields with an empty name or value are skipped entirely.
                    if (!string.IsNullOrEmpty(item.Key) && !string.IsNullOrEmpty(item.Value))
                    {
                        // Example: field "a:502" gives IP "a" and Port "502". A field without ':'
                        // still adds a row, with IP and Port left unset.
                        string[] key = item.Key.Split(':');
                        if (key != null && key.Count() > 1)
                        {
                            pm.IP = key[0].Trim();
                            pm.Port = key[1].Trim();
                        }

                        // Example: value "T,1,8" gives PortType "T", start station 1 and length 8.
                        // With fewer than three parts those properties stay at their defaults.
                        string[] value = item.Value.Split(',');
                        if (value != null && value.Count() >= 3)
                        {
                            pm.PortType = value[0];
                            pm.DeviceStaNum = Convert.ToInt32(value[1]);
                            pm.DeviceLength = Convert.ToInt32(value[2]);

                        }

                        portList.Add(pm);
                    }
                }
                dgvPort.DataSource = portList;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

        #region 串口信息
        /// <summary>
        /// Gives the add dialog the shared list and this control's two overlap checks as delegates,
        /// then reloads from Redis once the modal dialog closes.
        /// </summary>
        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            try
            {
                frm_PortAdd frm = new frm_PortAdd();
                frm.portRedisKey = portRedisKey;
                frm.RServer = this.RServer;
                frm.portList = this.portList;
                frm.isDeviceStaNum = isDeviceStaNum;
                frm.isDeviceLength = isDeviceLength;
                frm.ShowDialog();
                GetPortData();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Deletes the PORT hash field for the first selected row. Right-click selection in
        /// dgvPort_CellMouseDown makes that the clicked row.
        /// </summary>
        private void tsmiDel_Click(object sender, EventArgs e)
        {
            try
            {
                if (RServer == null || dgvPort.SelectedRows == null || dgvPort.SelectedRows.Count <= 0)
                    return;
                string msg = Mtd.GetWordByCode("W0237", "确定删除");
                if (MessageBox.Show(msg, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

                // The field name is rebuilt as IP + ":" + Port, the same form GetPortData split it
                // from.
                string ip = dgvPort.SelectedRows[0].Cells["IP"].Value.ToString();
                string port = dgvPort.SelectedRows[0].Cells["Port"].Value.ToString();
                var redisDB1 = RServer.GetDataBase(1);


                redisDB1.DeleteHashValue(portRedisKey, ip + ":" + port);
                GetPortData();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

        private void tsmiAddTemple_Click(object sender, EventArgs e)
        {
            try
            {
                frm_PortTempleAdd frm = new frm_PortTempleAdd(portList);
                frm.RServer = this.RServer;
                frm.ShowDialog();
                GetPortData();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

        /// <summary>
        /// Removes the whole PORT hash after a warning, then opens the template dialog on the
        /// now-empty list.
        /// </summary>
        private void tsmiReTemple_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("该操作将清除所有键值,请慎重考虑.\r\n确定执行此操作?", "清除键值", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                    return;

                var redisDB1 = RServer.GetDataBase(1);
                redisDB1.DeleteAllHashValue(portRedisKey);
                // Reloading before the dialog is built replaces portList with a fresh empty
                // instance, so the dialog is not given the rows just deleted.
                GetPortData();

                frm_PortTempleAdd frm = new frm_PortTempleAdd(portList);
                frm.RServer = this.RServer;
                frm.ShowDialog();
                GetPortData();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }



        /// <summary>
        /// Checks every row against all the others first and writes to Redis only when no row
        /// conflicts. If any row conflicts, nothing is saved and every message is shown together.
        /// </summary>
        private void tsmiSavePort_Click(object sender, EventArgs e)
        {
            try
            {
                // Commits a cell still being edited into the bound PortModel, so the checks see
                // the typed value.
                this.Validate();
                // Selected cells draw with the selection colour and would hide the red marking set
                // below.
                dgvPort.ClearSelection();

                StringBuilder sb = new StringBuilder();
                bool f = true;
                for (int i = 0; i < portList.Count; i++)
                {
                    // Colours from an earlier failed save are reset first, so only current
                    // conflicts stay red.
                    dgvPort.Rows[i].Cells["DeviceStaNum"].Style.BackColor = Color.White;
                    dgvPort.Rows[i].Cells["DeviceLength"].Style.BackColor = Color.White;

                    Model.PortModel pm = portList[i];
                    // Rows are compared by reference, so each row is tested against every other
                    // row but not against itself.
                    List<Model.PortModel> addList = portList.Where(w => w != pm).ToList();

                    string isDeviceStaNumStr = isDeviceStaNum(addList, pm.IP, pm.PortType, pm.DeviceStaNum.ToString());
                    if (!string.IsNullOrEmpty(isDeviceStaNumStr))
                    {
                        dgvPort.Rows[i].Cells["DeviceStaNum"].Style.BackColor = Color.Red;
                        f = false;
                        sb.AppendLine(string.Format("[{0}:{1}{2}]", pm.IP, pm.Port, isDeviceStaNumStr));
                        // A row whose start already conflicts skips the length test, so at most
                        // one message is added per row.
                        continue;
                    }

                    // Checking each row in turn also catches a range that encloses another. For
                    // example, 1..30 against 10..19 is flagged on the 10..19 row, whose start 10
                    // lies inside 1..30.
                    string isDeviceLengthStr = isDeviceLength(addList, pm.IP, pm.PortType, pm.DeviceStaNum.ToString(), pm.DeviceLength.ToString());
                    if (!string.IsNullOrEmpty(isDeviceLengthStr))
                    {
                        dgvPort.Rows[i].Cells["DeviceLength"].Style.BackColor = Color.Red;
                        f = false;
                        sb.AppendLine(string.Format("[{0}:{1}{2}]", pm.IP, pm.Port, isDeviceLengthStr));
                    }
                }

                if (f)
                {
                    // Only overwrites fields. Hash fields with no matching row are left as they
                    // are.
                    var redisDB1 = RServer.GetDataBase(1);
                    foreach (Model.PortModel item in portList)
                    {
                        string key = item.IP + ":" + item.Port;
                        string value = item.PortType + "," + item.DeviceStaNum + "," + item.DeviceLength;

                        redisDB1.UpdateHashValue(portRedisKey, key, value);
                    }
                    MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
                }
                else
                {
                    MessageBox.Show(sb.ToString());
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }


        /// <summary>
        /// Returns a message when deviceStaNum falls within the station range of another entry with
        /// the same IP and PortType, or an empty string when it does not. Example: an entry with
        /// start 1 and length 10 covers 1..10, so start 5 conflicts and start 11 does not.
        /// </summary>
        private string isDeviceStaNum(List<Model.PortModel> pList, string ip, string portType, string deviceStaNum)
        {
            //是否开始设备号+长度的连续设备数量已有被设置过
            if (pList != null && pList.Count > 0)
            {
                var query = pList.Where(w => w.IP == ip && w.PortType == portType);
                if (query != null)
                {
                    var pmList = query.ToList();
                    foreach (var pm in pmList)
                    {
                        // Inclusive last station of the existing range. A length of 0 gives an end
                        // one below its start, so that entry matches nothing.
                        int num = pm.DeviceStaNum + pm.DeviceLength - 1;
                        if (pm.DeviceStaNum <= Convert.ToInt32(deviceStaNum) && Convert.ToInt32(deviceStaNum) <= num)
                        {
                            return "开始设备数已被设置过，请从新设置开始设备数";
                        }
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same matching as isDeviceStaNum, but it tests the new range's last station. Example:
        /// start 8, length 5 gives end 12, which falls inside an existing 10..19.
        /// </summary>
        private string isDeviceLength(List<Model.PortModel> pList, string ip, string portType, string deviceStaNum, string deviceLength)
        {
            //是否开始设备号+长度的连续设备数量已有被设置过
            if (pList != null && pList.Count > 0)
            {
                var query = pList.Where(w => w.IP == ip && w.PortType == portType);
                if (query != null)
                {
                    int num1 = Convert.ToInt32(deviceStaNum) + Convert.ToInt32(deviceLength) - 1;
                    var pmList = query.ToList();
                    foreach (var pm in pmList)
                    {
                        int num = pm.DeviceStaNum + pm.DeviceLength - 1;
                        if (pm.DeviceStaNum <= num1 && num1 <= num)
                        {
                            return "开始设备数+长度的连续设备数量已有被设置过，请从新设置长度";
                        }
                    }
                }
            }
            return string.Empty;
        }


        #endregion



        #region dgvPort
        /// <summary>
        /// Right-clicking a cell selects its row before the context menu opens, so delete acts on
        /// that row. A RowIndex of -1 is the header row and is ignored.
        /// </summary>
        private void dgvPort_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Right)
                {
                    if (e.RowIndex < 0) return;
                    dgvPort.ClearSelection();
                    dgvPort.Rows[e.RowIndex].Selected = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Handling this event replaces the grid's default error dialog with logging plus a message
        /// box, for example when a non-number reaches an int-bound cell.
        /// </summary>
        private void dgvPort_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Log.GetIns().WriteErrorLog(e.Exception);
            MessageBox.Show(e.Exception.Message);
        }

        /// <summary>
        /// Only DeviceStaNum and DeviceLength are editable, and both are text box columns, so the
        /// editing control is always a TextBox.
        /// </summary>
        protected virtual void dgvPort_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = Color.Aquamarine;
                TextBox control = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                // The grid reuses its editing control, so the handler is removed before it is
                // added to keep one subscription per control.
                control.KeyPress -= new KeyPressEventHandler(cotrolPort_KeyPress);
                control.KeyPress += new KeyPressEventHandler(cotrolPort_KeyPress);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }


        /// <summary>
        /// Character 8 is backspace. Any other key outside '0'..'9' is marked handled and never
        /// reaches the text box.
        /// </summary>
        private void cotrolPort_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                //允许输入数字和删除
                if (e.KeyChar != 8 && (e.KeyChar < '0' || e.KeyChar > '9'))
                {
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }


        #endregion



        #region 多语言

        /// <summary>
        /// Stores the control whose Name keys the mapping lookups and whose fields ChgLang2
        /// reflects over. Any missing dictionary, language, table or mapping returns early and
        /// leaves the designer texts as they are.
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language,
         List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            try
            {
                FrmControl = control;
                //1.如果没有语言信息则直接返回
                if (multilingual == null || multilingual.Count <= 0) return;
                //2.如果不包含要设置的语言则直接不变更
                if (!multilingual.ContainsKey(language)) return;
                ///3.取得界面Controls里面所有要变更的文言
                Hashtable hTable = multilingual[language];
                if (hTable == null || hTable.Count <= 0) return;
                if (listWordLangMapping == null || listWordLangMapping.Count <= 0) return;
                SetLanguage(control, language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Runs both passes: control texts first, then context menu and status strip items reached
        /// through fields.
        /// </summary>
        private void SetLanguage(System.Windows.Forms.Control ctrl, string language,
            List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
            }

        }

        /// <summary>
        /// set Control language
        /// </summary>
        /// <param name="ctl">form</param>
        /// <param name="language">language</param>
        private void ChgLang(Control ctl, string language,
            List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Every lookup pairs FrmControl.Name, "UCRedisSetting" here, with the control's own
            // Name.
            string wordCode = string.Empty;
            string wordText = string.Empty;
            string FormName = string.Empty;
            FormName = FrmControl.Name;
            wordCode = ctl.Name;
            wordText = GetWordTextByFormControlName(FormName, wordCode, language, listWordLangMapping, hTable);
            // An empty lookup result keeps the existing text, so untranslated controls keep their
            // designer text.
            ctl.Text = string.IsNullOrEmpty(wordText) ? ctl.Text : wordText;

            // Type checks match exact types, so subclasses of Label, Button, CheckBox or
            // DataGridView are handled only by the recursive call. Translated text turns each
            // literal backslash-r-backslash-n sequence into a real line break.
            foreach (object c in ctl.Controls)
            {
                ///If Type is Label
                if (c.GetType() == typeof(Label))
                {
                    wordCode = ((Label)c).Name;
                    wordText = GetWordTextByFormControlName(FormName, wordCode, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordText))
                    {
                        wordText = wordText.Replace(@"\r\n", "\r\n");
                        ((Label)c).Text = wordText;
                    }
                }
                ///If Type is Button
                else if (c.GetType() == typeof(Button))
                {
                    wordCode = ((Button)c).Name;
                    wordText = GetWordTextByFormControlName(FormName, wordCode, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordText))
                    {
                        wordText = wordText.Replace(@"\r\n", "\r\n");
                        ((Button)c).Text = wordText;
                    }
                }
                ///If Type is DataGridView
                else if (c.GetType() == typeof(DataGridView))
                {
                    // Grid columns are looked up by column Name, for example "IP" or
                    // "DeviceStaNum", and only their header text changes.
                    foreach (DataGridViewColumn column in ((DataGridView)c).Columns)
                    {
                        wordCode = column.Name;
                        wordText = GetWordTextByFormControlName(FormName, wordCode, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(wordText))
                        {
                            wordText = wordText.Replace(@"\r\n", "\r\n");
                            column.HeaderText = wordText;
                        }
                    }
                }
                else if (c.GetType() == typeof(CheckBox))
                {
                    wordCode = ((CheckBox)c).Name;
                    wordText = GetWordTextByFormControlName(FormName, wordCode, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(wordText))
                    {
                        wordText = wordText.Replace(@"\r\n", "\r\n");
                        ((CheckBox)c).Text = wordText;
                    }
                }

                // Recursion reaches nested controls, such as the buttons inside groupBox2, and
                // sets each child's own text through the lookup at the top.
                ChgLang((Control)c, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// Set Menu/Status/Toolbar Strit Language
        /// </summary>
        /// <param name="language"></param>
        private void ChgLang2(string language,
            List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // The designer fields are private instance fields, so this finds cmsPort. Fields are
            // matched on the type's simple name.
            FieldInfo[] fields = this.FrmControl.GetType().GetFields(System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance);
            string wordCode;
            ContextMenuStrip mStrip;
            StatusStrip sStrip;
            for (int i = 0; i < fields.Length; i++)
            {
                switch (fields[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        {
                            mStrip = (ContextMenuStrip)fields[i].GetValue(this.FrmControl);
                            // Each item is cast to ToolStripMenuItem, and all five items in
                            // cmsPort are of that type.
                            foreach (ToolStripMenuItem item in mStrip.Items)
                            {
                                wordCode = GetWordTextByFormControlName(this.FrmControl.Name, item.Name, language, listWordLangMapping, hTable);
                                if (!string.IsNullOrEmpty(wordCode))
                                {
                                    item.Text = wordCode.Replace(@"\r\n", "\r\n");
                                }
                            }
                        }
                        break;
                    case "StatusStrip":
                        {
                            sStrip = (StatusStrip)fields[i].GetValue(this.FrmControl);
                            foreach (object controlItem in sStrip.Items)
                            {
                                if (controlItem.GetType() == typeof(ToolStripStatusLabel))
                                {
                                    ToolStripStatusLabel tsl = (ToolStripStatusLabel)controlItem;
                                    wordCode = GetWordTextByFormControlName(this.FrmControl.Name, tsl.Name, language, listWordLangMapping, hTable);
                                    tsl.Text = string.IsNullOrEmpty(wordCode) ? tsl.Text : wordCode;
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the first mapping for this form and control name, then reads its WordCode from the
        /// language table. An empty string means no translation, and callers then keep the current
        /// text.
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language,
            List<global::FrmTemp.WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null) return string.Empty;
                var controlModel = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                if (controlModel != null)
                {
                    return (hTable.ContainsKey(controlModel.WordCode)) && hTable[controlModel.WordCode] != null ? hTable[controlModel.WordCode].ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex);
                return string.Empty;
            }
        }


        #endregion

    }
}
