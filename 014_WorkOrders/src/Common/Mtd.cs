/*
 * Process-wide helpers for the work-order program. Public static fields hold configuration, login,
 * connection and language state that other code reads and writes directly, alongside static and
 * instance utilities. Encrypt and Decrypt share one fixed IV and the same key derivation, so text
 * round-trips only under a matching key. The logging, config and connection helpers work from the
 * application base directory and app settings. TestDBConn stores its result in
 * DatabaseConnectionOK, and GetWordByCode reads languageDic under the current Language.
 */
using FilesOperation;
using FrmTemp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WorkOrders.dbHelper;

namespace WorkOrders.Common
{
    /// <summary>
    /// Static members need no instance, but ClearLogs, the XML converters and the validators are
    /// instance methods and need a new Mtd().
    /// </summary>
    public class Mtd
    {
        #region 全局字符串
        /// <summary>
        /// 日志命名
        /// </summary>
        public static string LogNmae = "WorkOrdersLog";
        /// <summary>
        /// 机器ID，与远程数据库中的保持一致
        /// </summary>
        public static string MachineID = string.Empty;
        /// <summary>
        /// BU代码，与远程数据库中的保持一致
        /// </summary>
        public static string BU_Code = string.Empty;
        /// <summary>
        /// 数据库是否连接
        /// </summary>
        public static bool DatabaseConnectionOK = true;
        /// <summary>
        /// 放料
        /// </summary>
        public static bool Drop = true;
        /// <summary>
        /// 挡位数 秤数量
        /// </summary>
        public static int ScaleNum = 0;

        /// <summary>
        /// 备用挡位数 空秤数量
        /// </summary>
        public static int EmptyScaleNum = 0;
        /// <summary>
        /// 每挡批结数
        /// </summary>
        public static int EachScaleBucketNum = 0;

        /// <summary>
        /// 修改生效前台需要二次确认
        /// </summary>
        public static bool FormulaNeedVerify = false;
        /// <summary>
        /// 是否允许删除配方
        /// </summary>
        public static bool AllowDeleteFormula = false; 

        /// <summary>
        /// 0：不进行 1：进行手动配称  2：进行联机手动配秤，且需要进行颜色判断
        /// </summary>
        public static int OnLineManualScaleType = 0;
        /// <summary>
        /// 是否整机数据库模式
        /// </summary>
        public static bool IntegratedDbMode = false;
        /// <summary>
        /// 手动配称设置
        /// </summary>
        public static string ManualScaleConfig = "0-0-0-0-0-0";

        /// <summary>
        /// 参与扫描挡位全部扫描完标记
        /// </summary>
        public static bool MSBucket = false;

        #region 工单参数
        /// <summary>
        /// 导入工单文件路径-EXCEL
        /// </summary>
        public static string ImportPath = @"D:\File";

        /// <summary>
        /// 工单回写路径
        /// </summary>
        public static string WorkOrderCompletionPath = @"D:\File";
        #endregion
        /// <summary>
        /// 存在MES系统
        /// </summary>
        public static bool MESExist = false;

        #endregion

        #region  连接数据库的全局参数

        /// <summary>
        /// 当前登录用户名
        /// </summary>
        public static string UserNo = string.Empty;
        /// <summary>
        /// 当前用户账号
        /// </summary>
        public static string UserName = string.Empty;
        /// <summary>
        /// 连接字符串
        /// </summary>
        public static string ConnString = string.Empty;
        /// <summary>
        /// 共享数据库IP
        /// </summary>
        public static string DBIP = string.Empty;
        /// <summary>
        /// Redis多台服务器
        /// </summary>
        public static string RedisConns = string.Empty;
        /// <summary>
        /// 本机的redisIP
        /// </summary>
        public static string RedisIP = string.Empty;

        //用于DES加密的默认向量
        private static byte[] IV = new byte[8] { 0x12, 0x34, 0x56, 120, 0x90, 0xab, 0xcd, 0xef };
        #endregion

