/*
 * Edits the name/value pairs stored as child elements of Project/Email1 in EmailConfig.xml, in the
 * application base directory. The constructor creates only the save button. The Load handler reads
 * the file into the shared XmlDocument and adds one label and one text box per element, tagging
 * each box with its element. The save handler writes the box texts back into those same elements
 * and saves the document over the file, so only elements read during Load can be changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using FactorySettings.Common;
using FilesOperation;

namespace FactorySettings.Froms
{
    /// <summary>
    /// 邮件设置: 编辑程序目录下的 EmailConfig.xml (Project/Email1/*[@Name,@Value], SendMail 读取)
    /// </summary>
    public class frmEmailConfig : Form
    {
        private readonly string configFile = AppDomain.CurrentDomain.BaseDirectory + "EmailConfig.xml";
        private XmlDocument xmlDoc = new XmlDocument();
        private Button btnSave;

        public frmEmailConfig()
        {
            btnSave = new Button { Name = "btnSave", Text = "保存(&S)", Size = new Size(75, 23) };
            btnSave.Click += btnSave_Click;
            Controls.Add(btnSave);
            // AcceptButton makes Enter in any text box run the save handler.
            AcceptButton = btnSave;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmEmailConfig";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "邮件设置";
            Load += frmEmailConfig_Load;
        }

        /// <summary>
        /// 每个配置项一行: 名称 + 值 (密码不显示, 填写后加密保存)
        /// </summary>
        private void frmEmailConfig_Load(object sender, EventArgs e)
        {
            try
            {
                xmlDoc.Load(configFile);
                int y = 12;
                // If the Project or Email1 node is missing, SelectSingleNode returns null and this
                // line throws. The catch logs the error and shows the message, and the form is
                // left with only the button.
                foreach (XmlNode node in xmlDoc.SelectSingleNode("Project").SelectSingleNode("Email1").ChildNodes)
                {
                    // Comment and text nodes are skipped, so only elements get a row.
                    if (!(node is XmlElement xe)) continue;
                    string name = xe.GetAttribute("Name");
                    Controls.Add(new Label { Text = name, Location = new Point(12, y + 3), AutoSize = true });
                    // The Password box starts empty and masked, so the stored encrypted value is
                    // never shown.
                    Controls.Add(new TextBox { Name = "txt" + name, Tag = xe, Text = name == "Password" ? string.Empty : xe.GetAttribute("Value"), UseSystemPasswordChar = name == "Password", Location = new Point(90, y), Size = new Size(300, 21) });
                    // Rows are 28 pixels apart. With three elements the rows sit at y 12, 40 and
                    // 68 and y ends at 96, so the button goes to 100 and the client height becomes
                    // 135.
                    y += 28;
                }
                btnSave.Location = new Point(315, y + 4);
                ClientSize = new Size(402, y + 39);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.IMPORTANT);
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (Control con in Controls)
                {
                    if (!(con is TextBox txt) || !(txt.Tag is XmlElement xe)) continue;
                    // Non-password values are saved trimmed. A blank password box leaves the
                    // existing encrypted value untouched; any other text is encrypted through
                    // Mtd.Encrypt before it is stored.
                    if (xe.GetAttribute("Name") != "Password")
                        xe.SetAttribute("Value", txt.Text.Trim());
                    else if (txt.Text.Length > 0)
                        xe.SetAttribute("Value", Mtd.Encrypt("CHANGEME", txt.Text));
                }
                xmlDoc.Save(configFile);
                // Setting DialogResult closes a modally shown dialog with OK; if saving fails, the
                // dialog stays open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.IMPORTANT);
                MessageBox.Show(ex.Message);
            }
        }
    }
}
