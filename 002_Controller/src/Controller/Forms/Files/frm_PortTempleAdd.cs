/*
 * Dialog variant that adds a run of consecutive ports for one address in one pass, computing each
 * start number instead of asking for it and skipping the base class check delegates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Controller.Forms.Common;
using Controller.Forms.Model;
using RedisService.Redis;

namespace Controller.Forms.Files
{
    /// <summary>
    /// 按模板新增串口：一个IP的连续端口，每个端口接相同长度的设备，开始设备数接在已有设备之后
    /// </summary>
    public class frm_PortTempleAdd : frm_PortAdd
    {
        private NumericUpDown nudPortCount = new NumericUpDown { Name = "nudPortCount", Minimum = 1, Maximum = 100 };

        public frm_PortTempleAdd(List<PortModel> portList)
        {
            this.portList = portList;
            portRedisKey = "PORT";
            // The base constructor has already filled the panel; the start number input is
            // dropped, the count input appended, and OK moved back to the end.
            panel.Controls.Remove(nudDeviceStaNum);
            panel.Controls.Add(new Label { Text = "PortCount" });
            panel.Controls.Add(nudPortCount);
            panel.Controls.SetChildIndex(btnOK, panel.Controls.Count - 1);
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            string ip = txtIP.Text.Trim(), type = cbPortType.Text;
            if (ip == "" || !int.TryParse(txtPort.Text.Trim(), out int port))
                return;
            int length = (int)nudDeviceLength.Value;
            var same = portList.Where(w => w.IP == ip && w.PortType == type);
            // Next start is the highest start+length among entries with the same IP and type, else
            // 1; with existing entries 1+8 and 9+8 it is 17, and three ports of length 4 then get
            // 17, 21 and 25 on port, port+1 and port+2.
            int sta = same.Any() ? same.Max(w => w.DeviceStaNum + w.DeviceLength) : 1;
            var redisDB1 = RServer.GetDataBase(1);
            for (int i = 0; i < nudPortCount.Value; i++, sta += length)
                redisDB1.UpdateHashValue(portRedisKey, ip + ":" + (port + i), type + "," + sta + "," + length);
            MessageBox.Show(Mtd.GetWordByCode("W0140", "执行成功"));
            Close();
        }
    }
}
