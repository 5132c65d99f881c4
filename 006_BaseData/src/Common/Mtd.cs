/*
 * Holds process-wide settings as static fields, plus shared helpers for validation, hashing, DES
 * encryption, file logging, config reading, log-folder cleanup and translation lookup. Data-access
 * code reads static fields such as IntegratedDbMode, BU_Code and MachineID to scope its queries,
 * and TestDBConn updates DatabaseConnectionOK. Translation goes through languageDic keyed by
 * Language, with a caller-supplied fallback text. Validation and conversion helpers are instance
 * methods, so callers create an Mtd; settings, logging and crypto are static. Several helpers
 * return false, an empty string or null on failure, while the logging and config readers rethrow.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using System.Data;
using System.Net.Sockets;
using FilesOperation;
using AutoScale.Model;

namespace BaseData.Common
{
    /// <summary>
    /// 物料桶管理系统常用方法
    /// </summary>
    public class Mtd
    {
        /// <summary>
        /// Backing store for AppConfigList; starts as an empty list, and the setter replaces the
        /// reference.
        /// </summary>
        static List<AppConfigModel> _AppConfigList = new List<AppConfigModel>() ;
        public static List<AppConfigModel> AppConfigList
        {
            get
            {
                return _AppConfigList;
            }
            set
            {
                _AppConfigList = value;
            }
        }

        /// <summary>
        /// 日志名称
        /// </summary>
        public static string LogNmae = "MaterialBucketsLog";


        /// <summary>
        /// 机台ID
        /// </summary>
        public static string MachineID = string.Empty;

        /// <summary>
        /// 公司ID
        /// </summary>
        public static string BU_Code = string.Empty;

        /// <summary>
        /// 包含机台物料桶
        /// </summary>
        public static int ScaleNum = 0;

        /// <summary>
        /// 不包含机台物料桶
        /// </summary>
        public static int EmptyScaleNum = 0;

        /// <summary>
        /// 每个物料桶SMD数量
        /// </summary>
        public static int EachScaleBucketNum = 0;

        /// <summary>
        /// 综合数据库模式
        /// </summary>
        public static bool IntegratedDbMode = false;
		
		/// <summary>
        /// 是否启用辅料料桶
        /// </summary>
        public static bool MSBucket = false;

        /// <summary>
        /// 辅料料桶数量
        /// </summary>
        public static int MSBucketNum = 0;

        /// <summary>
        /// 离线配盘模式
        /// 0:离线, 1:在线
        /// </summary>
        public static  int OnLineManualScaleType = 0;

        #region 设备参数
        /// <summary>
        /// 数据库连接正常
        /// </summary>
        public static bool DatabaseConnectionOK = true;
        /// <summary>
        /// 用户名
        /// </summary>
        public static string UserName = string.Empty;
        /// <summary>
        /// 工号
        /// </summary>
        public static string UserNo = string.Empty;
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnString = string.Empty;
        /// <summary>
        ///  远程数据库IP数据库IP
        /// </summary>
        public static string DBIP = string.Empty;

        public static RedisOperation.RedisServer rdServer;

        /// <summary>
        /// Redis连接字符串
        /// </summary>
        public static string RedisConns = string.Empty;

        /// <summary>
        /// Redis 数据库IP
        /// </summary>
        public static string RedisIP = string.Empty;

        public static RedisOperation.RedisDatabaseEx rhdb14;
        public static RedisOperation.RedisDatabaseEx rhdb15;
        /// <summary>
        /// Encrypt and Decrypt each clone this array before use, so the shared array itself is
        /// never handed to the DES provider.
        /// </summary>
        static byte[] IV = { 0x00, 0x00, 0x00, 0x00, 0x00,
                               0x00, 0x00, 0x00 };
        #endregion

        /// <summary>
        /// 系统选择语言
        /// </summary>
        public static string Language = string.Empty;

        /// <summary>
        /// 多语言词库文件路径
        /// </summary>
        public static string filePathWordBank = AppDomain.CurrentDomain.BaseDirectory + "\\MultiLanguageXML\\MultiLanguageWordBank.xml";

        /// <summary>
        /// 多语言对应文件路径
        /// </summary>
        public static string filePathMapping = AppDomain.CurrentDomain.BaseDirectory + "\\MultiLanguageXML\\MultiLanguageFormWordMapping.xml";

        /// <summary>
        /// 多语言词库表
        /// </summary>
        public static DataTable dtMultiLanguageWordBank = null;

        /// <summary>
        /// 多语言词_窗体控件表
        /// </summary>
        public static DataTable dtMultiLanguageMapping = null;

        /// <summary>
        /// 非法串
        /// </summary>
        public static string UnSafeStr = "; , / [ ] { } % @ * ! '";

        /// <summary>
        /// 窗体Label、GroupBox、CheckBox、ToolStripMenuItem、Button、RadioButton控件翻译参照表
        /// </summary>
        public static List<FrmTemp.WordLangMappingModel> listWordLangMapping = new List<FrmTemp.WordLangMappingModel>();

        /// <summary>
        /// Maps a language key, compared with Language, to a word-code table; GetWordByCode reads
        /// it and returns its fallback when the dictionary is empty or lacks the current language.
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 判断程序是否为设计模式
        /// </summary>
        /// <returns></returns>
        public static bool IsDesignMode()
        {
            bool returnFlag = false;

            // The second check on the process name "devenv" returns true whenever the code runs
            // inside that process, even when LicenseManager does not report design time.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                returnFlag = true;
            }
            else if (Process.GetCurrentProcess().ProcessName == "devenv")
            {
                returnFlag = true;
            }

            return returnFlag;
        }
        /// <summary>
        /// 是否是日期
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public  bool IsDate(string str)
        {
            try {
                // DateTime.Parse follows the current culture, so the same text can pass on one
                // machine and fail on another; any parse failure yields false.
                DateTime dt = System.DateTime.Parse(str);
                return true;
            }
            catch 
            {                
                return false;
            }
        }


        /// <summary>
        /// 正则表达式
        /// </summary>
        /// <param name="regexString"></param>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool RegexValidate(string regexString, string validateString)
        {
            // The pattern is compiled on every call; validateString is trimmed first, so a null
            // value throws.
            Regex reg = new Regex(regexString);
            return reg.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 是否为浮点
        /// </summary>
        /// <param name="?"></param>
        public bool isFloat(string validateString)
        {
            // Accepts digits with an optional fractional part: "12" and "12.5" pass, while "-1",
            // ".5" and "1." fail.
            Regex reg = new Regex(@"^\d+(\.\d+)?$");
            return reg.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 是否为正整数
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isPosNum(string validateString)
        {
            // Requires a nonzero first digit with an optional "+": "+7" and "120" pass, while "0"
            // and "007" fail.
            Regex reg = new Regex(@"^\+?[1-9][0-9]*$");
            return reg.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 是否为有效Email
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isEmail(string validateString)
        {
            Regex reg = new Regex("^\\w+((-\\w+)|(\\.\\w+))*\\@[A-Za-z0-9]+((\\.|-)[A-Za-z0-9]+)*\\.[A-Za-z0-9]+$");
            return reg.IsMatch(validateString.Trim());
        }
        /// <summary>
        /// 生成MD5加密码
        /// </summary>
        /// <param name="inStr"></param>
        /// <returns></returns>
        public string MD5(string inStr)
        {
            MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Text is encoded as GB2312 before hashing, so non-ASCII input hashes differently than
            // it would from UTF-8 bytes; the result is 32 lowercase hex characters, two per byte
            // via "x2".
            Byte[] bs = System.Text.Encoding.GetEncoding("GB2312").GetBytes(inStr);
            Byte[] ms = md5.ComputeHash(bs);
            string outStr = "";
            for (int i = 0; i < ms.Length; i++)
            {
                outStr += ms[i].ToString("x2");
            }
            return outStr;

        }

        /// <summary>  
        /// 加密  
        /// </summary>  
        public static string Encrypt(string Key, string str)
        {
            // Only the first 8 characters of Key are used. This line is outside the try, so a Key
            // shorter than 8 characters throws instead of returning empty. Eight ASCII characters
            // give the 8-byte DES key; characters that encode to more bytes make CreateEncryptor
            // fail, and the method then returns empty.
            byte[] temp_key = UTF8Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] temp_iv = (byte[])IV.Clone();

            byte[] param = UTF8Encoding.UTF8.GetBytes(str);
            try
            {
                DESCryptoServiceProvider dsp = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                //创建加密流  
                CryptoStream cryptoStream = new CryptoStream(
                    memoryStream, dsp.CreateEncryptor(temp_key, temp_iv), CryptoStreamMode.Write);
                //将加密后的字节数组写入流中  
                cryptoStream.Write(param, 0, param.Length);
                // FlushFinalBlock writes the padded last block; without it the output would lack
                // the final block.
                cryptoStream.FlushFinalBlock();
                // The result is Base64, the form Decrypt expects.
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>  
        /// 解密  
        /// </summary>  
        /// <param name="Key"></param>  
        /// <param name="DecryptStr"></param>  
        /// <returns></returns>  
        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // This is inside the try, so a short Key, bad Base64 or a mismatched key all give
                // an empty string. That result cannot be told apart from decrypting an encrypted
                // empty string. Decryption needs the same first 8 key characters that Encrypt
                // used.
                byte[] temp_key = UTF8Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] temp_iv = (byte[])IV.Clone();
                byte[] param = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider dsp = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                //创建加密流  
                CryptoStream cryptoStream = new CryptoStream(
                    memoryStream, dsp.CreateDecryptor(temp_key, temp_iv), CryptoStreamMode.Write);
                //完成解密  
                cryptoStream.Write(param, 0, param.Length);
                cryptoStream.FlushFinalBlock();
                return UTF8Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 写本地日志
        /// </summary>
        /// <param name="str"></param>
        public static void WriteLog(string str)
        {
            try
            {
                // Writes to the default log.txt in append mode with a timestamp.
                WriteLog(string.Empty, str, 1, true);
            }
            catch
            { 
                throw;
            }
        }

        /// <summary>
        /// 写本地日志
        /// </summary>
        /// <param name="str">写入文件名</param>
        /// <param name="i">0、重写本地日志;1、末尾加入</param>
        /// <param name="filePath">写入文件地址</param>
        /// <param name="AppendTime">是否添加日期</param>
        public static void WriteLog(string filePath, string str, int i, bool AppendTime)
        {
            //如果文件夹不存在则创建
            if (string.IsNullOrEmpty(filePath))
            {
                // An empty path falls back to log.txt in the application base directory.
                filePath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";
            }
            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }
            // An i of 0 overwrites the file; any other value appends.
            StreamWriter sw = i == 0 ? new StreamWriter(filePath) : File.AppendText(filePath);

            try
            {
                StringBuilder txt = new StringBuilder(str);
                if (AppendTime)
                {
                   // The timestamp follows the text in the form " [yyyy-MM-dd HH:mm:ss]", and
                   // every entry ends with CRLF.
                   txt.Append(" [" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]");
                }
                
                txt.Append("\r\n");
                sw.Write(txt.ToString());
            }
            catch { throw; }
            finally
            {
                // The writer is closed even when Write throws, releasing the file for the next
                // call.
                sw.Close();
            }
        }

        /// <summary>
        /// 写本地日志
        /// </summary>
        /// <param name="str">写入文件名</param>
        /// <param name="i">0、重写本地日志;1、末尾加入</param>
        /// <param name="filePath">写入文件地址</param>
        public static void WriteLog(string filePath, List<string> lt, int i)
        {
            //如果文件夹不存在则创建
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";
            }
            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }
            StreamWriter sw = i == 0 ? new StreamWriter(filePath) : File.AppendText(filePath);

            try
            {

                // Each list item becomes its own CRLF-terminated line; an empty list leaves the
                // file empty when i is 0 and unchanged otherwise.
                foreach (string s in lt)
                {
                    sw.Write(s + "\r\n");
                }
            }
            catch { throw; }
            finally
            {
                sw.Close();
            }
        }
        /// <summary>
        /// 获取AppCofing.xml配置文件中某项数值
        /// </summary>
        /// <param name="ConfigName">Key</param>
        /// <returns></returns>
        public static string GetConfigValue(string ConfigName)
        {
            XmlDataDocument xmldoc = new XmlDataDocument();
            string strValue = string.Empty;
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "app.config.xml"))
            {
                try
                {
                    xmldoc.Load(AppDomain.CurrentDomain.BaseDirectory + "app.config.xml");
                    // Only direct children of the root "configuration" element are scanned,
                    // matched on their Name attribute. If several match, the last one's Value
                    // wins; no match returns an empty string. A file without a configuration root
                    // throws.
                    foreach (XmlNode xmlNode in xmldoc.SelectSingleNode("configuration").ChildNodes)
                    {
                        XmlElement xe = xmlNode as XmlElement;
                        if (xe != null && xe.GetAttribute("Name").ToString() == ConfigName)
                        {
                            strValue = xe.GetAttribute("Value").ToString();
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
            else
            {
                // A missing file is an error here, unlike a missing key, which just yields an
                // empty string.
                throw new Exception("Config file does not exist");
            }
            return strValue;
        }

        /// <summary>
        /// 测试数据库连接
        /// </summary>
        public static void TestDBConn()
        {
            try
            {
                try
                {
                    // A setting of "dbhost:1433" gives host "dbhost" and port 1433. With no port
                    // part the port defaults to 80, and an empty host part falls back to the
                    // loopback address. A missing setting or a non-numeric port throws and lands
                    // in the catch, which marks the database as unreachable.
                    string[] arrRemoteDBIP = System.Configuration.ConfigurationManager.AppSettings["RemoteDBIP"].ToString().Split(new char[] { ':' });

                    string RemoteDBIP = string.IsNullOrEmpty(arrRemoteDBIP[0]) ? "127.0.0.1" : arrRemoteDBIP[0];
                    string RemoteDBPort = arrRemoteDBIP.Length < 2 || string.IsNullOrEmpty(arrRemoteDBIP[1]) ? "80" : arrRemoteDBIP[1];

                    // Waits at most 500 ms for the TCP connection.
                    DatabaseConnectionOK = Mtd.TestConnection(RemoteDBIP, int.Parse(RemoteDBPort), 500);

                }
                catch
                {
                    DatabaseConnectionOK = false;
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// 测试连接
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="millisecondsTimeout"></param>
        /// <returns></returns>
        public static bool TestConnection(string host, int port, int millisecondsTimeout)
        {
            TcpClient td = new TcpClient();
            {
                try
                {
                    // WaitOne returns after the timeout even while the connect is still pending,
                    // and the result is whatever Connected reports at that moment, so a slow but
                    // reachable host reads as false; the finally block closes the client either
                    // way.
                    td.BeginConnect(host, port, null, null).AsyncWaitHandle.WaitOne(millisecondsTimeout);
                    return td.Connected;
                }
                catch (Exception exp)
                {
                    throw exp;
                }
                finally
                {
                    td.Close();
                }
            }
        }

        /// <summary>
        /// Reads LogDirs.xml from the base directory: a days element gives the retention in days,
        /// and a dirs element lists directory paths relative to the base directory. Files anywhere
        /// below those directories whose creation time is older than the retention are deleted,
        /// then emptied subdirectories are removed. Nothing happens when LogDirs.xml is absent, and
        /// every error is swallowed.
        /// </summary>
        public void ClearLogs()
        {
            try
            {
                // Stays zero when no days element is read, in which case every file created before
                // now counts as old.
                TimeSpan Days = new TimeSpan();

                List<string> dirPathList = new List<string>();
                List<string> filePathList = new List<string>();

                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "LogDirs.xml"))
                {
                    //1、加载日志目录文件。
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(AppDomain.CurrentDomain.BaseDirectory + "LogDirs.xml");
                    // ChildNodes[1] is the second top-level node, which is the root element when
                    // the file starts with an XML declaration; child elements other than days and
                    // dirs are ignored.
                    foreach (XmlNode xmlNode in xmldoc.ChildNodes[1])
                    {
                        if (xmlNode.Name.Equals("days"))
                        {
                            Days = new TimeSpan(Convert.ToInt32(xmlNode.InnerText), 0, 0, 0);//保留天数
                        }
                        else if (xmlNode.Name.Equals("dirs"))
                        {
                            foreach (XmlNode xmlNode2 in xmlNode.ChildNodes)
                            {
                                dirPathList.Add(AppDomain.CurrentDomain.BaseDirectory + xmlNode2.InnerText);
                            }
                        }
                    }

                    //2、整理要删除的文件.
                    foreach (string item in dirPathList)
                    {
                        //添加旧文件
                        if (!Directory.Exists(item)) continue;
                        // With days set to 7, a file created ten days ago gives a span of 10 days,
                        // which is greater than 7, so it is collected.
                        filePathList.AddRange(Directory.GetFiles(item, "*", SearchOption.AllDirectories).Where(o => DateTime.Now - new FileInfo(o).CreationTime > Days).ToList());
                    }

                    //3、删除旧文件。
                    foreach (string path in filePathList)
                    {
                        // A file that cannot be deleted is skipped without stopping the rest.
                        try { File.Delete(path); } catch { }
                    }

                    //4、删除空目录。
                    foreach (string item in dirPathList)
                    {
                        // DeleteEmptyDir never removes the listed directories themselves; only
                        // subdirectories below them can go.
                        DeleteEmptyDir(item, dirPathList);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 递归删除空目录
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteEmptyDir(string path, List<string> ltDirs)
        {
            try
            {
                // Recurses depth-first, so children are handled before their parent. A directory
                // in ltDirs is never deleted; any other goes to Directory.Delete, which fails
                // while the directory still holds files, and that failure is swallowed. For a
                // listed "Logs" with an empty "Logs\A" and a "Logs\B" holding a file, A is deleted
                // while B and Logs remain.
                string[] dirArray = Directory.GetDirectories(path);
                if (dirArray.Length == 0)
                {

                    foreach (string item in ltDirs)
                    {
                        if (path == item)
                        {
                            return;
                        }
                    }
                }

                for (int i = 0; i < dirArray.Length; i++)
                {

                    DeleteEmptyDir(dirArray[i], ltDirs);
                }

                if (ltDirs.Contains(path)) return;
                Directory.Delete(path);

            }
            catch
            {
            }
        }
        /// <summary>
        /// 获取程序集目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; taking its Path and unescaping it turns "%20" back into
                // spaces before the file name is stripped.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }
        /// <summary>
        ///获取AssemblyDirectory的上一层目录路径
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            get
            {
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                // Cuts at the last backslash, so "C:\App\Bin" becomes "C:\App", and LoginFrom
                // appends "\MenuAuth" to this. A path without a backslash makes LastIndexOf return
                // -1, and Substring throws.
                return path.Substring(0, path.LastIndexOf("\\"));
            }
        }

        /// <summary>
        /// 获取总的物料桶数量
        /// </summary>
        ///<returns></returns>
        public static int MachineNum()
        {
            // With ScaleNum 10, EmptyScaleNum 2 and EachScaleBucketNum 4 this gives (10 - 2) * 4 =
            // 32.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }

        /// <summary>
        /// DataTable转为XML字符串
        /// </summary>
        /// <param name="xmlDS"></param>
        /// <returns></returns>
        public string ConvertDataTableToXML(DataTable xmlDS)
        {
            System.Xml.XmlTextWriter xmlStream = null;
            try
            {
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                // UTF8Encoding(false) writes no byte-order mark, so the decoded string does not
                // start with one; any failure returns an empty string.
                xmlStream = new System.Xml.XmlTextWriter(memoryStream, new System.Text.UTF8Encoding(false));
                xmlDS.WriteXml(xmlStream);
                // The stream is read back from its start, and the whole buffer is decoded as UTF-8
                // and trimmed.
                int count = (int)memoryStream.Length;
                byte[] temp = new byte[count];
                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);
                memoryStream.Read(temp, 0, count);

                UTF8Encoding ssd = new UTF8Encoding();
                string returnStr = ssd.GetString(temp);
                return returnStr.Trim();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                if (xmlStream != null)
                    xmlStream.Close();
            }
        }

        /// <summary>
        /// XML转为DataSet
        /// </summary>
        /// <param name="xmlData"></param>
        /// <returns></returns>
        public DataSet ConvertXMLToDataSet(string xmlData)
        {
            System.Xml.XmlTextReader xmlStream = null;
            try
            {
                DataSet ds = new DataSet();
                xmlStream = new System.Xml.XmlTextReader(new System.IO.StringReader(xmlData));
                // DTD processing is prohibited, so input carrying a DOCTYPE is rejected and, like
                // any other parse failure, returns null.
                xmlStream.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                ds.ReadXml(xmlStream);
                return ds;
            }
            catch (System.Exception)
            {
                return null;
            }
            finally
            {
                if (xmlStream != null)
                    xmlStream.Close();
            }
        }
        /// <summary>
        /// 校验字符串是否为英数组成
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isEnNum(string validateString)
        {
            // Requires at least one ASCII letter or digit and nothing else, so empty or
            // whitespace-only input fails after trimming.
            Regex reg = new Regex(@"^[A-Za-z0-9]+$");
            return reg.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 校验是否有效Sql语句非法字符串
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isSafeSqlStr(string validateString)
        {
            bool inject = true;
            try
            {
                // Empty or whitespace input returns true without further checks; null throws
                // inside the try and returns false.
                if (validateString.Trim() != "")
                {
                    string str_Regex = "and|or|exec|execute|insert|select|delete|update|alter|create|drop|count|\\*|chr|char|asc|mid|substring|master|truncate|declare|xp_cmdshell|restore|backup";
                    string[] anyDir = str_Regex.Split('|');
                    foreach (string s in anyDir)
                    {
                        // Each word must match as a whole word in the lower-cased input, so
                        // "order" does not trip "or" but "a or b" does.
                        if (Regex.IsMatch(validateString.ToLower(), "\\b" + Regex.Escape(s) + "\\b"))
                        {
                            inject = false;
                        }
                    }
                    if (inject)
                    {
                        // Runs only when no keyword matched. Any character in the class makes the
                        // result false, including the literal '|' written between the
                        // alternatives, so "a|b" fails.
                        Regex r = new Regex(@"[;|,|\/|\[|\]|\}|\{|%|@|\*|!|\']");
                        if (r.IsMatch(validateString.Trim()))
                        {
                            inject = false;
                        }
                    }
                }
            }
            catch
            {
                inject = false;
            }
            return inject;
        }

        /// <summary>
        /// 是否只包含汉字，数字，字母，下划线（_）和横线（-）
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isRegularWords(string validateString)
        {
            // The first character must be an ASCII letter or digit, followed by up to 49 letters,
            // digits, '_' or '-', so at most 50 characters in all; "_a" fails.
            Regex reg = new Regex(@"^[a-zA-Z0-9][a-zA-Z0-9_-]{0,49}$");
            return reg.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 获取指定词组的翻译内容
        /// </summary>
        /// <param name="wordCode">词组代码</param>
        /// <param name="msg">未匹配到时的默认值</param>
        /// <returns>翻译内容</returns>
        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // Each missing level falls back to msg: no dictionaries, no entry for Language, an
                // empty table, or an absent or null word.
                if (languageDic == null || languageDic.Count <= 0)
                {
                    return msg;
                }
                if (!languageDic.ContainsKey(Mtd.Language))
                {
                    return msg;
                }

                Hashtable ht = languageDic[Mtd.Language];

                if (ht == null || ht.Count <= 0)
                {
                    return msg;
                }

                if (ht.ContainsKey(wordCode) && ht[wordCode] != null)
                {
                    return ht[wordCode].ToString();
                }
                else
                {
                    return msg;
                }
            }
            catch
            {
                throw;
            }
        }


    }
}
