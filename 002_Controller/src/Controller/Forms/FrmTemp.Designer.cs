using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using FrmTemp;
using RedisService.DeviceItem;
using RedisService.Redis;

namespace Controller.Forms
{
    // ReSharper disable once InconsistentNaming 
    public class FrmTemp : PublicFrmTemp
    {
        public RedisDatabaseEx redisDbEx;
        public RedisServer RServer;

        //redis服务集合
        public List<DeviceService> deviceServices = new List<DeviceService>();

        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        public Dictionary<string, System.Collections.Hashtable> _languageDic = new Dictionary<string, System.Collections.Hashtable>();

        private System.ComponentModel.IContainer components = null;

        public FrmTemp()
        {
        }

        #region [ 基礎函式 ] =================================================================
        public void setForm()
        {
            try
            {
                if (_systemConfig.Count > 0)
                {
                    //db服务器链接字符串
                    if (KeyTips(_systemConfig, "connstring")) Controller.Forms.Common.Mtd.ConnString = _systemConfig["connstring"];
                    // db服务器IP
                    if (KeyTips(_systemConfig, "DBIP")) Controller.Forms.Common.Mtd.DBIP = _systemConfig["DBIP"];
                    // Redis服务器
                    if (KeyTips(_systemConfig, "RedisConns")) Controller.Forms.Common.Mtd.RedisConns = _systemConfig["RedisConns"];
                    //Redis的IP
                    if (KeyTips(_systemConfig, "RedisIP")) Controller.Forms.Common.Mtd.RedisIP = _systemConfig["RedisIP"];
                    // 語系
                    if (KeyTips(_systemConfig, "Language")) Controller.Forms.Common.Mtd.Language = _systemConfig["Language"];
                    //磅桶本数
                    if (KeyTips(_systemConfig, "ScaleNum")) Controller.Forms.Common.Mtd.ScaleNum = Convert.ToInt16(_systemConfig["ScaleNum"]);
                    //空桶本数
                    if (KeyTips(_systemConfig, "EmptyScaleNum")) Controller.Forms.Common.Mtd.EmptyScaleNum = Convert.ToInt16(_systemConfig["EmptyScaleNum"]);
                    //每本磅桶数
                    if (KeyTips(_systemConfig, "EachScaleBucketNum")) Controller.Forms.Common.Mtd.EachScaleBucketNum = Convert.ToInt16(_systemConfig["EachScaleBucketNum"]);
                }
                
                //获取DeviceService配置项，用于获取Redis操作对象
                var xmlFilePath = Controller.Forms.Common.Mtd.AssemblyDirectory + "\\DeviceService.xml";
                if (!System.IO.File.Exists(xmlFilePath))
                {
                    MessageBox.Show(@"获取不到配置文件");
                    return;
                }
                var xml = ControllerLib.Business.Convert.XMLConvert.XMLFileConvertClass<List<DeviceService>>(xmlFilePath);
                deviceServices = xml.Where(w => w.Name == "1").ToList();
                // Redis服务IP
                string redisIp = deviceServices.Select(s => s.IP).FirstOrDefault();
                if (string.IsNullOrEmpty(redisIp))
                {
                    MessageBox.Show(@"获取不到DeviceService.xml配置项中配置的RedisIP地址");
                    return;
                }
                // Redis数据库Index
                int dbIndex = deviceServices.Select(s => s.DBIndex).FirstOrDefault();
                RServer = new RedisServer(redisIp);
                redisDbEx = RServer.GetDataBase(dbIndex);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.TraceMode);
                MessageBox.Show(ex.Message);
                Close();
            }
        }

        private bool KeyTips(Dictionary<string, string> keyValues, string key)
        {
            if (keyValues.ContainsKey(key))
                return true;
            MessageBox.Show(@"缺少系统配置项【" + key + @"】");
            return false;
        }

        public void SetLanguage()
        {
            if (Controller.Forms.Common.Mtd.listWordLangMapping.Count <= 0)
                Controller.Forms.Common.Mtd.listWordLangMapping = LoadFormWordMapping(Controller.Forms.Common.Mtd.AssemblyDirectory);
            if (Controller.Forms.Common.Mtd.languageDic.Count <= 0)
                Controller.Forms.Common.Mtd.languageDic = _languageDic;

            SetFormLanguage(this, Controller.Forms.Common.Mtd.Language, Controller.Forms.Common.Mtd.listWordLangMapping, Controller.Forms.Common.Mtd.languageDic);

        }

        #endregion



