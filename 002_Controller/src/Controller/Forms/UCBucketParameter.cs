/*
 * Shows one row per tank of bucket parameters that are read from and written back to Redis, and
 * lets the operator edit and save them. Binding builds a DataTable and a single Redis group from
 * the SetBucket parameter groups, and moves each group's devices into its own band of client
 * handles by adding 0, 30, 60 … 210. That band offset is the shared key: SetTableValue,
 * tsmiSave_Click and GetTableValue all map a device to a row and column by subtracting it. A read
 * fills the table through the async read callback; saving copies the table into the devices,
 * checks minimum values, scales them to integers and writes them, then reads back after a
 * successful write. The language methods rename controls, grid headers and menu items through a
 * word-code lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Common;
using RedisService.DeviceItem;
using RedisService.Redis;
using FrmTemp;
using System.Reflection;
using Mtd = Controller.Forms.Common.Mtd;

namespace Controller.Forms
{
    public partial class UCBucketParameter : UserControl
    {
        /// <summary>
        /// Redis access passed in by the parameterised constructor; Binding creates the device
        /// group from it.
        /// </summary>
        public RedisDatabaseEx redisDbEx;

        /// <summary>
        /// Only the Groups of the first service in this list are used by Binding.
        /// </summary>
        public List<DeviceService> deviceServices = new List<DeviceService>();
        /// <summary>
        /// Every SetBucket device from groups 10 to 18, with its handle already shifted into its
        /// band. The same list is read, written, and scanned by every table-mapping loop.
        /// </summary>
        private List<Device> deviceList = new List<Device>();
        /// <summary>
        /// Grid data source: one row per tank, keyed by the integer TankNo column, with one column
        /// per parameter.
        /// </summary>
        private DataTable paramDt;

        /// <summary>
        /// Created at the end of Binding; it stays null if Binding returns early, so reads and
        /// writes cannot run.
        /// </summary>
        private RedisGroup redisGroupDevice;
        /// <summary>
        /// Root control whose Name and non-public fields drive the language lookup; SetFormLanguage
        /// sets it before ChgLang and ChgLang2 read it.
        /// </summary>
        private Control FrmControl = null;

        public UCBucketParameter()
        {
            // Builds only the designer layout, with no table, device list or Redis group.
            InitializeComponent();
        }

        public UCBucketParameter(List<DeviceService> deviceServices, RedisDatabaseEx redisDbEx)
        {
            InitializeComponent();
            this.deviceServices = deviceServices;
            this.redisDbEx = redisDbEx;
            // Binding needs both fields set first, because it reads deviceServices and calls
            // redisDbEx.CreateGroup.
            Binding();
        }


        #region 绑定

        /// <summary>
        /// Builds the table and the device list, then creates the Redis group and starts the first
        /// read. A missing group at any step returns before the Redis group is created, which
        /// leaves the grid unbound and nothing read.
        /// </summary>
        private void Binding()
        {
            // The catch only rethrows, so any failure here reaches the constructor's caller.
            try
            {
                // Translation runs first, so grid column headers are localised even when a later
                // early return leaves the grid empty.
                SetFormLanguage(this, Controller.Forms.Common.Mtd.Language, Controller.Forms.Common.Mtd.listWordLangMapping, Controller.Forms.Common.Mtd.languageDic);
                int machine = Controller.Forms.Common.Mtd.MachineNum();
                // FirstOrDefault yields null for an empty service list, and the next line returns
                // in that case.
                var groups = deviceServices.Select(s => s.Groups).FirstOrDefault();
                if (groups == null || groups.Count <= 0) return;
                // Without this, binding paramDt would add a grid column for TankNo and for every
                // other table column that lacks a designer column.
                dgvBucket.AutoGenerateColumns = false;

                // Every numeric parameter column is typed as String, so the grid accepts any text;
                // numeric checks happen only when saving.
                paramDt = new DataTable();
                paramDt.Columns.Add("TankName", Type.GetType("System.String"));
                // TankNo has no grid column and serves as the join key for every handle match.
                paramDt.Columns.Add("TankNo", Type.GetType("System.Int32"));
                paramDt.Columns.Add("Duration", Type.GetType("System.String"));
                paramDt.Columns.Add("FrequencyInchStartTime", Type.GetType("System.String"));
                paramDt.Columns.Add("TimeInertia", Type.GetType("System.String"));
                paramDt.Columns.Add("TimeSpeed3", Type.GetType("System.String"));
                paramDt.Columns.Add("TimeInch", Type.GetType("System.String"));
                paramDt.Columns.Add("Speed3Continue", Type.GetType("System.Boolean"));
                paramDt.Columns.Add("FrequencyInchEnable", Type.GetType("System.Boolean"));
                paramDt.Columns.Add("Speed3FixedValue", Type.GetType("System.String"));


                // Group 10 holds the Duration devices and also supplies the rows, so its handles
                // stay unshifted (band offset 0).
                var set100 = groups.Where(w => w.Name == "SetBucket" && w.Num == 10).Select(s => s.Devices).FirstOrDefault();
                // Returns before any rows or devices are added if the group is absent.
                if (set100 == null) return;

                // Only devices named Duration create rows, and only up to the value from
                // Mtd.MachineNum(). For example, with a value of 12, handles 1 to 12 give rows,
                // and handle 13 gives none.
                foreach (var d in set100)
                {
                    if (d.Name == "Duration" && d.ClientHandle <= machine)
                    {
                        DataRow row = paramDt.NewRow();
                        row["TankNo"] = d.ClientHandle;
                        // Pads one-digit numbers to two digits: handle 7 becomes "NO.07" and
                        // handle 12 becomes "NO.12".
                        row["TankName"] = d.ClientHandle >= 10 ? "NO." + d.ClientHandle : "NO.0" + d.ClientHandle;
                        paramDt.Rows.Add(row);
                    }
                }
                // Every device of the group is added, including those beyond the machine count;
                // their values are read but match no row.
                foreach (var d in set100)
                {
                    deviceList.Add(d);
                }

                //==============================================================================================
                //参数设置 SetBucket 参数序号:11--- FrequencyInchStartTime 低速寸动时间
                var set110 = groups.Where(w => w.Name == "SetBucket" && w.Num == 11).Select(s => s.Devices).FirstOrDefault();
                // Every later group is handled the same way, and each missing group stops Binding
                // at that point without creating the Redis group.
                if (set110 == null) return;

                // The shift changes the Device objects taken from deviceServices in place. Device
                // must be a class, because a foreach variable cannot have a struct member
                // assigned, so the change is visible to every holder of those objects. Tank 3 here
                // moves from handle 3 to handle 33.
                foreach (var d in set110)
                {
                    // Bands are 30 wide, so a shifted handle maps back to exactly one row and
                    // column only while tank numbers stay within 1 to 30.
                    d.ClientHandle = d.ClientHandle + 30;
                }
                foreach (var d in set110)
                {
                    deviceList.Add(d);
                }


                //==============================================================================================
                //参数设置 SetBucket 参数序号:12--- TimeInertia  惯性时间
                var set120 = groups.Where(w => w.Name == "SetBucket" && w.Num == 12).Select(s => s.Devices).FirstOrDefault();
                if (set120 == null) return;

                foreach (var d in set120)
                {
                    // TimeInertia band: tank 3 becomes 63, and the mapping loops recover it as 63
                    // − 60 = 3.
                    d.ClientHandle = d.ClientHandle + 60;
                }
                foreach (var d in set120)
                {
                    deviceList.Add(d);
                }

                //==============================================================================================
                //参数设置 SetBucket 参数序号:13--- TimeSpeed3 三段速时间
                var set130 = groups.Where(w => w.Name == "SetBucket" && w.Num == 13).Select(s => s.Devices).FirstOrDefault();
                if (set130 == null) return;

                foreach (var d in set130)
                {
                    // TimeSpeed3 band at offset 90.
                    d.ClientHandle = d.ClientHandle + 90;
                }
                foreach (var d in set130)
                {
                    deviceList.Add(d);
                }

                //==============================================================================================
                //参数设置 SetBucket 参数序号:14--- TimeInch 寸动执行时间
                var set140 = groups.Where(w => w.Name == "SetBucket" && w.Num == 14).Select(s => s.Devices).FirstOrDefault();
                if (set140 == null) return;

                foreach (var d in set140)
                {
                    // TimeInch band at offset 120.
                    d.ClientHandle = d.ClientHandle + 120;
                }
                foreach (var d in set140)
                {
                    deviceList.Add(d);
                }


                //==============================================================================================
                //参数设置 SetBucket 参数序号:16--- Speed3Continue 三速持续计量
                var set160 = groups.Where(w => w.Name == "SetBucket" && w.Num == 16).Select(s => s.Devices).FirstOrDefault();
                if (set160 == null) return;

                foreach (var d in set160)
                {
                    // Speed3Continue band at offset 150; these values are shown as check boxes
                    // ("1" is checked).
                    d.ClientHandle = d.ClientHandle + 150;
                }
                foreach (var d in set160)
                {
                    deviceList.Add(d);
                }

                //==============================================================================================
                //参数设置 SetBucket 参数序号:17--- FrequencyInchEnable --启用螺旋寸动
                var set170 = groups.Where(w => w.Name == "SetBucket" && w.Num == 17).Select(s => s.Devices).FirstOrDefault();
                if (set170 == null) return;

                foreach (var d in set170)
                {
                    // FrequencyInchEnable band at offset 180; also a check box column.
                    d.ClientHandle = d.ClientHandle + 180;
                }
                foreach (var d in set170)
                {
                    deviceList.Add(d);
                }

                //==============================================================================================
                //参数设置 SetBucket 参数序号:18---Speed3FixedValue 三段速固定重量
                var set180 = groups.Where(w => w.Name == "SetBucket" && w.Num == 18).Select(s => s.Devices).FirstOrDefault();
                if (set180 == null) return;

                foreach (var d in set180)
                {
                    // Speed3FixedValue band at offset 210, the last one; SetTableValue,
                    // tsmiSave_Click and GetTableValue all test offsets up to 210.
                    d.ClientHandle = d.ClientHandle + 210;
                }
                foreach (var d in set180)
                {
                    deviceList.Add(d);
                }

                // One group covers all parameter bands, so a single async read or write moves all
                // of them.
                redisGroupDevice = redisDbEx.CreateGroup(deviceList, null);
                redisGroupDevice.AsyncReadComplete += RedisGroupDevice_AsyncReadComplete;
                redisGroupDevice.AsyncWriteComplete += RedisGroupDevice_AsyncWriteComplete;

                // The table is bound before the read starts, so the read callback fills rows that
                // are already shown.
                dgvBucket.DataSource = paramDt;
                ReadDeviceList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Starts an async read of every device; results arrive in
        /// RedisGroupDevice_AsyncReadComplete. Exceptions are logged and not rethrown.
        /// </summary>
        private void ReadDeviceList()
        {
            try
            {
                // Guards against an empty list; the group itself is assumed to exist here, because
                // Binding calls this only after creating it.
                if (deviceList.Count > 0) redisGroupDevice.AsynRead(deviceList);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        /// <summary>
        /// Converts raw integer readings to display values and refreshes the table on the UI
        /// thread.
        /// </summary>
        private void RedisGroupDevice_AsyncReadComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                // Invoke needs a window handle, so results that arrive before the grid has one are
                // dropped.
                if (!dgvBucket.IsHandleCreated) return;
                // The callback may run on a non-UI thread; the table is bound to the grid, so its
                // updates are marshalled with Invoke.
                this.Invoke(new Action(() =>
                {
                    foreach (var value in ItemValues)
                    {
                        // Matches by Address rather than by ClientHandle, so the value lands on
                        // the deviceList entry whose handle carries the band offset.
                        Device device = deviceList.Where(w => w.Address == value.Address).FirstOrDefault();
                        if (value.ResultID == OperationEnum.GOOD)
                        {
                            // Scales by the device's decimal digits: a raw value of 1234 with
                            // DecimalDigit 2 becomes "12.34". A raw value that does not parse as
                            // an integer throws, and the catch below logs it.
                            device.Value = Convert.ToString((Convert.ToInt32(value.Value)) / Math.Pow(10, value.DecimalDigit));
                        }
                        else
                        {
                            // A failed read shows as "0", not as an empty cell, so a later save
                            // would write 0 unless the user edits the cell.
                            device.Value = "0";
                        }
                    }
                    SetTableValue();
                }));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        /// <summary>
        /// Copies every device value into its row and column by subtracting each band offset from
        /// the handle. The work grows as rows times devices.
        /// </summary>
        private void SetTableValue()
        {
            try
            {
                for (int i = 0; i < paramDt.Rows.Count; i++)
                {
                    foreach (Device device in deviceList)
                    {
                        // The else-if chain ends at the first matching offset. For example, handle
                        // 93 fails the 0, 30 and 60 tests and matches 93 − 90 = 3, so it fills
                        // TimeSpeed3 of tank 3.
                        if (device.ClientHandle == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["Duration"] = device.Value;
                        }
                        else if (device.ClientHandle - 30 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["FrequencyInchStartTime"] = device.Value;
                        }
                        else if (device.ClientHandle - 60 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["TimeInertia"] = device.Value;
                        }
                        else if (device.ClientHandle - 90 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["TimeSpeed3"] = device.Value;
                        }
                        else if (device.ClientHandle - 120 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["TimeInch"] = device.Value;
                        }
                        else if (device.ClientHandle - 150 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // Only the exact string "1" checks the box. A scaled value such as
                            // "1.0", or any other text, shows as unchecked.
                            paramDt.Rows[i]["Speed3Continue"] = device.Value == "1" ? true : false;
                        }
                        else if (device.ClientHandle - 180 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["FrequencyInchEnable"] = device.Value == "1" ? true : false;
                        }
                        else if (device.ClientHandle - 210 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            paramDt.Rows[i]["Speed3FixedValue"] = device.Value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        #endregion

        #region  存档

        /// <summary>
        /// Saves the grid. It commits edits into the devices, checks minimum values, and only when
        /// every check passes scales and writes the values.
        /// </summary>
        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears the selection so the red or white cell colours set below are visible
                // instead of being covered by selection highlighting.
                dgvBucket.ClearSelection();
                // Device values must come from the table before validation and writing;
                // WriteDeviceList scales whatever is in device.Value.
                GetTableValue();
                // Collects one localised error per failing cell; a non-empty message blocks the
                // write.
                string message = string.Empty;
                string bucket = Mtd.GetWordByCode("W0206", "桶号");
                string tChgTime = Mtd.GetWordByCode("W1274", "变频运行时间");
                string tFrequencyInchStartTime = Mtd.GetWordByCode("W1275", "低速寸动时间");
                string tTimeInertia = Mtd.GetWordByCode("W1276", "惯性时间");
                string tTimeSpeed3 = Mtd.GetWordByCode("W1277", "三段速时间");
                string tTimeInch = Mtd.GetWordByCode("W1278", "寸动执行时间");
                string mSpeed3FixedValue = Mtd.GetWordByCode("W1294", "三段速固定重量");
                string mustbe = Mtd.GetWordByCode("W1299", "必须");
                string gt = Mtd.GetWordByCode("W1300", "大于等于");
                string lt = Mtd.GetWordByCode("W1301", "小于等于");
                // Row by device, with the same band offsets as SetTableValue, so each cell is
                // checked once through its matching device.
                for (int i = 0; i < paramDt.Rows.Count; i++)
                {
                    foreach (Device device in deviceList)
                    {
                        //----------------------------------------------------------------
                        if (device.ClientHandle == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // Empty cells skip the check and keep their colour. A non-numeric
                            // entry throws FormatException in the next line, which the outer catch
                            // logs and shows.
                            if (paramDt.Rows[i]["Duration"] != DBNull.Value)
                            {
                                decimal value = Convert.ToDecimal(paramDt.Rows[i]["Duration"]);
                                // Duration has the highest minimum of the time values (4); the
                                // other time columns require at least 1, and Speed3FixedValue at
                                // least 10.
                                if (value < 4)
                                {
                                    // Red marks a failing cell, and a later passing check resets
                                    // it to white, so the colours reflect the last save attempt.
                                    dgvBucket.Rows[i].Cells["Duration"].Style.BackColor = System.Drawing.Color.Red;
                                    message += $"{bucket}[{paramDt.Rows[i]["TankName"]}][{tChgTime}]{mustbe}{gt}4, ";
                                }
                                else
                                {
                                    dgvBucket.Rows[i].Cells["Duration"].Style.BackColor = System.Drawing.Color.White;
                                }
                            }
                        }



                        else if (device.ClientHandle - 30 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // FrequencyInchStartTime band (offset 30), with a minimum of 1.
                            if (paramDt.Rows[i]["FrequencyInchStartTime"] != DBNull.Value)
                            {
                                decimal value = Convert.ToDecimal(paramDt.Rows[i]["FrequencyInchStartTime"]);
                                if (value < 1)
                                {
                                    dgvBucket.Rows[i].Cells["FrequencyInchStartTime"].Style.BackColor = System.Drawing.Color.Red;
                                    message += $"{bucket}[{paramDt.Rows[i]["TankName"]}][{tFrequencyInchStartTime}]{mustbe}{gt}1, ";
                                }
                                else
                                {
                                    dgvBucket.Rows[i].Cells["FrequencyInchStartTime"].Style.BackColor = System.Drawing.Color.White;
                                }
                            }
                        }



                        else if (device.ClientHandle - 60 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // TimeInertia band (offset 60), with a minimum of 1.
                            if (paramDt.Rows[i]["TimeInertia"] != DBNull.Value)
                            {
                                decimal value = Convert.ToDecimal(paramDt.Rows[i]["TimeInertia"]);
                                if (value < 1)
                                {
                                    dgvBucket.Rows[i].Cells["TimeInertia"].Style.BackColor = System.Drawing.Color.Red;
                                    message += $"{bucket}[{paramDt.Rows[i]["TankName"]}][{tTimeInertia}]{mustbe}{gt}1, ";
                                }
                                else
                                {
                                    dgvBucket.Rows[i].Cells["TimeInertia"].Style.BackColor = System.Drawing.Color.White;
                                }
                            }
                        }



                        else if (device.ClientHandle - 90 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // TimeSpeed3 band (offset 90), with a minimum of 1.
                            if (paramDt.Rows[i]["TimeSpeed3"] != DBNull.Value)
                            {
                                decimal value = Convert.ToDecimal(paramDt.Rows[i]["TimeSpeed3"]);
                                if (value < 1)
                                {
                                    dgvBucket.Rows[i].Cells["TimeSpeed3"].Style.BackColor = System.Drawing.Color.Red;
                                    message += $"{bucket}[{paramDt.Rows[i]["TankName"]}][{tTimeSpeed3}]{mustbe}{gt}1, ";
                                }
                                else
                                {
                                    dgvBucket.Rows[i].Cells["TimeSpeed3"].Style.BackColor = System.Drawing.Color.White;
                                }
                            }
                        }


                        else if (device.ClientHandle - 120 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // TimeInch band (offset 120), with a minimum of 1.
                            if (paramDt.Rows[i]["TimeInch"] != DBNull.Value)
                            {
                                decimal value = Convert.ToDecimal(paramDt.Rows[i]["TimeInch"]);
                                if (value < 1)
                                {
                                    dgvBucket.Rows[i].Cells["TimeInch"].Style.BackColor = System.Drawing.Color.Red;
                                    message += $"{bucket}[{paramDt.Rows[i]["TankName"]}][{tTimeInch}]{mustbe}{gt}1, ";
                                }
                                else
                                {
                                    dgvBucket.Rows[i].Cells["TimeInch"].Style.BackColor = System.Drawing.Color.White;
                                }
                            }
                        }

                        else if (device.ClientHandle - 210 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // The check-box bands (150 and 180) have no branch here, so they are
                            // never validated; Speed3FixedValue (offset 210) requires at least 10.
                            if (paramDt.Rows[i]["Speed3FixedValue"] != DBNull.Value)
                            {
                                decimal value = Convert.ToDecimal(paramDt.Rows[i]["Speed3FixedValue"]);
                                if (value < 10)
                                {
                                    dgvBucket.Rows[i].Cells["Speed3FixedValue"].Style.BackColor = System.Drawing.Color.Red;
                                    message += $"{bucket}[{paramDt.Rows[i]["TankName"]}][{mSpeed3FixedValue}]{mustbe}{gt}10, ";
                                }
                                else
                                {
                                    dgvBucket.Rows[i].Cells["Speed3FixedValue"].Style.BackColor = System.Drawing.Color.White;
                                }
                            }
                        }

                    }
                }


                if (!string.IsNullOrEmpty(message))
                {
                    // Removes the trailing separator: "a, b, " becomes "a, b," after Trim and "a,
                    // b" after TrimEnd.
                    MessageBox.Show(message.Trim().TrimEnd(','));
                    // Nothing is written while any check fails, but device.Value already holds the
                    // unscaled table text from GetTableValue. The next read or save replaces it.
                    return;
                }

                // Reached only when no cell failed; the result arrives in
                // RedisGroupDevice_AsyncWriteComplete.
                WriteDeviceList();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Commits pending edits and copies every cell back into its device by the same band
        /// offsets. Each save rebuilds the values from the table, so scaling from an earlier save
        /// never builds up.
        /// </summary>
        private void GetTableValue()
        {
            try
            {
                // Validate commits the focused editing control on Windows; EndEdit covers the case
                // the existing note describes.
                this.Validate();
                dgvBucket.EndEdit();   //Mono 下 Validate 不提交正在编辑的单元格
                for (int i = 0; i < paramDt.Rows.Count; i++)
                {
                    foreach (Device device in deviceList)
                    {
                        if (device.ClientHandle == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // An empty (DBNull) cell becomes an empty string, which
                            // WriteDeviceList skips when scaling.
                            device.Value = paramDt.Rows[i]["Duration"].ToString();
                        }
                        else if (device.ClientHandle - 30 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            device.Value = paramDt.Rows[i]["FrequencyInchStartTime"].ToString();
                        }
                        else if (device.ClientHandle - 60 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            device.Value = paramDt.Rows[i]["TimeInertia"].ToString();
                        }
                        else if (device.ClientHandle - 90 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            device.Value = paramDt.Rows[i]["TimeSpeed3"].ToString();
                        }
                        else if (device.ClientHandle - 120 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            device.Value = paramDt.Rows[i]["TimeInch"].ToString();
                        }
                        else if (device.ClientHandle - 150 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            // Convert.ToBoolean on a DBNull cell throws InvalidCastException. The
                            // catch logs it and stops the copy, which leaves the remaining devices
                            // with their previous values.
                            device.Value = Convert.ToBoolean(paramDt.Rows[i]["Speed3Continue"]) ? "1" : "0";
                        }
                        else if (device.ClientHandle - 180 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            device.Value = Convert.ToBoolean(paramDt.Rows[i]["FrequencyInchEnable"]) ? "1" : "0";
                        }
                        else if (device.ClientHandle - 210 == Convert.ToInt32(paramDt.Rows[i]["TankNo"]))
                        {
                            device.Value = paramDt.Rows[i]["Speed3FixedValue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        /// <summary>
        /// Turns each display value into the raw integer the device holds, then sends the whole
        /// list in one async write.
        /// </summary>
        private void WriteDeviceList()
        {
            try
            {
                foreach (var item in deviceList)
                {
                    // Empty values are not scaled but still go to AsyncWrite with an empty Value.
                    if (item == null || string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }
                    double decimalDigit = item.DecimalDigit;
                    // The reverse of the read scaling: "12.34" with DecimalDigit 2 becomes 1234.0
                    // and then "1234". Convert.ToInt32 rounds a fractional result to the nearest
                    // integer, and a non-numeric value throws and is logged.
                    item.Value = Convert.ToString((Convert.ToInt32(Convert.ToDouble(item.Value) * Math.Pow(10, decimalDigit))));
                }
                // Scaling replaces device.Value in place, so after this call the list holds raw
                // integers until the next read or GetTableValue.
                redisGroupDevice.AsyncWrite(deviceList);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        /// <summary>
        /// Reports the write result. Any non-GOOD item logs its address, shows one error and stops;
        /// otherwise the table is refreshed from Redis.
        /// </summary>
        private void RedisGroupDevice_AsyncWriteComplete(List<Device> ItemValues, object requestHandle)
        {
            try
            {
                foreach (var item in ItemValues)
                {
                    // Only the first failing item is reported, and no re-read follows, so the
                    // devices keep their scaled values until the user saves again.
                    if (item.ResultID != OperationEnum.GOOD)
                    {
                        string mCatalogError = Mtd.GetWordByCode("W1257", "存档出错，请重新存档");
                        Log.GetIns().WriteReadmeLog(new ArrayList() { "系统参数设置错误:" + item.Address }, Log.LogType.Controller);
                        MessageBox.Show(mCatalogError);
                        return;
                    }
                }
                // The read-back replaces the scaled integers in deviceList with display values and
                // redraws the table.
                ReadDeviceList();
                MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }
        #endregion

        #region 表格操作
        /// <summary>
        /// Shows and logs grid conversion errors, such as a cell value that cannot be stored in the
        /// column's type. Handling this event stops the grid's own default error dialog.
        /// </summary>
        private void dgvBucket_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
            Log.GetIns().WriteErrorLog(e.Exception, Log.LogType.Controller);
        }

        /// <summary>
        /// Colours the cell being edited and attaches the numeric key filter to the text editor.
        /// </summary>
        protected virtual void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = System.Drawing.Color.Aquamarine;
                // The cast assumes a TextBox editor; any other editing control throws, and the
                // catch logs it.
                TextBox txtBox = (TextBox)((DataGridView)sender).CurrentCell.DataGridView.EditingControl;
                // The grid reuses one editing control for many cells. Removing the handler before
                // adding it keeps exactly one cotrol_KeyPress subscription however often editing
                // starts.
                txtBox.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                txtBox.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Controller);
            }
        }

        /// <summary>
        /// Limits typed input to digits, control keys, one decimal point and up to four digits
        /// after the point.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // 48–57 are the ASCII digits '0'–'9' and codes up to 31 are control keys, so this
                // branch covers every other printable character.
                if ((e.KeyChar < 48 || e.KeyChar > 57) && e.KeyChar > 31)
                {
                    // 46 is '.', which is accepted only if the text has no point yet; every other
                    // printable character, including '-', is blocked.
                    if (e.KeyChar == 46)
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                            e.Handled = true;
                    }
                    else
                        e.Handled = true;
                }
                else
                {
                    // Control keys such as Backspace (8) always pass, so the user can delete even
                    // when the digit limit is reached.
                    if (e.KeyChar <= 31)
                    {
                        e.Handled = false;
                    }
                    else if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)
                    {
                        // Counts the digits after the existing point regardless of caret position.
                        // With "1.2345" in the cell, any further digit is blocked, even one typed
                        // before the point.
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().
                            Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                            e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.Controller);
            }
        }

        #endregion

        #region 语言切换

        /// <summary>
        /// 语言切换
        /// </summary>
        public virtual void SetFormLanguage(Control control, string language, List<WordLangMappingModel> listWordLangMapping, Dictionary<string, Hashtable> multilingual)
        {
            // Any failure in the lookup or renaming is logged, and the control keeps its designer
            // texts.
            try
            {
                // Stored before the guards below, because ChgLang and ChgLang2 read FrmControl for
                // the form name and for reflection.
                FrmControl = control;
                if (multilingual == null || multilingual.Count <= 0) return;
                // An unknown language leaves every text as designed; there is no fallback
                // language.
                if (!multilingual.ContainsKey(language)) return;

                Hashtable hTable = multilingual[language] as Hashtable;
                if (hTable == null || hTable.Count <= 0) return;

                if (listWordLangMapping == null || listWordLangMapping.Count <= 0) return;
                // Runs only when the language table and the mapping list are both non-empty.
                SetLanguage(control, language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        /// <summary>
        /// 语言切换总方法
        /// </summary>
        /// <param name="ctrl">控件</param>
        /// <param name="language">语言名称</param>
        /// <param name="hTable">哈希表</param>

        private void SetLanguage(Control ctrl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Control texts are renamed first, then context menu and status strip items; an
            // exception in either is logged and stops the rest.
            try
            {
                ChgLang(ctrl, language, listWordLangMapping, hTable);
                ChgLang2(language, listWordLangMapping, hTable);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
            }
        }

        /// <summary>
        /// 切换Control语言
        /// </summary>
        /// <param name="ctl">控制</param>
        /// <param name="language">语言名称</param>
        /// <param name="hTable">哈希表</param>
        private void ChgLang(Control ctl, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Renames this control and then each child recursively. Every lookup uses the root
            // FrmControl name as the form name, so nested controls share one namespace.
            string controlName = string.Empty;
            string showText = string.Empty;
            string formName = string.Empty;
            formName = FrmControl.Name;
            controlName = ctl.Name;
            showText = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
            // An empty lookup result keeps the existing text, so unmapped controls are left
            // unchanged.
            ctl.Text = string.IsNullOrEmpty(showText) ? ctl.Text : showText;
            foreach (var subCtrl in ctl.Controls)
            {
                // Exact type checks mean subclasses of Label, Button, CheckBox or DataGridView
                // skip these branches. They are still renamed by the recursive call at the end of
                // the loop.
                if (subCtrl.GetType() == typeof(Label))
                {
                    controlName = ((Label)subCtrl).Name;
                    showText = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(showText))
                    {
                        // Turns the literal two-character sequences \r\n stored in the word table
                        // into real line breaks.
                        showText = showText.Replace(@"\r\n", "\r\n");
                        ((Label)subCtrl).Text = showText;
                    }
                }
                else if (subCtrl.GetType() == typeof(Button))
                {
                    controlName = ((Button)subCtrl).Name;
                    showText = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(showText))
                    {
                        showText = showText.Replace(@"\r\n", "\r\n");
                        ((Button)subCtrl).Text = showText;
                    }
                }
                else if (subCtrl.GetType() == typeof(DataGridView))
                {
                    // Grid headers are looked up by column Name, for example "Duration", under the
                    // root form name.
                    foreach (DataGridViewColumn col in ((DataGridView)subCtrl).Columns)
                    {
                        controlName = col.Name;
                        showText = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                        if (!string.IsNullOrEmpty(showText))
                        {
                            showText = showText.Replace(@"\r\n", "\r\n");
                            col.HeaderText = showText;
                        }
                    }
                }
                else if (subCtrl.GetType() == typeof(CheckBox))
                {
                    controlName = ((CheckBox)subCtrl).Name;
                    showText = GetWordTextByFormControlName(formName, controlName, language, listWordLangMapping, hTable);
                    if (!string.IsNullOrEmpty(showText))
                    {
                        showText = showText.Replace(@"\r\n", "\r\n");
                        ((CheckBox)subCtrl).Text = showText;
                    }
                }
                // Recurses into every child, whatever its type, so controls nested in panels are
                // reached too.
                ChgLang((Control)subCtrl, language, listWordLangMapping, hTable);
            }
        }

        /// <summary>
        /// 切换右键及状态栏语言
        /// </summary>
        private void ChgLang2(string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Reflection returns the non-public instance fields of the root control's runtime
            // type, which includes the protected Defaults menu. Private fields declared only in
            // base classes are not returned.
            FieldInfo[] fields = FrmControl.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var item in fields)
            {
                // Matches on the simple type name, so fields whose type derives from
                // ContextMenuStrip or StatusStrip are skipped.
                switch (item.FieldType.Name)
                {
                    case "ContextMenuStrip":
                        ContextMenuStrip contextMenu = (ContextMenuStrip)item.GetValue(FrmControl);
                        // Each item is cast to ToolStripMenuItem, so a separator or any other item
                        // type throws InvalidCastException, which SetLanguage logs. Only top-level
                        // items are renamed, not sub-menu items.
                        foreach (ToolStripMenuItem toolStripMenuItem in contextMenu.Items)
                        {
                            string showText = GetWordTextByFormControlName(FrmControl.Name, toolStripMenuItem.Name, language, listWordLangMapping, hTable);
                            if (!string.IsNullOrEmpty(showText))
                            {
                                toolStripMenuItem.Text = showText.Replace(@"\r\n", "\r\n");
                            }
                        }
                        break;
                    case "StatusStrip":
                        StatusStrip statusStrip = (StatusStrip)item.GetValue(FrmControl);
                        foreach (var statuItem in statusStrip.Items)
                        {
                            // Only status labels are renamed; other status strip items keep their
                            // text.
                            if (statuItem.GetType() == typeof(ToolStripStatusLabel))
                            {
                                ToolStripStatusLabel toolLabel = (ToolStripStatusLabel)statuItem;
                                string showText = GetWordTextByFormControlName(FrmControl.Name, toolLabel.Name, language, listWordLangMapping, hTable);
                                toolLabel.Text = string.IsNullOrEmpty(showText) ? toolLabel.Text : showText;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 获取多语言文本
        /// </summary>
        protected string GetWordTextByFormControlName(string formName, string ControlName, string language, List<WordLangMappingModel> listWordLangMapping, Hashtable hTable)
        {
            // Returns the translated text for a form and control name pair, or an empty string
            // when there is no mapping or no entry for its word code. Callers treat empty as "keep
            // the current text".
            try
            {
                if (listWordLangMapping == null) return string.Empty;

                // The first mapping entry with this form and control name wins when there are
                // duplicates.
                WordLangMappingModel WordLangMappingModel = listWordLangMapping.Find(o => o.FormName == formName && o.ControlName == ControlName);
                // A word code that is missing from hTable, or maps to null, also yields an empty
                // string.
                return WordLangMappingModel != null ? (hTable.ContainsKey(WordLangMappingModel.WordCode) && hTable[WordLangMappingModel.WordCode] != null ? hTable[WordLangMappingModel.WordCode].ToString() : string.Empty) : string.Empty;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Controller);
                // Errors, for example a null hTable, are logged and yield an empty string, so one
                // bad lookup never stops the rename pass.
                return string.Empty;
            }
        }
        #endregion

    }

}
