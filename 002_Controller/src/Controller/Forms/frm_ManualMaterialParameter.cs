/*
 * Shows and edits manual metering parameters for a set of buckets, one grid row per bucket listed
 * in the "Manual" configuration entry. Load builds the row table and collects six devices per
 * bucket from the SetBucket groups numbered 19 to 24. It shifts each group's ClientHandle by 0,
 * 30, 60, 90, 120 or 150, so one handle identifies both the bucket and the parameter. Reads arrive
 * in RedisGroupDevice_AsyncReadComplete, which scales raw integers into decimals and copies them
 * into the table. Saving runs the other way: GetTableValue copies cells into the devices,
 * cmsSave_Click validates them, and WriteDeviceList scales back to integers and writes, after
 * which a successful write triggers a fresh read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ComponentParts;
using System.Drawing;
using RedisService;
using RedisService.DeviceItem;
using RedisService.Redis;

namespace Controller.Forms
{
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M075")]
    public partial class frm_ManualMaterialParameter : FrmTemp
    {

        /// <summary>
        /// Row source for the grid: one row per configured bucket, with TankNo as the numeric key
        /// used to match devices. Every parameter cell is a string, so user input stays as typed
        /// until it is converted on save.
        /// </summary>
        System.Data.DataTable paramDt;

        /// <summary>
        /// Every device this form reads and writes, across all six parameters. ClientHandle holds
        /// the bucket number plus the parameter's offset, so bucket 5's Speed3 device has handle
        /// 35. The same list goes to both read and write, and Value holds display decimals at one
        /// time and scaled raw integers at another.
        /// </summary>
        List<Device> deviceList = new List<Device>();

        /// <summary>
        /// Bucket numbers as text from the comma-separated "Manual" entry, for example "1,5,12".
        /// Each entry must parse as an integer, or Load stops in its catch.
        /// </summary>
        List<string> bucketList = new List<string>();

        /// <summary>
        /// Group built from deviceList. Its completion events are the only route by which read
        /// values reach the table and write results reach the user.
        /// </summary>
        RedisGroup redisGroupDevice;

        public frm_ManualMaterialParameter()
        {
            InitializeComponent();

            // Only this constructor assigns these three shared values; the importing constructor
            // leaves them unchanged.
            Common.Mtd.ScaleNum = 24;
            Common.Mtd.EmptyScaleNum = 0;
            Common.Mtd.EachScaleBucketNum = 1;
        }

        /// <summary>
        /// MEF builds the form through this constructor and fills the configuration and language
        /// dictionaries by their contract names. Load later reads the "Manual" key from that
        /// configuration.
        /// </summary>
        [ImportingConstructor]
        public frm_ManualMaterialParameter([Import("SystemConfig")]Dictionary<string, string> systemConfig, [Import("Languages")]Dictionary<string, Hashtable> languages)
        {
            InitializeComponent();
            _systemConfig = systemConfig;
            _languageDic = languages;
        }

        private void frm_ManualMaterialParameter_Load(object sender, EventArgs e)
        {
            try
            {
                base.setForm();

                SetLanguage();

                // Without this, the binding would add visible columns for TankNo and for any other
                // table column that has no matching designer column.
                this.dgvBucket.AutoGenerateColumns = false;
                // DropDiff is still loaded, copied and checked on save; only its column is hidden.
                this.DropDiff.Visible = false;

                // Without a "Manual" entry, or with no device services, the grid stays unbound and
                // empty.
                if (this._systemConfig.ContainsKey("Manual"))
                {
                    bucketList = this._systemConfig["Manual"].Split(',').ToList();

                    if (this.deviceServices.Count > 0)
                    {
                        // Returning here leaves the grid with no data source, since DataSource is
                        // assigned only after every group has been found.
                        if (null == this.redisDbEx)
                        {
                            return;
                        }

                        // Only the groups of the first device service are searched.
                        List<Group> g = this.deviceServices.Select(s => s.Groups).FirstOrDefault();

                        if (null != g && g.Count > 0)
                        {
                            paramDt = new DataTable();
                            paramDt.Columns.Add("TankNo", Type.GetType("System.String"));
                            paramDt.Columns.Add("TankName", Type.GetType("System.String"));
                            paramDt.Columns.Add("Speed2", Type.GetType("System.String"));
                            paramDt.Columns.Add("Speed3", Type.GetType("System.String"));
                            paramDt.Columns.Add("Inching", Type.GetType("System.String"));
                            paramDt.Columns.Add("DropDiff", Type.GetType("System.String"));
                            paramDt.Columns.Add("HighFrequency", Type.GetType("System.String"));
                            paramDt.Columns.Add("LowFrequency", Type.GetType("System.String"));

                            // Buckets numbered above this limit get no grid row. The device loops
                            // below still match against the full bucketList.
                            int machineNum = Common.Mtd.MachineNum();

                            foreach (string bucket in bucketList)
                            {
                                if (Convert.ToInt32(bucket) > machineNum)
                                {    
                                    continue;
                                }
                                else
                                {
                                    DataRow dr = paramDt.NewRow();
                                    dr["TankNo"] = bucket;
                                    // Pads one-digit numbers: bucket 5 shows as NO.05 and bucket
                                    // 12 as NO.12.
                                    dr["TankName"] = Convert.ToInt32(bucket) >= 10 ? "NO." + bucket : "NO.0" + bucket;
                                    paramDt.Rows.Add(dr);
                                }
                            }
                            
                            // Group 19 supplies Speed2, and its devices keep their ClientHandle
                            // unchanged, so handle equals bucket number. A device whose handle
                            // matches no configured bucket is ignored. If this or any later
                            // SetBucket group is missing, Load returns with deviceList partly
                            // filled and the grid unbound.
                            List<Device> dDevice = g.Where(w => w.Name == "SetBucket" && w.Num == 19).Select(s => s.Devices).FirstOrDefault();
                            if (null == dDevice)
                            {
                                return;
                            }
                            else
                            {
                                foreach (Device d in dDevice)
                                {
                                    foreach (string bucket in bucketList)
                                    {
                                        if (d.ClientHandle == Convert.ToInt32(bucket))
                                        {
                                            this.deviceList.Add(d);
                                        }
                                    }
                                }
                            }

                            // Group 20 supplies Speed3. Adding 30 moves its handles out of the
                            // Speed2 range, so bucket 5's device becomes 35. The offset is applied
                            // to the Device object taken from the group.
                            List<Device> qDevice = g.Where(w => w.Name == "SetBucket" && w.Num == 20).Select(s => s.Devices).FirstOrDefault();
                            if (null == qDevice)
                            {
                                return;
                            }
                            else
                            {
                                foreach (Device d in qDevice)
                                {
                                    foreach (string bucket in bucketList)
                                    {
                                        if (d.ClientHandle == Convert.ToInt32(bucket))
                                        {
                                            // The offsets keep the six handle ranges apart only
                                            // while bucket numbers stay below 30. SetTableValue,
                                            // GetTableValue and cmsSave_Click subtract the same
                                            // offsets to find the column.
                                            d.ClientHandle = d.ClientHandle + 30;
                                            this.deviceList.Add(d);
                                        }
                                    }
                                }
                            }

                            // Group 21 supplies Inching at offset 60.
                            List<Device> wDevice = g.Where(w => w.Name == "SetBucket" && w.Num == 21).Select(s => s.Devices).FirstOrDefault();
                            if (null == wDevice)
                            {
                                return;
                            }
                            else
                            {
                                foreach (Device d in wDevice)
                                {
                                    foreach (string bucket in bucketList)
                                    {
                                        if (d.ClientHandle == Convert.ToInt32(bucket))
                                        {
                                            d.ClientHandle = d.ClientHandle + 60;
                                            this.deviceList.Add(d);
                                        }
                                    }
                                }
                            }

                            // Group 22 supplies DropDiff at offset 90.
                            List<Device> eDevice = g.Where(w => w.Name == "SetBucket" && w.Num == 22).Select(s => s.Devices).FirstOrDefault();
                            if (null == eDevice)
                            {
                                return;
                            }
                            else
                            {
                                foreach (Device d in eDevice)
                                {
                                    foreach (string bucket in bucketList)
                                    {
                                        if (d.ClientHandle == Convert.ToInt32(bucket))
                                        {
                                            d.ClientHandle = d.ClientHandle + 90;
                                            this.deviceList.Add(d);
                                        }
                                    }
                                }
                            }
                            
                            // Group 23 supplies HighFrequency at offset 120.
                            List<Device> rDevice = g.Where(w => w.Name == "SetBucket" && w.Num == 23).Select(s => s.Devices).FirstOrDefault();
                            if (null == rDevice)
                            {
                                return;
                            }
                            else
                            {
                                foreach (Device d in rDevice)
                                {
                                    foreach (string bucket in bucketList)
                                    {
                                        if (d.ClientHandle == Convert.ToInt32(bucket))
                                        {
                                            d.ClientHandle = d.ClientHandle + 120;
                                            this.deviceList.Add(d);
                                        }
                                    }
                                }
                            }

                            // Group 24 supplies LowFrequency at offset 150.
                            List<Device> tDevice = g.Where(w => w.Name == "SetBucket" && w.Num == 24).Select(s => s.Devices).FirstOrDefault();
                            if (null == tDevice)
                            {
                                return;
                            }
                            else
                            {
                                foreach (Device d in tDevice)
                                {
                                    foreach (string bucket in bucketList)
                                    {
                                        if (d.ClientHandle == Convert.ToInt32(bucket))
                                        {
                                            d.ClientHandle = d.ClientHandle + 150;
                                            this.deviceList.Add(d);
                                        }
                                    }
                                }
                            }

                            // Handlers are attached and the table is bound before the first read
                            // is issued, so a completion handler finds the table already bound to
                            // the grid.
                            this.redisGroupDevice = this.redisDbEx.CreateGroup(this.deviceList, null);
                            this.redisGroupDevice.AsyncReadComplete += RedisGroupDevice_AsyncReadComplete;
                            this.redisGroupDevice.AsyncWriteComplete += RedisGroupDevice_AsyncWriteComplete;
                            this.dgvBucket.DataSource = this.paramDt;
                            this.ReadDeviceList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure above, including a bucket entry that is not a number, is only
                // logged; the form opens with whatever had been built.
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }
        
        /// <summary>
        /// Copies device values into the table by undoing the handle offsets. For row TankNo 5, a
        /// device with handle 5 fills Speed2, 35 fills Speed3, 65 Inching, 95 DropDiff, 125
        /// HighFrequency and 155 LowFrequency. The else-if chain takes the first match, trying
        /// offset 0 first.
        /// </summary>
        private void SetTableValue()
        {
            try
            {
                // Each row is compared with every device. Devices of buckets that have no row are
                // never written into the table.
                for (int i = 0; i < paramDt.Rows.Count; i++)
                {
                    foreach (Device d in this.deviceList)
                    {
                        if (d.ClientHandle == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                        {
                            this.paramDt.Rows[i]["Speed2"] = d.Value;
                        }
                        else if (d.ClientHandle - 30 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                        {
                            this.paramDt.Rows[i]["Speed3"] = d.Value;
                        }
                        else if (d.ClientHandle - 60 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                        {
                            this.paramDt.Rows[i]["Inching"] = d.Value;
                        }
                        else if (d.ClientHandle - 90 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                        {
                            this.paramDt.Rows[i]["DropDiff"] = d.Value;
                        }
                        else if (d.ClientHandle - 120 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                        {
                            this.paramDt.Rows[i]["HighFrequency"] = d.Value;
                        }
                        else if (d.ClientHandle - 150 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                        {
                            this.paramDt.Rows[i]["LowFrequency"] = d.Value;
                        }                        
                    }                    
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// Asks the group to read every collected device; the results come back in
        /// RedisGroupDevice_AsyncReadComplete, not here. With an empty list, nothing is requested.
        /// </summary>
        private void ReadDeviceList()
        {
            try
            {
                if (this.deviceList.Count > 0)
                {
                    this.redisGroupDevice.AsynRead(this.deviceList);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// Turns raw read results into display values and then refreshes the table from deviceList.
        /// </summary>
        private void RedisGroupDevice_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Invoke needs a window handle, so results that arrive before the grid has one are
                // dropped.
                if (!dgvBucket.IsHandleCreated)
                {
                    return;
                }
                // The event may be raised off the UI thread, and the table is bound to the grid,
                // so all updates are marshalled to the form's thread.
                this.Invoke(new Action(() => 
                {
                    foreach (Device d in ItemValues)
                    {
                        // Results are matched back by Address because the handles in deviceList
                        // carry offsets. The value lands on the deviceList entry, which
                        // SetTableValue then reads.
                        Device selectD = this.deviceList.Where(w => w.Address == d.Address).FirstOrDefault();

                        if (d.ResultID == OperationEnum.Success)
                        {
                            // The raw value must be an integer string. It is divided by ten to the
                            // power DecimalDigit, so raw 1234 with DecimalDigit 2 becomes "12.34".
                            selectD.Value = Convert.ToString(Convert.ToInt32(d.Value) / Math.Pow(10, d.DecimalDigit));
                        }
                        else
                        {
                            // A failed read shows as 0 instead of keeping the previous value.
                            selectD.Value = "0";
                        }
                    }
                    SetTableValue();
                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        #region 写值

        /// <summary>
        /// Converts each device's display value into the raw integer the device expects, then
        /// writes the whole list. Value is rewritten in place, so deviceList holds raw integers
        /// until the read after a successful write replaces them.
        /// </summary>
        private void WriteDeviceList()
        {
            try
            {
                foreach (Device device in this.deviceList)
                {
                    // Devices with no value are not converted, but they are still included in the
                    // write below.
                    if (null == device || string.IsNullOrEmpty(device.Value))
                    {
                        continue;
                    }
                    double decimalDigit = device.DecimalDigit;
                    // Inverse of the read scaling: "12.5" with DecimalDigit 1 gives 125.
                    // Convert.ToInt32 rounds the product to the nearest integer, sending halves to
                    // the even neighbour. It throws beyond the Int32 range, which lands in the
                    // catch with nothing written.
                    device.Value = Convert.ToString(Convert.ToInt32(Convert.ToDouble(device.Value) * Math.Pow(10, decimalDigit)));
                }

                this.redisGroupDevice.AsyncWrite(this.deviceList);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// Reports the write outcome. At the first failed device, checking stops, its address is
        /// logged, a single error is shown and no re-read is made.
        /// </summary>
        private void RedisGroupDevice_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (Device d in ItemValues)
                {
                    if (d.ResultID != OperationEnum.Success)
                    {
                        string language = Common.Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        FilesOperation.Log.GetIns().WriteReadmeLog(new ArrayList() { "系统参数设置错误:" + d.Address }, FilesOperation.Log.LogType.Debug);
                        MessageBox.Show(language);
                        return;
                    }
                }
                // The re-read returns deviceList to display decimals, since WriteDeviceList left
                // raw integers there, and shows what the devices now hold.
                this.ReadDeviceList();
                MessageBox.Show(Common.Mtd.GetWordByCode("W0140", "执行成功"));
                
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }
        #endregion

        /// <summary>
        /// Copies table cells into the matching devices' Value using the same handle offsets as
        /// SetTableValue, so the later write sends what the user typed.
        /// </summary>
        private void GetTableValue()
        {
            try
            {
                if (this.paramDt != null && paramDt.Rows.Count > 0)
                {
                    // Validate makes the grid commit a cell that is still being edited into
                    // paramDt; without it, the last typed value would be missed.
                    this.Validate();
                    for (int i = 0; i < paramDt.Rows.Count; i++)
                    {
                        foreach (Device d in this.deviceList)
                        {
                            if (d.ClientHandle == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                d.Value = this.paramDt.Rows[i]["Speed2"].ToString();
                            }
                            else if (d.ClientHandle - 30 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                d.Value = this.paramDt.Rows[i]["Speed3"].ToString();
                            }
                            else if (d.ClientHandle - 60 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                d.Value = this.paramDt.Rows[i]["Inching"].ToString();
                            }
                            else if (d.ClientHandle - 90 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                d.Value = this.paramDt.Rows[i]["DropDiff"].ToString();
                            }
                            else if (d.ClientHandle - 120 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                d.Value = this.paramDt.Rows[i]["HighFrequency"].ToString();
                            }
                            else if (d.ClientHandle - 150 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                d.Value = this.paramDt.Rows[i]["LowFrequency"].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// Saving runs in a fixed order: copy cells to devices, validate every row, and scale and
        /// write only if no problem was found. Problems are collected into one message and shown
        /// instead of writing. Offending cells are painted red and passing ones white.
        /// </summary>
        private void cmsSave_Click(object sender, EventArgs e)
        {
            try
            {
                this.dgvBucket.ClearSelection();

                // Copying happens before validation, so the devices hold the unchecked text even
                // when the save is then refused; only WriteDeviceList sends anything.
                this.GetTableValue();

                string message = string.Empty;
                string language = Common.Mtd.GetWordByCode("W0206", "桶号");
                string language2 = Common.Mtd.GetWordByCode("W0038", "二段速");
                string language3 = Common.Mtd.GetWordByCode("W0039", "三段速");
                string language4 = Common.Mtd.GetWordByCode("W0040", "寸动");
                string language5 = Common.Mtd.GetWordByCode("W0041", "落差");
                string language6 = Common.Mtd.GetWordByCode("W1266", "最高频率");
                string language7 = Common.Mtd.GetWordByCode("W1265", "最低频率");

                string language10 = Common.Mtd.GetWordByCode("W1298", "不能为空");

                string language11 = Common.Mtd.GetWordByCode("W1299", "必须");
                string language12 = Common.Mtd.GetWordByCode("W1300", "大于等于");
                string language13 = Common.Mtd.GetWordByCode("W1301", "小于等于");

                if (paramDt != null && paramDt.Rows.Count > 0)
                {
                    for (int i = 0; i < paramDt.Rows.Count; i++)
                    {
                        // A value that is missing or cannot be parsed stays 0, so the ordering
                        // checks below compare against 0 for that cell.
                        decimal Speed2 = 0;
                        decimal Speed3 = 0;
                        decimal Inching = 0;
                        decimal DropDiff = 0;
                        decimal HighFrequency = 0;
                        decimal LowFrequency = 0;

                        // For each device of this row's bucket, MsgAlter parses the one column
                        // that device's offset maps to and flags it if it is empty or not numeric.
                        foreach (Device d in this.deviceList)
                        {
                            if (d.ClientHandle == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                Speed2 = this.MsgAlter(paramDt, i, language, "Speed2", language2, language10, ref message);
                            }
                            else if (d.ClientHandle - 30 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                Speed3 = this.MsgAlter(paramDt, i, language, "Speed3", language3, language10, ref message);
                            }
                            else if (d.ClientHandle - 60 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                Inching = this.MsgAlter(paramDt, i, language, "Inching", language4, language10, ref message);
                            }
                            else if (d.ClientHandle - 90 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                DropDiff = this.MsgAlter(paramDt, i, language, "DropDiff", language5, language10, ref message);
                            }
                            else if (d.ClientHandle - 120 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                HighFrequency = this.MsgAlter(paramDt, i, language, "HighFrequency", language6, language10, ref message);
                            }
                            else if (d.ClientHandle - 150 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                LowFrequency = this.MsgAlter(paramDt, i, language, "LowFrequency", language7, language10, ref message);
                            }
                            // The frequency range checks run apart from the else-if chain. They
                            // key on the same offsets, 120 and 150, and accept 5 to 100 inclusive.
                            if (d.ClientHandle - 120 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {

                                if (paramDt.Rows[i]["HighFrequency"] != DBNull.Value)
                                {
                                    decimal HFrequency = Convert.ToDecimal(paramDt.Rows[i]["HighFrequency"]);
                                    // For example, 4.5 or 120 turns the cell red, while 5 and 100
                                    // pass.
                                    if (HFrequency < 5 || HFrequency>100)
                                    {
                                        this.dgvBucket.Rows[i].Cells["HighFrequency"].Style.BackColor = Color.Red;
                                        message += string.Format("{0}[{1}][{2}]{3}{4}5{5}100, ", language, paramDt.Rows[i]["TankName"], language6, language11, language12,language13);
                                    }
                                    else
                                    {
                                        this.dgvBucket.Rows[i].Cells["HighFrequency"].Style.BackColor = Color.White;
                                    }
                                }
                            }
                            if (d.ClientHandle - 150 == Convert.ToInt32(this.paramDt.Rows[i]["TankNo"]))
                            {
                                if (paramDt.Rows[i]["LowFrequency"] != DBNull.Value)
                                {
                                    decimal LFrequency = Convert.ToDecimal(paramDt.Rows[i]["LowFrequency"]);
                                    if (LFrequency < 5 || LFrequency > 100)
                                    {
                                        this.dgvBucket.Rows[i].Cells["LowFrequency"].Style.BackColor = Color.Red;
                                        message += string.Format("{0}[{1}][{2}]{3}{4}5{5}100, ", language, paramDt.Rows[i]["TankName"], language7, language11, language12, language13);
                                    }
                                    else
                                    {
                                        this.dgvBucket.Rows[i].Cells["LowFrequency"].Style.BackColor = Color.White;
                                    }
                                }
                            }
                        }

                        // Each row must satisfy Speed2 >= Speed3 >= Inching and HighFrequency >=
                        // LowFrequency, where equal values pass. For example, Speed2 30 with
                        // Speed3 40 flags Speed2.
                        if (Speed2 < Speed3)
                        {
                            this.dgvBucket.Rows[i].Cells["Speed2"].Style.BackColor = Color.Red;
                            message += string.Format("{0}[{1}][{2}]{3}{4}[{5}],", language, paramDt.Rows[i]["TankName"], language2, language11, language12, language3);
                        }
                        else
                        {
                            this.dgvBucket.Rows[i].Cells["Speed2"].Style.BackColor = Color.White;
                        }
                        if (Speed3 < Inching)
                        {
                            this.dgvBucket.Rows[i].Cells["Speed3"].Style.BackColor = Color.Red;
                            message += string.Format("{0}[{1}][{2}]{3}{4}[{5}],", language, paramDt.Rows[i]["TankName"], language3, language11, language12, language4);
                        }
                        else
                        {
                            this.dgvBucket.Rows[i].Cells["Speed3"].Style.BackColor = Color.White;
                        }
                        if (HighFrequency < LowFrequency)
                        {
                            this.dgvBucket.Rows[i].Cells["HighFrequency"].Style.BackColor = Color.Red;
                            message += string.Format("{0}[{1}][{2}]{3}{4}[{5}],", language, paramDt.Rows[i]["TankName"], language6, language11, language12, language7);
                        }
                        else
                        {
                            this.dgvBucket.Rows[i].Cells["HighFrequency"].Style.BackColor = Color.White;
                        }
                    }

                    // Trim removes the trailing space and TrimEnd then removes the trailing comma
                    // of the last message entry.
                    if (!string.IsNullOrEmpty(message))
                    {
                        MessageBox.Show(message.Trim().TrimEnd(','));
                        return;
                    }

                    // Reached only when every check has passed.
                    this.WriteDeviceList();
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// Parses one cell to decimal for the save checks and marks it. On success the cell turns
        /// white and the value is returned. When the cell is DBNull or cannot be converted, it
        /// turns red, a message entry is added and 0 is returned.
        /// </summary>
        private decimal MsgAlter(DataTable paramDt, int row, string bucketName, string colName, string colLanguage, string notNullStr, ref string message)
        {
            decimal value = 0;
            try
            {
                if (paramDt.Rows[row][colName] != DBNull.Value)
                {
                    this.dgvBucket.Rows[row].Cells[colName].Style.BackColor = Color.White;
                    value = Convert.ToDecimal(paramDt.Rows[row][colName]);
                }
                else
                {
                    this.dgvBucket.Rows[row].Cells[colName].Style.BackColor = Color.Red;
                    message += string.Format("{0}[{1}][{2}]{3}, ", bucketName, paramDt.Rows[row]["TankName"], colLanguage, notNullStr);
                }
            }
            catch (Exception ex)
            {
                // A cell that fails Convert.ToDecimal, such as "1.2.3" pasted in, is reported with
                // the same text as a missing value.
                this.dgvBucket.Rows[row].Cells[colName].Style.BackColor = Color.Red;
                message += string.Format("{0}[{1}][{2}]{3}, ", bucketName, paramDt.Rows[row]["TankName"], colLanguage, notNullStr);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
            return value;
        }

        /// <summary>
        /// Handling DataError here shows the grid's binding error in a message box and logs it, in
        /// place of the grid's default error dialog.
        /// </summary>
        private void dgvBucket_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
            FilesOperation.Log.GetIns().WriteErrorLog(e.Exception, FilesOperation.Log.LogType.Debug);
        }

        /// <summary>
        /// Recolours the cell being edited and attaches the numeric key filter. The grid reuses its
        /// editing TextBox, so the handler is removed before it is added, which keeps it attached
        /// only once.
        /// </summary>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = Color.Aquamarine;
                TextBox tbx = e.Control as TextBox;
                tbx.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                tbx.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        /// <summary>
        /// Filters keystrokes in edited cells. Digits and control characters such as Backspace
        /// pass, and one decimal point is allowed. Once the text has a point, a digit is refused if
        /// four decimals are already there: after "3.1415" another digit is blocked, after "3.14"
        /// it is accepted.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if ((e.KeyChar < '0' || e.KeyChar > '9') && e.KeyChar > '\u001f')
                {
                    if (e.KeyChar == '.')
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1) e.Handled = true;
                    }
                    else e.Handled = true;
                }
                else
                {
                    if (e.KeyChar <= '\u001f')
                    {
                        e.Handled = false;
                    }
                    else if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        // The count covers every character after the first point in the trimmed
                        // text, wherever the caret is.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4) e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }

        private void frm_ManualMaterialParameter_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Debug);
            }
        }
    }
}