        #region 多语言
        /// <summary>
        /// 当前语言
        /// </summary>
        public static string Language = string.Empty;
        /// <summary>
        /// 多语言词条库
        /// </summary>
        public static DataTable dtMultiLanguageWordBank = null;
        /// <summary>
        /// 多语言映射
        /// </summary>
        public static DataTable dtMultiLanguageMapping = null;
        /// <summary>
        /// 过程中不安全字符串
        /// </summary>
        public static string UnSafeStr = "; , / [ ] { } % @ * ! '";

        /// <summary>
        /// 20210620
        /// </summary>
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();
        /// <summary>
        /// 20210620
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        #endregion

        /// <summary>
        /// DES加密字符串
        /// </summary>
        /// <param name="Key">密钥</param>
        /// <param name="str">要加密的字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string Encrypt(string Key, string str)
        {
            // Only the first eight characters of Key are used, encoded as UTF-8. A shorter key
            // throws here, outside the try, so the caller sees that exception. Non-ASCII
            // characters give more than eight bytes, which DES rejects inside the try.
            byte[] rgbKey = ASCIIEncoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] rgbIV = IV;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(str);
            try
            {
                DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                // The provider's defaults apply, CBC with PKCS7 padding, so the output is always
                // whole 8-byte blocks.
                CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block, so reading the stream before it
                // would lose that block. Example: "abc" is 3 bytes, padded to 8, and Base64 of 8
                // bytes is 12 characters.
                cryptoStream.FlushFinalBlock();
                return Convert.ToBase64String(memoryStream.ToArray());
            }
            catch
            {
                // Any failure inside the try returns an empty string instead of throwing.
                return string.Empty;
            }
        }
        /// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="Key">密钥</param>
        /// <param name="DecryptStr">要解密的字符串</param>
        /// <returns>解密后的字符串</returns>
        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // Unlike in Encrypt, a key shorter than eight characters fails inside the try and
                // returns an empty string.
                byte[] rgbKey = ASCIIEncoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] rgbIV = IV;
                // Input must be Base64 as produced by Encrypt; anything else throws and ends in
                // the empty-string return.
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider DESProvider = new DESCryptoServiceProvider();
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, DESProvider.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cryptoStream.Write(inputByteArray, 0, inputByteArray.Length);
                cryptoStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
            catch
            {
                // An empty result is ambiguous, because decrypting the encryption of an empty
                // string also gives an empty string.
                return string.Empty;
            }
        }
        /// <summary>
        /// 写日志文件
        /// </summary>
        /// <param name="str">日志内容</param>
        public static void WriteLog(string str)
        {

            try
            {
                // Appends a timestamped line to log.txt in the base directory; the overload below
                // picks that default because the path is empty.
                WriteLog(string.Empty, str, 1, true);
                
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 日志记录
        /// </summary>
        /// <param name="filePath">日志文件路径</param>
        /// <param name="str">日志内容</param>
        /// <param name="i">标识写入方式（0-覆盖原文件，1-追加原文件）</param>
        /// <param name="AppendTime">是否加时间</param>
        public static void WriteLog(string filePath, string str, int i, bool AppendTime)
        {
            if (string.IsNullOrEmpty(filePath))
                filePath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";

            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }

            // Mode 0 overwrites the file and any other value of i appends. The writer is opened
            // before the try, so a failure to open throws without reaching the finally.
            StreamWriter sw = i == 0 ? new StreamWriter(filePath) : File.AppendText(filePath);

            try
            {
                // The time follows the text: "Start" becomes "Start [yyyy-MM-dd HH:mm:ss]" filled
                // with the current time, and each entry ends in CRLF.
                StringBuilder strB = new StringBuilder(str);
                if (AppendTime)
                    strB.Append(" [" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]");
                strB.Append("\r\n");
                sw.Write(strB.ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closing in finally releases the file even when the write fails, so later calls
                // can open it again.
                sw.Close();
            }
        }
        /// <summary>
        /// 日志记录
        /// </summary>
        /// <param name="filePath">日志文件路径</param>
        /// <param name="lt">日志列表</param>
        /// <param name="i">标识写入方式（0-覆盖原文件，1-追加原文件）</param>
        public static void WriteLog(string filePath, List<string> lt, int i)
        {
            if (string.IsNullOrEmpty(filePath))
                filePath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";

            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }

            // Same mode rule as above; with i = 0, an empty list leaves the file truncated to zero
            // length.
            StreamWriter sw = i == 0 ? new StreamWriter(filePath) : File.AppendText(filePath);

            try
            {
                foreach (string str in lt)
                {
                    // Each item becomes one CRLF-terminated line, with no timestamp.
                    sw.Write(str + "\r\n");
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                sw.Close();
            }
        }
        /// <summary>
        /// 返回配置文件值
        /// </summary>
        /// <param name="ConfigName"></param>
        /// <returns></returns>
        public static string GetConfigValue(string ConfigName)
        {
            // Reads app.config.xml from the base directory on every call; nothing is cached.
            string fileName = AppDomain.CurrentDomain.BaseDirectory + "app.config.xml";
            XmlDataDocument xd = new XmlDataDocument();

            string str = string.Empty;

            if (File.Exists(fileName))
            {
                try
                {
                    xd.Load(fileName);
                    // Expects a root element named configuration. With any other root,
                    // SelectSingleNode returns null and the resulting exception is rethrown.
                    foreach (XmlElement xe in xd.SelectSingleNode("configuration").ChildNodes.OfType<XmlElement>())
                    {
                        // The loop does not stop at a match, so when several elements share a Name
                        // the last one's Value wins. A missing Value attribute gives an empty
                        // string.
                        if (xe.GetAttribute("Name").ToString() == ConfigName)
                            str = xe.GetAttribute("Value").ToString();
                    }
                }
                catch
                {
                    throw;
                }
            }
            else
                throw new Exception("Config file does not exist");
            // An unknown ConfigName returns an empty string, while a missing file throws.
            return str;
        }
        /// <summary>
        /// 检查数据库连接状态
        /// </summary>
        public static void TestDBConn()
        {
            try
            {                
                try
                {
                    // RemoteDBIP is read as host:port. "dbhost:1433" probes port 1433, "dbhost"
                    // alone uses port 80, and ":1433" uses 127.0.0.1. A missing setting or a
                    // non-numeric port throws, and the catch sets DatabaseConnectionOK to false.
                    string[] remoteDBIP = ConfigurationManager.AppSettings["RemoteDBIP"].ToString().Split(':');
                    string ip = string.IsNullOrEmpty(remoteDBIP[0])?"127.0.0.1": remoteDBIP[0];
                    string port = remoteDBIP.Length < 2 || string.IsNullOrEmpty(remoteDBIP[1])?"80": remoteDBIP[1];
                    // The probe waits at most 500 ms, so a slow but reachable server can still be
                    // reported as down.
                    DatabaseConnectionOK = Mtd.TestConnection(ip, int.Parse(port), 500);
                }
                catch { DatabaseConnectionOK = false; }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 测试目标网络是否联通
        /// </summary>
        /// <param name="host">目标服务器IP</param>
        /// <param name="port">端口</param>
        /// <param name="millisecondsTimeout">超时时间，毫秒</param>
        /// <returns>是否联通</returns>
        /// <remarks>https://docs.microsoft.com/zh-cn/previous-versions/medz07ed(v=msdn.10)</remarks>
        public static bool TestConnection(string host, int port, int millisecondsTimeout)
        {
            TcpClient client = new TcpClient();
            try
            {
                // WaitOne returns when the connect finishes or the timeout passes. Its result is
                // ignored and Connected is read directly.
                client.BeginConnect(host, port, null, null).AsyncWaitHandle.WaitOne(millisecondsTimeout);
                // False means the attempt had not succeeded within the timeout; closing in finally
                // abandons any attempt still pending.
                return client.Connected;
            }
            catch (Exception e)
            {
                // Exceptions from BeginConnect, such as a host that cannot be resolved, reach the
                // caller, and TestDBConn turns them into false.
                throw e;
            }
            finally
            {
                client.Close();
            }
        }

        /// <summary>
        /// Deletes old files from the folders listed in LogDirs.xml, then removes empty subfolders.
        /// Every error is swallowed, and when the file is absent nothing happens.
        /// </summary>
        public void ClearLogs()
        {
            try
            {
                // Stays zero when the file has no days element. A zero age limit matches every
                // file created before now, so all files in the folders are deleted.
                TimeSpan Days = default(TimeSpan);
                List<string> DirPath = new List<string>();
                List<string> ClearPath = new List<string>();
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "LogDirs.xml"))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(AppDomain.CurrentDomain.BaseDirectory + "LogDirs.xml");
                    // Iterates the children of the document's second top-level node (index 1), so
                    // that node must hold the days and dirs elements, for example after an XML
                    // declaration.
                    foreach (XmlNode Infos in xmldoc.ChildNodes[1])
                    {
                        // days is a whole number of days; a non-numeric value throws, and the
                        // outer catch then cancels the whole cleanup.
                        if (Infos.Name.Equals("days"))
                            Days = new TimeSpan(Convert.ToInt32(Infos.InnerText), 0, 0, 0);
                        else if (Infos.Name.Equals("dirs"))
                            foreach (XmlNode Info in Infos.ChildNodes)
                                DirPath.Add(AppDomain.CurrentDomain.BaseDirectory + Info.InnerText);
                    }

                    // 添加要清理的目录
                    foreach (string dir in DirPath.Where(Directory.Exists))
                        ClearPath.AddRange(Directory.GetFiles(dir, "*", System.IO.SearchOption.AllDirectories).Where(p =>
                        {
                            // Age is measured from creation time. With days = 7, a file created
                            // eight days ago is deleted and one created six days ago is kept.
                            return DateTime.Now - new FileInfo(p).CreationTime > Days;
                        }));

                    // 在目录列表下删除文件
                    foreach (string dir in ClearPath)
                    {
                        // A file that cannot be deleted is logged to log.txt and skipped, so one
                        // locked file does not stop the rest.
                        try { File.Delete(dir); }
                        catch (Exception ex) { WriteLog("ClearLogs: " + dir + " " + ex.Message); }
                    }
                    // Runs after the file deletion so that folders it emptied can be removed too.
                    foreach (string dir in DirPath) // 删除空文件夹
                        DeleteEmptyDir(dir, DirPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Walks depth first, handling children before their parent, so a folder that held only
        /// empty folders becomes empty and is removed in the same pass. Paths listed in ltDirs are
        /// kept, matched by exact string equality.
        /// </summary>
        public static void DeleteEmptyDir(string path, List<string> ltDirs)
        {
            try
            {
                string[] dirs = Directory.GetDirectories(path);
                if (dirs.Length == 0) // 空目录
                {
                    foreach (string dir in ltDirs)
                    {
                        if (path == dir) // 不要删除目录
                            return;
                    }
                }
                for (int i = 0; i < dirs.Length; i++)
                    DeleteEmptyDir(dirs[i], ltDirs);
                if (ltDirs.Contains(path)) // 不要删除目录
                    return;
                // Delete is non-recursive and throws on a folder that still has files or
                // subfolders; the empty catch turns that into keeping the folder.
                Directory.Delete(path);
            }
            catch { }
        }
        /// <summary>
        /// 将DataTable转换成XML字符串
        /// </summary>
        /// <param name="xmlDS"></param>   XmlData     DataTable  
        /// <returns></returns>
        public string ConvertDataTableToXML(DataTable xmlDS)
        {
            XmlTextWriter writer = null;
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                // UTF8Encoding(false) writes no byte-order mark, so the decoded string starts with
                // the XML itself.
                writer = new XmlTextWriter(memoryStream, new UTF8Encoding(false));
                xmlDS.WriteXml(writer);
                int count = (int)memoryStream.Length;
                byte[] temp = new byte[count];
                // Rewinds to the start so the whole stream is read back into temp.
                memoryStream.Seek(0, SeekOrigin.Begin);
                memoryStream.Read(temp, 0, count);
                UTF8Encoding utf = new UTF8Encoding();
                return utf.GetString(temp).Trim();
            }
            catch
            {
                // Any failure yields an empty string; the writer is closed in finally either way.
                return string.Empty;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }
        /// <summary>
        /// 将XML字符串转换成DataSet
        /// </summary>
        /// <param name="xmlData"></param>
        /// <returns></returns>
        public DataSet ConvertXMLToDataSet(string xmlData)
        {
            XmlTextReader reader = null;
            try
            {
                DataSet xmlDS = new DataSet();
                reader = new XmlTextReader(new StringReader(xmlData));
                // A null XmlResolver stops the reader from fetching external resources, such as
                // DTDs, referenced by the XML.
                reader.XmlResolver = null;
                xmlDS.ReadXml(reader);
                return xmlDS;
            }
            catch (Exception)
            {
                // Malformed or null input returns null rather than throwing, so callers must check
                // the result.
                return null;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }
        /// <summary>
        /// 判断是字母或数字(字符串格式)。
        /// </summary>
        /// <param name="validateString">需要判断的字符串</param> 
        public bool isEnNum(string validateString)
        {
            Regex regex = new Regex(@"^[A-Za-z0-9]+$");
            // Input is trimmed first, so surrounding spaces are accepted. An empty string fails
            // the + quantifier, and null throws.
            return regex.IsMatch(validateString.Trim());
        }
        /// <summary>
        /// 判断是否含有不安全字符
        /// </summary>
        /// <param name="validateString">判断的字符串</param>
        /// <returns>bool</returns>
        public bool isSafeSqlStr(string validateString)
        {
            //true-检查通过 false-检查不通过
            bool bRet = true;
            try
            {
                // Empty or whitespace-only input passes without any checks.
                if (validateString.Trim() != "")
                {
                    //SQL 注入字符串
                    String[] inj_str = new String[] { "and", "or", "exec", "execute", "insert", "select", "delete", "update", "alter", "create", "drop", "count", @"\*", "chr", "char", "asc", "mid", "substring", "master", "truncate", "declare", "xp_cmdshell", "restore", "backup" };

                    //循环判断传入的参数中是否存在SQL注入常用符号
                    foreach (string i in inj_str)
                    {
                        // Each word is matched whole and case-insensitively after lowering: "salt
                        // and pepper" fails, while "Order" passes because "or" is followed by a
                        // letter.
                        if (Regex.IsMatch(validateString.ToLower(), @"\b" + i + @"\b"))
                        {
                            bRet = false;
                        }
                    }
                    //是否有符号;|,|\/|\[|\]|\{|\}|\%|@|\*|!|\'
                    if (bRet && new Regex("[;|,|\\/|\\[|\\]|\\}|\\{|%|@|\\*|!|\\']").IsMatch(validateString.Trim()))
                    { bRet = false; }
                }
            }
            catch
            {
                // Any exception, such as one caused by null input, counts as a failed check.
                bRet = false;
            }

            // False comes either from a keyword or from one of ; | , / [ ] { } % @ * ! ' in the
            // character class above; inside brackets | is literal, so the pipe is rejected too.
            return bRet;

        }
        /// <summary>
        /// 是否含有非法字符(包括字母、数字、_、-以及汉字)
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isRegularWords(string validateString)
        {
            // Accepts 1 to 50 characters after trimming. The first must be an ASCII letter or
            // digit; the rest may also be _ or -. "A-01" passes, while "_A" and letters outside
            // ASCII fail.
            Regex regex = new Regex(@"^[a-zA-Z0-9][a-zA-Z0-9_-]{0,49}$");
            return regex.IsMatch(validateString.Trim());
        }
        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                #region
                // Each missing step falls back to msg: no dictionary, no entry for Language, an
                // empty table, or no word for the code. A null Language throws from ContainsKey
                // and is rethrown.
                if (languageDic == null || languageDic.Count <= 0)
                    return msg;

                if (!languageDic.ContainsKey(Language))
                    return msg;

                Hashtable wordList = languageDic[Language];

                if (wordList == null || wordList.Count <= 0)
                    return msg;

                if (!wordList.ContainsKey(wordCode))
                    return msg;

                if (wordList[wordCode] == null)
                    return msg;

                return wordList[wordCode].ToString();
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获得程序运行时所在目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; UnescapeDataString turns escapes such as %20 back into
                // spaces before the directory is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);

                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// 获得程序运行时所在目录
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string url = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
                // Drops the last folder, so C:\App\bin becomes C:\App; LoginFrom resolves its
                // plug-in folders against this.
                return url.Substring(0, url.LastIndexOf(Path.DirectorySeparatorChar));
            }
        }

        /// <summary>
        /// 机子数量
        /// </summary>
        public static int MachineNum()
        {
            // Example: 10 scales with 2 spare and 4 per scale gives (10 - 2) * 4 = 32. With the
            // default zero settings the result is 0.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }

        public static RedisOperation.RedisServer rdServer;
        public static RedisOperation.RedisDatabaseEx rhdb14;

        /// <summary>
        /// 测试环境下的检查
        /// </summary>
        public static bool IsDesignMode()
        {
            bool returnFlag = false;
            // True in the designer, detected through LicenseManager, or when the host process is
            // named devenv.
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

        #region 字符串验证
        /// <summary>
        /// 检查是否为有效时间
        /// </summary>
        /// <param name="str">检查内容</param>
        /// <returns>有效否</returns>
        public bool IsDate(string str)
        {
            try
            {
                // Parses with the current culture; null or unparseable input returns false.
                DateTime.Parse(str);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 按正则表达式验证
        /// </summary>
        /// <param name="regexString"></param>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool RegexValidate(string regexString, string validateString)
        {
            // The pattern is unanchored unless it includes ^ and $, so a partial match is enough;
            // an invalid pattern throws.
            Regex regex = new Regex(regexString);
            return regex.IsMatch(validateString.Trim());
        }
        /// <summary>
        /// 判断是否小数
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isFloat(string validateString)
        {
            // Unsigned decimals only: "3.14" and "3" pass; ".5", "-1" and "3." fail.
            Regex regex = new Regex(@"^\d+(\.\d+)?$");
            return regex.IsMatch(validateString.Trim());
        }
        /// <summary>
        /// 判断是否为正整数
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isPosNum(string validateString)
        {
            // Optional plus sign and no leading zero: "+12" passes; "0" and "012" fail.
            Regex regex = new Regex(@"^\+?[1-9][0-9]*$");
            return regex.IsMatch(validateString.Trim());
        }
        /// <summary>
        /// 检验字符串是否为Email
        /// </summary>
        /// <param name="validateString">需要判断的字符串</param>
        /// <returns>bool</returns>
        public bool isEmail(string validateString)
        {
            Regex regex = new Regex(@"^\w+((-\w+)|(\.\w+))*\@[A-Za-z0-9]+((\.|-)[A-Za-z0-9]+)*\.[A-Za-z0-9]+$");
            return regex.IsMatch(validateString.Trim());
        }
        /// <summary>
        /// MD5加密操作(32位加密)
        /// </summary>
        /// <param name="inStr">需要加密的字符串</param>
        /// <returns>string</returns>
        public string MD5(string inStr)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Text is encoded as GB2312 before hashing, so non-ASCII input hashes differently from
            // its UTF-8 form.
            byte[] data = System.Text.Encoding.GetEncoding("GB2312").GetBytes(inStr);
            byte[] md_byte = md5.ComputeHash(data);
            string str_md5 = "";
            for (int i = 0; i < md_byte.Length; i++)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32
                // characters.
                str_md5 = str_md5 + md_byte[i].ToString("x2");
            }
            return str_md5;
        }
        #endregion
    }
}