        #region [ Redis操作 ] =================================================================
        /// <summary>
        /// 判断值是否正确
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public string JudgeValue(List<Device> devices)
        {
            if (devices == null || !(devices.Count > 0)) return string.Empty;
            string strValueIncorrect = @"[{0}]" + Controller.Forms.Common.Mtd.GetWordByCode("W1218", "填写的值不正确");
            foreach (var device in devices)
            {
                if (device == null) continue;
                if (string.IsNullOrEmpty(device.Value)) continue;
                string value = device.Value.ToLower();
                double decimals = device.DecimalDigit;
                switch (device.DataType)
                {
                    case DataType.Bool:
                        if (value != "0" && value != "1" && value != "true" && value != "false")
                            return string.Format(strValueIncorrect, device.Description);
                        break;
                    case DataType.Int16:
                        if (!Controller.Forms.Common.Mtd.IsNumer(value) || !Controller.Forms.Common.Mtd.IsDouble(value)
                            || Convert.ToDouble(value) * Math.Pow(10, decimals) > short.MaxValue
                            || Convert.ToDouble(value) * Math.Pow(10, decimals) < short.MinValue)
                        {
                            return string.Format(strValueIncorrect, device.Description);
                        }
                        break;
                    case DataType.Int32:
                        if (!Controller.Forms.Common.Mtd.IsNumer(value) || !Controller.Forms.Common.Mtd.IsDouble(value)
                            || Convert.ToDouble(value) * Math.Pow(10, decimals) > int.MaxValue
                            || Convert.ToDouble(value) * Math.Pow(10, decimals) < int.MinValue)
                        {
                            return string.Format(strValueIncorrect, device.Description);
                        }
                        break;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Redis缩小倍数后的实际值
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public Device RedRedisPLCValue(Device device)
        {
            if (string.IsNullOrEmpty(device.Value)) return device;
            string value = device.Value;
            double decimals = device.DecimalDigit;
            switch (device.DataType)
            {
                case DataType.Bool:
                    device.Value = value == "1" ? "true" : "false";
                    break;
                case DataType.Int16:
                    device.Value = Convert.ToString(Convert.ToInt16(value) / Math.Pow(10, decimals));
                    break;
                case DataType.Int32:
                    device.Value = Convert.ToString(Convert.ToInt32(value) / Math.Pow(10, decimals));
                    break;
            }

            return device;
        }

        /// <summary>
        /// Redis缩小倍数后的实际值
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public List<Device> RedRedisPLCValue(List<Device> devices)
        {
            if (devices == null || !(devices.Count > 0)) return devices;
            foreach (var device in devices)
            {
                if (device == null) continue;
                if (!string.IsNullOrEmpty(device.LanguageCode))
                {
                    string desc = Controller.Forms.Common.Mtd.GetWordByCode(device.LanguageCode, "");
                    if (!string.IsNullOrEmpty(desc))
                        device.Description = desc;
                }
                if (string.IsNullOrEmpty(device.Value)) continue;
                string value = device.Value;
                double decimals = device.DecimalDigit;
                switch (device.DataType)
                {
                    case DataType.Bool:
                        device.Value = value == "1" ? "true" : "false";
                        break;
                    case DataType.Int16:
                        device.Value = Convert.ToString(Convert.ToInt16(value) / Math.Pow(10, decimals));
                        break;
                    case DataType.Int32:
                        device.Value = Convert.ToString(Convert.ToInt32(value) / Math.Pow(10, decimals));
                        break;
                }
            }

            return devices;
        }

        /// <summary>
        /// 写入Redis值
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public List<Device> WriteRedisPLCValue(List<Device> devices)
        {
            if (devices == null || !(devices.Count > 0)) return devices;
            foreach (var device in devices)
            {
                if (device == null || string.IsNullOrEmpty(device.Value)) continue;
                string value = device.Value;
                double decimals = device.DecimalDigit;
                switch (device.DataType)
                {
                    case DataType.Bool:
                        device.Value = Convert.ToBoolean(value) ? "1" : "0";
                        break;
                    case DataType.Int16:
                        device.Value = Convert.ToString(Convert.ToInt16(Convert.ToDouble(value) * Math.Pow(10, decimals)));
                        break;
                    case DataType.Int32:
                        device.Value = Convert.ToString(Convert.ToInt32(Convert.ToDouble(value) * Math.Pow(10, decimals)));
                        break;
                }
            }

            return devices;
        }

        /// <summary>
        /// 设置多语言
        /// </summary>
        /// <param name="devices"></param>
        /// <returns></returns>
        public void SetLanguage(List<Device> devices)
        {
            if (devices == null || !(devices.Count > 0)) return;
            foreach (var device in devices)
            {
                if (device == null) continue;
                if (string.IsNullOrEmpty(device.LanguageCode)) continue;

                string desc = Controller.Forms.Common.Mtd.GetWordByCode(device.LanguageCode, "");
                if (!string.IsNullOrEmpty(desc))
                    device.Description = desc;
            }
        }
        #endregion
         /// <summary>
        /// 深拷贝
        /// </summary>
        public static T ListDeepCopy<T>(T obj)
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
                xml.Serialize(stream, obj);
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                object retval = xml.Deserialize(stream);
                stream.Close();
                return (T)retval;
            }
        }

        /// <summary>
        /// 面板换上新的参数控件, 旧控件释放
        /// </summary>
        protected static void ReplaceControl(Control panel, Control uc)
        {
            while (panel.Controls.Count > 0)
            {
                panel.Controls[0].Dispose();
            }
            panel.Controls.Add(uc);
        }

        private void FrmTemp_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.TraceMode);
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "FrmTemp";
            this.Text = "FrmTemp";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmTemp_FormClosed);
            this.ResumeLayout(false);
        }

    }
}
