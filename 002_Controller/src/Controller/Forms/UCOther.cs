/*
 * Shows a grid of parameters gathered from two sources, a Redis group and an OPC UA group, lets
 * the user edit them and save them back, and relabels itself from language tables. The argument
 * constructor localizes the control and builds the OPC group from items of the server group
 * "PropertyParameter" whose ClientHandle lies strictly between 100 and 10000. Binding then fills
 * otherDt with Redis rows followed by OPC rows and starts a read through VOTher. Both read
 * callbacks write scaled values into otherDt on the UI thread. SetParameter scales the values back
 * to integers and writes handles below 1000 to Redis and the rest to OPC, and the two write
 * callbacks share isRedisWrite and isPLCWrite so that the success message appears only after both
 * sides report success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Opc.Ua.Reference.Client;
using Opc.Ua.Reference.Client.Device;
using RedisService.DeviceItem;
using RedisService.Redis;
using FilesOperation;
using Controller.BLL;
using Controller.Forms.Common;
using Common;
using FrmTemp;
using System.Reflection;

namespace Controller.Forms
{
    public partial class UCOther : UserControl
    {
        /// <summary>
        /// Redis connection whose CreateGroup builds redisGroupP in Binding.
        /// </summary>
        public RedisDatabaseEx redisDbEx;
        /// <summary>
        /// Stays null until Binding finds a non-empty "PropertyParameter" device list; while null,
        /// VOTher and SetParameter skip Redis through ?., and SetParameter treats the Redis side as
        /// already written.
        /// </summary>
        private RedisGroup redisGroupP = null;//Redis数据组
        protected Opc.Ua.Reference.Client.Device.Server OpcServer { get; set; }
        /// <summary>
        /// Created in InitOpcGroup only when OpcServer is not null; every OPC-side use checks it
        /// for null first.
        /// </summary>
        protected Opc.Ua.Reference.Client.IOpcuaGroup OpcGroup { get; set; }

        /// <summary>
        /// Devices of the Redis group "PropertyParameter" with Num 0; VOTher and SetParameter look
        /// up rows whose handle is below 1000 here by ClientHandle.
        /// </summary>
        private List<Device> otherDevice = null;
        /// <summary>
        /// 其他参数数据
        /// </summary>
        public List<DeviceService> deviceServices = new List<DeviceService>();
        /// <summary>
        /// Rows hold ClientHandle, Description, DecimalDigit and Value, matching the
        /// DataPropertyName of the columns built in InitializeComponent; it stays null until
        /// Binding runs, and Binding runs only from InitOpcGroup.
        /// </summary>
        private DataTable otherDt = null;//其他设定数据源

        /// <summary>
        /// Used once, in InitOpcGroup, to create OpcGroup.
        /// </summary>
        private Opc.Ua.Reference.Client.IOpcuaSession OpcuaSession = null;

        /// <summary>
        /// Reset by SetParameter and set by the two write callbacks; each callback shows success
        /// only when the other side's flag is already true.
        /// </summary>
        private bool isRedisWrite = false;
        private bool isPLCWrite = false;

        /// <summary>
        /// Without sources no group is created and the grid stays unbound.
        /// </summary>
        public UCOther()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The fields must be assigned before InitOpcGroup, which reads OpcServer and OpcuaSession
        /// and, through Binding, deviceServices and redisDbEx.
        /// </summary>
        public UCOther(List<DeviceService> deviceServices, RedisDatabaseEx redisDbEx, Opc.Ua.Reference.Client.IOpcuaSession OpcuaSession, Server OpcServer)
        {
            InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            this.OpcuaSession = OpcuaSession;
            this.OpcServer = OpcServer;
            // When OpcServer is null this still localizes but never calls Binding, so otherDt
            // stays null and the Load read returns at its DataSource check.
            InitOpcGroup();
            this.Load += (s, e) => VOTher();   //控件建好后再读一次: 建好前读完的值显示不了
        }

        /// <summary>
        /// 初始化OPCUA数据组
        /// </summary>
        private void InitOpcGroup()
        {
            // 设置语言
            SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);


            // Localization above runs in every case; group creation and Binding need OpcServer.
            if (OpcServer != null)
            {
                // Takes the first group named "PropertyParameter"; if none exists group2 stays
                // empty and an OPC group with no items is still created.
                Opc.Ua.Reference.Client.Device.Group group = OpcServer.Groups.Where(n => n.Name == "PropertyParameter").FirstOrDefault();
                Opc.Ua.Reference.Client.Device.Group group2 = new Opc.Ua.Reference.Client.Device.Group();
                group2.Items = new List<Opc.Ua.Reference.Client.Device.Item>();
                if (group != null && group.Items != null)
                {
                    foreach (var item in group.Items)
                    {
                        // Bounds are exclusive, so handles 101 through 9999 pass, the same window
                        // Binding applies to Redis devices.
                        if (item.ClientHandle > 100 && item.ClientHandle < 10000)
                        {
                            group2.Items.Add(item);
                        }
                    }
                }


                // group2 and its Items are assigned just above, so this test always passes once
                // OpcServer is set.
                if (group2 != null && group2.Items != null)
                {
                    OpcGroup = OpcuaSession.CreateGroup(group2);
                    // Handlers are attached before Binding, whose VOTher call issues the first
                    // reads.
                    OpcGroup.AsyncReadComplete += OpcGroup_AsyncReadComplete;
                    OpcGroup.AsyncWriteComplete += OpcGroup_AsyncWriteComplete;
                    Binding();
                }
            }

        }

        /// <summary>
        /// 写值完成事件
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void OpcGroup_AsyncWriteComplete(Opc.Ua.Reference.Client.Device.Item[] ItemValues, object requestHandle)
        {
            // The first failed item shows the error, logs its Path and returns before isPLCWrite
            // is set, so neither callback will report success for this save.
            try
            {
                foreach (Opc.Ua.Reference.Client.Device.Item opcItem in ItemValues)
                {
                    if (!opcItem.ResultID)
                    {
                        string ErrorMessage = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        MessageBox.Show(ErrorMessage);
                        FilesOperation.Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + opcItem.Path }, FilesOperation.Log.LogType.ReadWriteOutReg);
                        return;
                    }
                }

                // If Redis already reported success, or there is no Redis group because
                // SetParameter then presets isRedisWrite, this callback finishes last and shows
                // the message; otherwise the Redis callback shows it. Only the Redis callback
                // starts a re-read.
                isPLCWrite = true;
                if (isRedisWrite)
                {
                    MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
                }

            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// 完成读取的时候触发
        /// </summary>
        /// <param name="ItemValues">读取后的OpcGroup.Items</param>
        /// <param name="requestHandle">请求句柄。这个因为是异步的，所以AsyncRead(Item[] item, object requestHandle)的requestHandle，就会被放在这个AsyncReadCompleteEventHandler中返回，主要是用于验证对应起来的。</param> 
        private void OpcGroup_AsyncReadComplete(Opc.Ua.Reference.Client.Device.Item[] ItemValues, object requestHandle)
        {
            try
            {
                // Before the grid has a handle, Invoke cannot reach the UI thread, so the result
                // is dropped and the Load handler reads again.
                if (!this.dgvOther.IsHandleCreated) return;
                // Invoke blocks until the UI thread has updated otherDt, so rows are never changed
                // from the callback's thread.
                this.Invoke(new Action(() =>
                {

                    foreach (DataRow row in otherDt.Rows)
                    {
                        // DataTable数据更新
                        foreach (var item in ItemValues)
                        {
                            // Each row is compared with every returned item, so all rows sharing a
                            // handle receive the value.
                            if (Convert.ToInt32(row["ClientHandle"]) == item.ClientHandle)
                            {
                                // Raw values are divided by 10^DecimalDigit: raw 1234 with
                                // DecimalDigit 2 shows "12.34"; a failed read shows "0".
                                if (item.ResultID) row["Value"] = Convert.ToString(Convert.ToDouble(item.Value) / (Math.Pow(10, item.DecimalDigit)));
                                else row["Value"] = "0";
                            }
                        }
                    }
                    //赋值Datagridview刷新数据
                    dgvOther.DataSource = otherDt;
                }));

            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void Binding()
        {
            try
            {

                // Only the first DeviceService's Groups are used; returning here leaves otherDt
                // null, so VOTher never reads.
                List<RedisService.DeviceItem.Group> group = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (group == null || group.Count <= 0) return;
                int MachineNum = Mtd.MachineNum();
                //创建表格数据
                otherDt = new DataTable();
                // Column names must match the DataPropertyName values of the grid columns, because
                // AutoGenerateColumns is turned off below.
                otherDt.Columns.Add("ClientHandle", System.Type.GetType("System.Int32"));
                otherDt.Columns.Add("Description", typeof(String));
                otherDt.Columns.Add("DecimalDigit", System.Type.GetType("System.Int32"));
                otherDt.Columns.Add("Value", typeof(String));

                // First group named "PropertyParameter" with Num 0; ?. leaves otherDevice null
                // when none matches, which skips the Redis block.
                otherDevice = group.Where(w => w.Name == "PropertyParameter" && w.Num == 0).Select(s => s.Devices).FirstOrDefault()?.ToList();
                //创建数据组
                if (otherDevice != null && otherDevice.Count > 0)
                {
                    // Same exclusive 100 to 10000 window as the OPC filter in InitOpcGroup.
                    var redisP = otherDevice.Where(w => w.ClientHandle > 100 && w.ClientHandle < 10000).ToList();
                    foreach (var item in redisP)
                    {
                        DataRow dr = otherDt.NewRow();
                        dr["ClientHandle"] = item.ClientHandle;
                        dr["DecimalDigit"] = item.DecimalDigit;

                        // The raw stored value is shown unscaled until the first read callback
                        // replaces it with the scaled value.
                        if (item.Value != null)
                            dr["Value"] = item.Value;
                        else
                            dr["Value"] = 0;

                        if (!string.IsNullOrEmpty(item.LanguageCode))
                        {
                            // The fallback is empty, so a missing translation keeps the device's
                            // own Description.
                            string dynDescription = Mtd.GetWordByCode(item.LanguageCode, "");
                            dr["Description"] = string.IsNullOrWhiteSpace(dynDescription) ? item.Description : dynDescription;
                        }
                        else
                        {
                            dr["Description"] = item.Description;
                        }

                        otherDt.Rows.Add(dr);
                    }

                    // The group is built from the filtered list, so Redis reads and writes cover
                    // only these handles.
                    redisGroupP = redisDbEx.CreateGroup(redisP, null);

                    redisGroupP.AsyncReadComplete += RedisGroupP_AsyncReadComplete;
                    redisGroupP.AsyncWriteComplete += RedisGroupP_AsyncWriteComplete;

                    // Runs after the rows are added, so it changes Description on the Device
                    // objects, not the text already in otherDt.
                    SetLanguage(redisP);
                }


                // Appends OPC rows after the Redis rows; a handle present in both sources yields
                // two rows.
                LoadData("Parameter");

                // Set before DataSource so the grid keeps only its four predefined columns.
                dgvOther.AutoGenerateColumns = false;
                dgvOther.DataSource = otherDt;

                //开始实时刷新数据
                VOTher();
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.ReadWriteOutReg);
            }
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData(string GroupName)
        {
            try
            {
                // otherDt must already exist, so this is only called from Binding after the table
                // is created.
                if (OpcGroup != null && OpcGroup.Items != null)
                {
                    // "Parameter" is the only name handled; any other name adds no rows.
                    switch (GroupName)
                    {
                        case "Parameter":
                            foreach (var item in OpcGroup.Items)
                            {
                                DataRow dr = otherDt.NewRow();
                                dr["ClientHandle"] = item.ClientHandle;
                                dr["DecimalDigit"] = item.DecimalDigit;

                                // As in Binding, the value stays unscaled until a read callback
                                // updates it.
                                if (item.Value != null)
                                    dr["Value"] = item.Value;
                                else
                                    dr["Value"] = 0;

                                if (!string.IsNullOrEmpty(item.LanguageCode))
                                {
                                    string dynDescription = Mtd.GetWordByCode(item.LanguageCode, "");
                                    dr["Description"] = string.IsNullOrWhiteSpace(dynDescription) ? item.Description : dynDescription;
                                }
                                else
                                {
                                    dr["Description"] = item.Description;
                                }

                                otherDt.Rows.Add(dr);
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// Redis异步写的回调事件
        /// </summary>
        /// <param name="ItemValues">The item values.</param>
        /// <param name="requestHandle">The request handle.</param>
        private void RedisGroupP_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // The first item whose ResultID is not Success shows the error, logs its Address
                // and returns without setting isRedisWrite.
                foreach (Device opcItem in ItemValues)
                {
                    if (opcItem.ResultID != OperationEnum.Success)
                    {
                        string ErrorMessage = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        MessageBox.Show(ErrorMessage);
                        FilesOperation.Log.GetIns().WriteReadmeLog(new System.Collections.ArrayList() { "系统参数设置错误:" + opcItem.Address }, FilesOperation.Log.LogType.ReadWriteOutReg);
                        return;
                    }
                }

                // When OPC already succeeded this callback finishes last: it re-reads both sources
                // so the grid shows what was stored, then shows success.
                isRedisWrite = true;
                if (isPLCWrite)
                {
                    VOTher();
                    MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// redis的异步读的回调事件 
        /// </summary>
        /// <param name="ItemValues"></param>
        /// <param name="requestHandle"></param>
        private void RedisGroupP_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Same handle guard as the OPC read callback; the Load handler repeats a read
                // dropped here.
                if (!this.dgvOther.IsHandleCreated) return;
                this.Invoke(new Action(() =>
                {

                    foreach (DataRow row in otherDt.Rows)
                    {
                        // DataTable数据更新
                        foreach (var item in ItemValues)
                        {
                            if (Convert.ToInt32(row["ClientHandle"]) == item.ClientHandle)
                            {
                                // Same scaling as the OPC callback: raw "250" with DecimalDigit 1
                                // shows "25".
                                if (item.ResultID == OperationEnum.Success)
                                    row["Value"] = Convert.ToString(Convert.ToDouble(item.Value) / (Math.Pow(10, item.DecimalDigit)));
                                else
                                    row["Value"] = "0";
                            }
                        }
                    }
                    //赋值Datagridview刷新数据
                    dgvOther.DataSource = otherDt;
                }));

            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// Issues one asynchronous read to each source; results arrive in the two AsyncReadComplete
        /// handlers, which fill otherDt.
        /// </summary>
        private void VOTher()
        {

            // DataSource is set only at the end of Binding, so earlier calls, including the Load
            // handler when Binding never ran, do nothing.
            if (dgvOther.DataSource == null) return;

            List<Device> redisDevice = new List<Device>();
            List<Opc.Ua.Reference.Client.Device.Item> opcDevice = new List<Opc.Ua.Reference.Client.Device.Item>();
            foreach (DataRow row in otherDt.Rows)
            {
                // DataTable数据更新
                if (Convert.ToInt32(row["ClientHandle"]) < 1000)
                {
                    Device device = otherDevice.Where(w => w.ClientHandle == Convert.ToInt32(row["ClientHandle"])).FirstOrDefault();
                    redisDevice.Add(device);
                }
                else
                {
                    if (OpcGroup != null && OpcGroup.Items != null)
                    {
                        Opc.Ua.Reference.Client.Device.Item item = OpcGroup.Items.Where(w => w.ClientHandle == Convert.ToInt32(row["ClientHandle"])).FirstOrDefault();
                        opcDevice.Add(item);
                    }
                }
            }

            // The Redis read asks only for the devices collected from the rows.
            redisGroupP?.AsynRead(redisDevice);

            if (OpcGroup != null)
            {
                // The OPC read asks for every item in OpcGroup.Items with request handle 0.
                List<Opc.Ua.Reference.Client.Device.Item> itemValues = OpcGroup.Items;
                OpcGroup.AsyncRead(itemValues.ToArray(), 0);
            }
        }

        /// <summary>
        ///  设置表格栏语言
        ///  当放在更新页面回调中，会导致线程锁死
        /// </summary>
        public void SetLanguage(List<Device> devices)
        {
            // A null or empty list returns at once, and null entries are skipped.
            if (devices == null || !(devices.Count > 0)) return;
            foreach (var model in devices)
            {
                if (model == null)
                {
                    continue;
                }
                // 根据参数的多语言代码获取多语言字符串
                if (!string.IsNullOrEmpty(model.LanguageCode))
                {
                    string word = Mtd.GetWordByCode(model.LanguageCode, "");
                    // Only a non-empty translation overwrites Description, on the same Device
                    // objects held by otherDevice and the Redis group.
                    if (!string.IsNullOrEmpty(word)) model.Description = word;
                }
            }
        }

        private void tsmiSave2_Click(object sender, EventArgs e)
        {
            // The save menu item only delegates; all conversion and sending happen in
            // SetParameter.
            SetParameter();
        }

        /// <summary>
        /// 恢复默认设置
        /// </summary>
        private void tsmiDefaults_Click(object sender, EventArgs e)
        {
            // B_SystemConfig loads the defaults stored under "OtherSystemParameter" directly into
            // the grid; nothing is sent until the user saves.
            try
            {
                Controller.BLL.B_SystemConfig bLL = new B_SystemConfig();
                bLL.ReadXmlDefaultParameter("OtherSystemParameter", this.dgvOther);
                // Ends any cell edit still open after the defaults are loaded.
                this.dgvOther.EndEdit();
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// Converts each row back to a raw integer and sends one asynchronous write per source;
        /// success is judged by the two write callbacks.
        /// </summary>
        private void SetParameter()
        {
            //读数据
            try
            {
                // Commits the cell being edited so its text is in otherDt before the loop reads
                // it.
                dgvOther.EndEdit();
                // With no Redis group no Redis callback will arrive, so that side counts as done
                // and the OPC callback alone can report success.
                isRedisWrite = redisGroupP == null;
                isPLCWrite = false;

                List<Device> redisDevice = new List<Device>();
                List<Opc.Ua.Reference.Client.Device.Item> opcDevice = new List<Opc.Ua.Reference.Client.Device.Item>();
                foreach (DataRow row in otherDt.Rows)
                {
                    // DataTable数据更新
                    if (Convert.ToInt32(row["ClientHandle"]) < 1000)
                    {
                        Device device = otherDevice.Where(w => w.ClientHandle == Convert.ToInt32(row["ClientHandle"])).FirstOrDefault();

                        // Inverse of the read scaling: "12.34" with DecimalDigit 2 gives 1234,
                        // stored as "1234". Convert.ToUInt32 rounds to the nearest integer and
                        // throws OverflowException when the rounded value is negative or above
                        // UInt32.MaxValue; the catch logs it and neither write below is sent.
                        device.Value = Convert.ToUInt32(Convert.ToDouble(row["Value"]) * (Math.Pow(10, Convert.ToDouble(row["DecimalDigit"])))).ToString();
                        redisDevice.Add(device);
                    }
                    else
                    {
                        if (OpcGroup != null && OpcGroup.Items != null)
                        {
                            Opc.Ua.Reference.Client.Device.Item item = OpcGroup.Items.Where(w => w.ClientHandle == Convert.ToInt32(row["ClientHandle"])).FirstOrDefault();
                            // Items with Byte 2 get an int, others a short, both from Math.Round
                            // of value times 10^DecimalDigit, e.g. "1.5" with DecimalDigit 1 gives
                            // 15; Math.Round rounds halves to even by default.
                            if (item.Byte == 2)
                            {
                                item.Value = (int)Math.Round(Convert.ToDouble(row["Value"]) * (Math.Pow(10, Convert.ToDouble(row["DecimalDigit"]))));
                            }
                            else
                            {
                                item.Value = (short)Math.Round(Convert.ToDouble(row["Value"]) * (Math.Pow(10, Convert.ToDouble(row["DecimalDigit"]))));
                            }
                            // The new Value is set on the Item objects inside OpcGroup.Items
                            // themselves, so the group holds the edited values before the write
                            // completes.
                            opcDevice.Add(item);
                        }
                    }
                }
                // The two writes run independently, and their callbacks may finish in either
                // order.
                redisGroupP?.AsyncWrite(redisDevice);

                if (OpcGroup != null)
                {
                    // 2000 is the request handle passed back to OpcGroup_AsyncWriteComplete, which
                    // does not read it.
                    OpcGroup.AsyncWrite(opcDevice.ToArray(), 2000);

                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// The grid reuses its editing control, so the handler is removed before being added to
        /// keep one subscription. The cast assumes the editing control is a TextBox, as it is for
        /// text box columns; a failed cast is only logged.
        /// </summary>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                // Marks the cell being edited with a distinct colour.
                e.CellStyle.BackColor = Color.Aquamarine;
                //把输入文本框的OnKeyPress事件与cotrol_KeyPress绑定
                TextBox textBox = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                textBox.KeyPress -= cotrol_KeyPress;
                textBox.KeyPress += cotrol_KeyPress;
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// Characters up to 31 are control keys such as Backspace and always pass. A printable
        /// non-digit is refused unless it is a '.' and the text has none yet; a digit is refused
        /// once four or more characters follow the '.'. E.g. with "3.1415" typing 9 is refused. The
        /// check looks at the whole text, not the caret, and a minus sign can never be typed.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if ((e.KeyChar < 48 || e.KeyChar > 57) && e.KeyChar > 31)
                {
                    if (e.KeyChar == '.')
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                            e.Handled = true;
                    }
                    else
                        e.Handled = true;
                }
                else
                {
                    if (e.KeyChar > 31)
                    {
                        e.Handled = false;
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                        {
                            if ((((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1)).Length >= 4)
                                e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                global::Common.Log.GetIns().WriteErrorLog(ex, global::Common.Log.LogType.ReadWriteOutReg);
            }
        }

        private void dgvOther_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling DataError replaces the grid's default error dialog with the exception's
            // message.
            MessageBox.Show(e.Exception.Message);
        }


        /// <summary>
        /// Root control recorded by SetFormLanguage; ChgLang uses its Name as the form name for
        /// every lookup and ChgLang2 reflects over its fields, so SetFormLanguage must set it
        /// first.
        /// </summary>
        Control FrmControl;
        /// <summary>
        /// Each guard returns quietly and leaves the existing text: no tables, no table for this
        /// language, an empty table, or no mappings.
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            //查询所有显示名(DataGridView标题、GroupBox的标题，CheckBox的名字、Button的名字、同一Tab中的其他显示名称等) 
            try
            {
                FrmControl = control;

                if (multilingual == null || multilingual.Count <= 0) return;
                if (!multilingual.ContainsKey(language)) return;
                Hashtable wordLanguageHashTable = multilingual[language];
                if (wordLanguageHashTable == null || wordLanguageHashTable.Count <= 0) return;
                if (listWordLangMapping == null || listWordLangMapping.Count <= 0)
                {
                    return;
                }

                SetLanguage(control, language, listWordLangMapping, wordLanguageHashTable);
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.ReadWriteOutReg);
            }

        }

        /// <summary>
        /// Controls are translated before the menus; an exception in either is logged and ends the
        /// pass.
        /// </summary>
        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                // 修改控件名称
                ChgLang(ctrl, language, listWordLangMapping, hTable);

                // 修改右键菜单
                ChgLang2(language, listWordLangMapping, hTable);


            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.ReadWriteOutReg);
            }
        }

        /// <summary>
        /// Translates the control passed in, then each child whose exact type is Label, Button,
        /// DataGridView or CheckBox, and visits every child recursively. GetType() equality means
        /// subclasses of these types are not matched by the branches.
        /// </summary>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            string name = string.Empty;
            string resultName = string.Empty;
            string strFormName = string.Empty;
            strFormName = FrmControl.Name;
            name = ctl.Name;
            resultName = GetWordTextByFormControlName(strFormName, name, language, listWordLangMapping, hTable);
            // An empty result keeps the current text; unlike the children, the root text gets no
            // "\\r\\n" conversion.
            ctl.Text = string.IsNullOrEmpty(resultName) ? ctl.Text : resultName;

            foreach (Control c in ctl.Controls)
            {
                if (c.GetType() == typeof(Label))
                {
                    name = ((Label)c).Name;
                    resultName = GetWordTextByFormControlName(strFormName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(resultName))
                    {
                        // Translations store a line break as backslash, r, backslash, n; this
                        // turns it into a real CR LF.
                        resultName = resultName.Replace("\\r\\n", "\r\n");
                        ((Label)c).Text = resultName;
                    }
                }
                else if (c.GetType() == typeof(Button))
                {
                    name = ((Button)c).Name;
                    resultName = GetWordTextByFormControlName(strFormName, name, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(resultName))
                    {
                        resultName = resultName.Replace("\\r\\n", "\r\n");
                        ((Button)c).Text = resultName;
                    }
                }
                else if (c.GetType() == typeof(DataGridView))
                {
                    foreach (DataGridViewColumn column in ((DataGridView)c).Columns)
                    {
                        // Columns are looked up by column Name, e.g. "Value5", not by header text.
                        name = column.Name;
                        resultName = GetWordTextByFormControlName(strFormName, name, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(resultName))
                        {
                            resultName = resultName.Replace("\\r\\n", "\r\n");
                            column.HeaderText = resultName;
                        }
                    }
                }
                else if (c.GetType() == typeof(CheckBox))
                {
                    name = ((CheckBox)c).Name;
                    resultName = GetWordTextByFormControlName(strFormName, name, language, listWordLangMapping, hTable);

                    if (!string.IsNullOrEmpty(resultName))
                    {
                        resultName = resultName.Replace("\\r\\n", "\r\n");
                        ((CheckBox)c).Text = resultName;
                    }

                }
                // Recursion runs for every child, whether or not it matched a type above.
                ChgLang(c, language, listWordLangMapping, hTable);
            }
        }
        /// <summary>
        /// Reflects over instance non-public fields of FrmControl's runtime type and matches them
        /// by type name, so only fields typed exactly ContextMenuStrip or StatusStrip are handled;
        /// for this control the protected contextMenuSave is found.
        /// </summary>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            FieldInfo[] fieldInfos = FrmControl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            string resultName = string.Empty;
            for (int i = 0; i < fieldInfos.Length; i++)
            {
                switch (fieldInfos[i].FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip contextMenuStrip = (ContextMenuStrip)fieldInfos[i].GetValue(FrmControl);
                        foreach (ToolStripMenuItem item in contextMenuStrip.Items)
                        {
                            // Each menu item is looked up by its Name, e.g. "tsmiSave2".
                            resultName = GetWordTextByFormControlName(FrmControl.Name, item.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(resultName))
                            {
                                item.Text = resultName.Replace("\\r\\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip statusStrip = (StatusStrip)fieldInfos[i].GetValue(FrmControl);
                        foreach (var item in statusStrip.Items)
                        {
                            // Only ToolStripStatusLabel items on a status strip are translated;
                            // other strip items keep their text.
                            if (item.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel StripStatusLabel = (ToolStripStatusLabel)item;
                                resultName = GetWordTextByFormControlName(FrmControl.Name, StripStatusLabel.Name, language, listWordLangMapping, hTable);
                                StripStatusLabel.Text = string.IsNullOrEmpty(resultName) ? StripStatusLabel.Text : resultName;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the first mapping with matching form and control name and returns its WordCode's
        /// text from hTable. Empty means no mapping, no entry or a null entry, and callers treat
        /// empty as keep the current text; exceptions are logged and also give empty.
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            try
            {
                if (listWordLangMapping == null)
                {
                    return string.Empty;
                }
                WordLangMappingModel model = listWordLangMapping.Find(o => (o.FormName == formName && o.ControlName == ControlName));
                if (model != null)
                {
                    return hTable.ContainsKey(model.WordCode) && hTable[model.WordCode] != null ? hTable[model.WordCode].ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception e)
            {
                global::Common.Log.GetIns().WriteErrorLog(e, global::Common.Log.LogType.ReadWriteOutReg);
                return string.Empty;
            }
        }
    }
}
