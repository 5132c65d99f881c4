/*
 * Static helpers and process-wide state that the forms share. GetWordByCode reads Language and
 * languageDic, and MachineNum reads the three scale counters; all of these are set elsewhere
 * before use. It also validates numeric and IP strings, builds paths relative to the executing
 * assembly, and does DES string encryption and decryption with a key taken from a string.
 * FilePathDefaultsSystemparameters is computed from AssemblyDirectory once, when the type is
 * initialised.
 */
using Common;
using FrmTemp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
namespace Controller.Forms.Common
{
    public class Mtd
    {
        #region 全局变量
        public static int ScaleNum = 0;//电子秤的个数
        public static int EmptyScaleNum = 0;//空秤的个数
        public static int EachScaleBucketNum = 0;//机器使用的桶数
        public static string UserName = string.Empty;//当前使用者的用户名
        public static string ConnString = string.Empty;
        public static string DBIP = string.Empty;
        public static string RedisConns = string.Empty;
        public static string RedisIP = string.Empty;
        /// <summary>
        /// Resolved once during type initialisation, so it always points into the XML folder beside
        /// the running assembly.
        /// </summary>
        public static string FilePathDefaultsSystemparameters = Mtd.AssemblyDirectory + @"\XML\AutoFlowSystemConfig.xml";
        //当前使用的语言
        public static string Language = string.Empty;
        //语言表
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();
        /// <summary>
        /// Maps a language name to a table that maps word codes to translated text; this is read by
        /// GetWordByCode and by the controls' language setup.
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        //Redis客户端
        public static RedisService.Redis.RedisServer RServer;
        #endregion

        #region 设计模式
        /// <summary>
        /// 判断当前是否为设计模式
        /// </summary>
        /// <returns></returns>
        public static bool IsDesignMode()
        {
            // The first check covers designer hosting reported through the license manager; the
            // second falls back to comparing the host process name.
            bool isDesignMode = false;
            //方法1：
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                isDesignMode = true;
            }
            //方法2：
            else if (Process.GetCurrentProcess().ProcessName == "devenv")
            {
                isDesignMode = true;
            }
            return isDesignMode;
        }
        #endregion

        #region wordCode
        /// <summary>
        /// 通过wordCode返回的word语言值
        /// </summary>
        /// <param name="wordCode"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // Each guard returns the caller's fallback text, so an empty dictionary, an
                // unknown Language, an empty table or a missing or null entry all yield msg
                // unchanged.
                if (languageDic == null || !(languageDic.Count > 0))
                    return msg;
                if (!languageDic.ContainsKey(Language))
                    return msg;
                Hashtable hTable = languageDic[Language];
                if (hTable == null || hTable.Count <= 0)
                    return msg;
                return (hTable.ContainsKey(wordCode) && hTable[wordCode] != null) ? hTable[wordCode].ToString() : msg;
            }
            catch
            {
                // Any exception, for example from a null Language key, goes to the caller
                // unchanged.
                throw;
            }
        }
        #endregion

        #region 格式验证
        /// <summary>
        /// 判断是否是数字
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool IsNumeric(string number)
        {
            try
            {
                // Accepts only whole numbers that fit in Int32: "12" gives true, while "12.5", ""
                // and "99999999999" give false.
                int.Parse(number);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// 判断是否是数字
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static bool IsDouble(string number)
        {
            try
            {
                // Parsing uses the current culture, so the decimal separator the user's locale
                // expects decides whether "1.5" is accepted.
                Double.Parse(number);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        ///  数字判断
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNumer(string value)
        {
            const string pattern = @"^[+-]?\d*[.]?\d*$";
            // Every part of the pattern is optional: "1.5", "-3" and ".5" match, "1.2.3" does not,
            // and the empty string, "+" or "." also match.
            return Regex.IsMatch(value, pattern);
        }
        #endregion

        #region 系统路径
        /// <summary>
        /// 获取路径
        /// </summary>
        /// <returns></returns>
        ///应用程序根目录
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI; UriBuilder extracts its path, unescaping turns sequences
                // such as %20 back into spaces, and GetDirectoryName drops the file name.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        /// <summary>
        /// 应用程序根目录上层
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string str = Path.GetDirectoryName(path);
                // Cuts at the last backslash, so "C:\App\bin" becomes "C:\App"; a path with no
                // backslash makes Substring throw.
                string str2 = str.Substring(0, str.LastIndexOf(@"\"));//得到鸭上层目录 
                return str2;
            }
        }
        /// <summary>
        /// 应用程序根目录上层
        /// </summary>
        public static string AssemblyDirectoryPrePre
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string str = Path.GetDirectoryName(path);
                string str2 = str.Substring(0, str.LastIndexOf(@"\"));//得到鸭上层目录
                // A second cut goes up one more level, so "C:\App\bin" gives "C:".
                str2 = str2.Substring(0, str2.LastIndexOf(@"\"));//得到鸭上层目录
                return str2;
            }
        }
        #endregion

        #region 加密
        /// <summary>
        /// 加密字符
        /// </summary>
        /// <param name="Key">密钥需要16位数</param>
        /// <param name="str">需要加密的文字</param>
        /// <returns></returns>
        public static string Encrypt(string Key, string str)
        {
            // Only the first 8 characters of Key are used, giving the 8-byte DES key; a shorter
            // Key throws here, before the try block is entered.
            byte[] key = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] ivs = IV;
            byte[] data = Encoding.UTF8.GetBytes(str);
            try
            {
                DESCryptoServiceProvider dsp = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cStream = new CryptoStream(ms, dsp.CreateEncryptor(key, ivs), CryptoStreamMode.Write);
                cStream.Write(data, 0, data.Length);
                cStream.FlushFinalBlock();
                // The ciphertext is returned as Base64; any failure inside the try returns an
                // empty string instead.
                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 解密字符
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="DecryptStr"></param>
        /// <returns></returns>
        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // Key derivation and IV match Encrypt, so only a string produced by Encrypt with
                // the same first 8 key characters round-trips. Bad Base64, a short key or a
                // padding failure all end in the catch and return an empty string.
                byte[] key = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] ivs = IV;
                byte[] data = Convert.FromBase64String(DecryptStr);
                using (DESCryptoServiceProvider dsp = new DESCryptoServiceProvider())
                using (MemoryStream ms = new MemoryStream())
                using (ICryptoTransform transform = dsp.CreateDecryptor(key, ivs))
                using (CryptoStream cStream = new CryptoStream(ms, transform, CryptoStreamMode.Write))
                {
                    cStream.Write(data, 0, data.Length);
                    cStream.FlushFinalBlock();
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 密钥
        /// </summary>
        private static byte[] IV = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        #endregion

        #region 机器缸数
        /// <summary>
        /// 计算现在机器的缸数量(比如3秤一缸机器：（5 - 2）* 3、4秤一缸机器：（3 - 0）* 4、5秤一缸机器：（3 - 1）* 5)
        /// </summary>
        /// <returns></returns>
        public static int MachineNum()
        {
            // Example from the summary: 5 scales with 2 empty and 3 buckets each gives (5 - 2) * 3
            // = 9. While the counters are unset, the result is 0.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;//控制秤数量
        }
        #endregion

        #region 其它
        /// <summary>
        /// 判断ip地址格式
        /// </summary>
        /// <param name="strIP"></param>
        /// <returns></returns>
        public static bool IsIPAdr(string strIP)
        {

            string pattern = @"^(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|[1-9])\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)\.(1\d{2}|2[0-4]\d|25[0-5]|[1-9]\d|\d)$";
            return Regex.IsMatch(strIP, pattern);
        }
        #endregion
    }

}
