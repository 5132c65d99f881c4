/*
 * Reads mail settings from an XML file in the application's base directory into private string
 * fields, then sends a message built from those fields over SMTP. The constructor calls
 * LoadConfig, so the fields are filled before Send can run. Send fills a "{0}" placeholder in the
 * subject and body with the tank number taken from its MailParameters argument, and splits the
 * recipient strings on semicolons. Both methods catch every exception and write it to the error
 * log instead of throwing. A missing or broken config file leaves the fields empty, so a later
 * Send fails inside its own catch and only logs.
 */
using System;
using System.Net.Mail;
using System.Xml;
using FilesOperation;
using FactorySettings.Common;
using System.Collections.Generic;

namespace FactorySettings.Email
{
    /// <summary>
    /// 邮件发送类
    /// </summary>
    public class SendMail
    {
        /// <summary>
        /// 主题
        /// </summary>
        string MailSubject = string.Empty;

        /// <summary>
        /// 内容
        /// </summary>
        string MailBody = string.Empty;

        /// <summary>
        /// 来源
        /// </summary>
        string MailFrom = string.Empty;

        /// <summary>
        /// 收件地址
        /// </summary>
        string MailTo = string.Empty;

        /// <summary>
        /// 抄送地址
        /// </summary>
        string MailCc = string.Empty;

        /// <summary>
        /// Host
        /// </summary>
        string MailHost = string.Empty;

        /// <summary>
        /// 端口        
        /// </summary>
        string MailPort = string.Empty;

        /// <summary>
        /// 邮箱ID
        /// </summary>
        string MailID = string.Empty;
        /// <summary>
        /// 邮箱密码
        /// </summary>
        string MailPassword = string.Empty;

        /// <summary>
        /// Holds the parsed config document; it is a field, so every call to LoadConfig loads into
        /// this same instance.
        /// </summary>
        private XmlDataDocument xmlData = new XmlDataDocument(); //声明一个xmlData对象
        /// <summary>
        /// Reused by LoadConfig, which sets IgnoreComments so that XML comments never appear among
        /// the child nodes that are cast to XmlElement below.
        /// </summary>
        XmlReaderSettings settings = new XmlReaderSettings();
        
        /// <summary>
        /// Loading here means a new instance is ready for Send without a separate setup call.
        /// </summary>
        public SendMail()
        {
            LoadConfig();
        }

        /// <summary>
        /// Walks the children of Project/Email1 and copies each child's Value attribute into the
        /// field its Name attribute selects. Names it does not know are ignored, and a repeated
        /// name overwrites the earlier value. Fields with no matching child keep their previous
        /// value, which is empty on first load. If Project or Email1 is absent, SelectSingleNode
        /// returns null and the resulting NullReferenceException is caught and logged.
        /// </summary>
        public void LoadConfig()
        {
            try
            {
                // The path is the base directory plus the file name, joined by plain
                // concatenation.
                if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "EmailConfig.xml"))
                {
                    //读取XML的Emal配置
                    settings.IgnoreComments = true;
                    using (XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "EmailConfig.xml", settings))
                    {

                    //加载xml数据
                    xmlData.Load(reader);
                    //得到任务节点下所有节点的数据
                    foreach (XmlNode Node in xmlData.SelectSingleNode("Project").SelectSingleNode("Email1").ChildNodes)
                    {
                        // Any child that is not an element, such as a text node, makes this cast
                        // throw InvalidCastException. The outer catch then logs it, and the
                        // remaining children are never read.
                        XmlElement xe = (XmlElement)Node;//将子节点类型转换为XmlElement类型   
                        // GetAttribute returns an empty string when the attribute is missing, so
                        // such a child falls through to the default case.
                        switch (xe.GetAttribute("Name").ToString())
                        {
                            case "Subject":
                                MailSubject = xe.GetAttribute("Value").ToString();
                                break;
                            case "Body":
                                MailBody = xe.GetAttribute("Value").ToString();
                                break;
                            case "MailFrom":
                                MailFrom = xe.GetAttribute("Value").ToString();
                                break;
                            case "MailTo":
                                MailTo = xe.GetAttribute("Value").ToString();
                                break;
                            case "MailCc":
                                MailCc = xe.GetAttribute("Value").ToString();
                                break;
                            case "SmtpHost":
                                MailHost = xe.GetAttribute("Value").ToString();
                                break;
                            case "SmtpPort":
                                MailPort = xe.GetAttribute("Value").ToString();
                                break;
                            case "UserID":
                                MailID = xe.GetAttribute("Value").ToString();
                                break;
                            case "Password":
                                // Only the password is passed through Mtd.Decrypt; the result is
                                // stored and later used as the SMTP credential.
                                MailPassword = Mtd.Decrypt(xe.GetAttribute("Value").ToString());
                                break;
                            default:
                                break;
                        }
                    }
                    reader.Close();
                    }
                }
                else
                {
                    // With no file, nothing is read and the fields stay as they were.
                    Log.GetIns().WriteErrorLog(new Exception("配置文件不存在"), Log.LogType.IMPORTANT);
                }
                
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.IMPORTANT);
            }
        }
        /// <summary>
        /// 发送E-mail
        /// </summary>
        /// <param name="mp">邮件参数</param>
        public void Send(MailParameters mp)
        {
            // Writes a start log line, builds and sends the message, then writes an end log line.
            // Any exception, such as an empty MailFrom, a bad address or an SMTP error, jumps to
            // the catch, so the end line is written only on success.
            try
            {
                List<string> listLog = new List<string>();
                listLog.Add("开始发送邮件");
                Log.GetIns().WriteReadmeLog(listLog);
                using (MailMessage msg = new MailMessage())
                {
                //主题
                msg.Subject = MailSubject;
                // The template is formatted only when it contains "{0}". For example, "Tank {0}
                // finished" with TankNo 7 becomes "Tank 7 finished". A null mp throws here only in
                // that case.
                if (MailSubject.IndexOf("{0}") >= 0) { msg.Subject = string.Format(MailSubject, mp.TankNo); }
                //内容
                msg.Body = MailBody;
                if (MailBody.IndexOf("{0}") >= 0) { msg.Body = string.Format(MailBody, mp.TankNo); }
                //来源
                msg.From = new MailAddress(MailFrom);
                //收信人
                string[] strMailTo = MailTo.Split(';');
                foreach (string to in strMailTo)
                {
                    if (!string.IsNullOrEmpty(to)) { msg.To.Add(to); }
                }
                //抄送人
                string[] strMailCc = MailCc.Split(';');
                // An empty MailCc splits into one empty piece, so the message gets no CC.
                foreach (string cc in strMailCc)
                {
                    if (!string.IsNullOrEmpty(cc)) { msg.CC.Add(cc); }
                }

                using (SmtpClient smtp = new SmtpClient())
                {
                //SMTP服务器
                smtp.Host = MailHost;
                // A missing or non-numeric SmtpPort makes int.Parse throw FormatException before
                // anything is sent.
                smtp.Port = int.Parse(MailPort);
                System.Net.NetworkCredential nc = new System.Net.NetworkCredential();
                nc.UserName = MailID;
                nc.Password = MailPassword;
                smtp.Credentials = nc;
                //发送
                smtp.Send(msg);
                }
                }
                listLog.Clear();
                // Logs the raw configured recipient strings, not the parsed address lists.
                listLog.Add( string.Format( "发送邮件结束,MailTo:{0},MailCc:{1}" , MailTo , MailCc));
                Log.GetIns().WriteReadmeLog(listLog);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.IMPORTANT);
            }
        }

    }
}
