/*
 * Windows Forms dialog that records a port entry: the caller fills portList, RServer, portRedisKey
 * and the two check delegates, the user enters an address, port, type, start number and length,
 * and OK runs both checks before handing one hash field to database 1 of RServer. The controls are
 * protected so a subclass can rearrange the panel and replace the OK handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Controller.Forms.Common;
using Controller.Forms.Model;
using RedisService.Redis;

namespace Controller.Forms.Files
{
    /// <summary>
    /// 新增串口：IP:端口 -> 类型,开始设备数,长度 (Redis 1 号库哈希 portRedisKey)
    /// </summary>
    public class frm_PortAdd : Form
    {
        public string portRedisKey;
        public RedisServer RServer;
        public List<PortModel> portList;
        /// <summary>
        /// Check delegates return an error message, or null/empty when the value is acceptable;
        /// both are invoked with no null check, so they must be set before OK is clicked.
        /// </summary>
        public Func<List<PortModel>, string, string, string, string> isDeviceStaNum;
        public Func<List<PortModel>, string, string, string, string, string> isDeviceLength;

        protected TextBox txtIP = new TextBox { Name = "txtIP" };
        protected TextBox txtPort = new TextBox { Name = "txtPort" };
        protected ComboBox cbPortType = new ComboBox { Name = "cbPortType", DropDownStyle = ComboBoxStyle.DropDownList };
        protected NumericUpDown nudDeviceStaNum = new NumericUpDown { Name = "nudDeviceStaNum", Minimum = 1, Maximum = 9999 };
        protected NumericUpDown nudDeviceLength = new NumericUpDown { Name = "nudDeviceLength", Minimum = 1, Maximum = 9999 };
        protected Button btnOK = new Button { Name = "btnOK", Text = "确定" };
        protected FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public frm_PortAdd()
        {
            // The type list holds two entries and starts on the first, so type is never empty.
            cbPortType.Items.AddRange(new object[] { "I", "T" });
            cbPortType.SelectedIndex = 0;
            panel.Controls.AddRange(new Control[] { new Label { Text = "IP" }, txtIP, new Label { Text = "Port" }, txtPort, new Label { Text = "PortType" }, cbPortType,
                new Label { Text = "DeviceStaNum" }, nudDeviceStaNum, new Label { Text = "DeviceLength" }, nudDeviceLength, btnOK });
            Controls.Add(panel);
            Text = "新增串口";
            StartPosition = FormStartPosition.CenterParent;
            btnOK.Click += btnOK_Click;
        }

        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
            string ip = txtIP.Text.Trim(), port = txtPort.Text.Trim(), type = cbPortType.Text;
            // A blank address or port ends silently with no message; the port text is not checked
            // for being numeric.
            if (ip == "" || port == "")
                return;
            string msg = isDeviceStaNum(portList, ip, type, nudDeviceStaNum.Value.ToString());
            // The length check runs only when the start-number check passed, so at most one
            // message is shown.
            if (string.IsNullOrEmpty(msg))
                msg = isDeviceLength(portList, ip, type, nudDeviceStaNum.Value.ToString(), nudDeviceLength.Value.ToString());
            if (!string.IsNullOrEmpty(msg))
            {
                MessageBox.Show(msg);
                return;
            }
            // Field is "<ip>:<port>" and value is type, start and length joined by commas: type I,
            // start 1, length 8 gives "I,1,8"; the NumericUpDown values print without decimals
            // because DecimalPlaces is left at 0.
            RServer.GetDataBase(1).UpdateHashValue(portRedisKey, ip + ":" + port, type + "," + nudDeviceStaNum.Value + "," + nudDeviceLength.Value);
            MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            // The dialog closes only after a successful save; a failed check leaves it open for
            // correction.
            Close();
        }
    }
}
