/*
 * Process-wide static settings and helpers shared by the forms and data layers. The fields are
 * filled at start-up and read later: FrmTemp's constructor sets the scale counts and the import
 * path from app settings, DB builds its connection string from ConnString and DBIP, GetTanks sizes
 * its list with MachineNum, and GetWordByCode looks up text for the current Language in
 * languageDic. It also provides DES string encryption with a fixed IV, a reader for appSettings
 * entries in a named config file, a design-mode test for forms, and the running assembly's folder
 * and its parent.
 */
using FilesOperation;
using FrmTemp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Xml;
using System.Reflection;
using AutoScaleFlowMonitor.Forms;

namespace AutoScaleFlowMonitor.Common
{
    public class Mtd
    {
        /// <summary>
        /// Default import folder. FrmTemp replaces it with the ImportPath app setting.
        /// </summary>
        public static string ImportPath = @"D:\File";
        /// <summary>
        /// 操作员当前语言种类，如：zh-hk
        /// </summary>
        public static string Language = string.Empty;

        /// <summary>
        /// Composite format string: DB fills {0} with DBIP and {1} with the number 15.
        /// </summary>
        public static string ConnString = string.Empty;
        public static string DBIP = string.Empty;

        public static string UserNo = string.Empty;
        public static string UserName = string.Empty;



        /// <summary>
        /// Redis连接字符串
        /// </summary>
        public static string RedisConns = string.Empty;
        /// <summary>
        /// Redis服务器IP
        /// </summary>
        public static string RedisIP = string.Empty;

        /// <summary>
        /// 加密向量
        /// </summary>
        private static byte[] IV = new byte[8] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="Key">密钥，取密钥的前8位</param>
        /// <param name="str">加密内容</param>
        public static string Encrypt(string Key, string str)
        {
            // Only the first 8 characters of Key are used. A Key shorter than 8 characters, or a
            // null str, throws here, before the try, so the exception reaches the caller instead
            // of becoming an empty string.
            byte[] key = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] iv = IV;
            byte[] DataToEncrypt = System.Text.Encoding.UTF8.GetBytes(str);
            try
            {
                // DES defaults to CBC mode with PKCS7 padding, so the output is a multiple of 8
                // bytes. For example, a 5-byte input pads to 8 bytes, which Base64 turns into 12
                // characters. If the key's 8 characters encode to more than 8 UTF-8 bytes,
                // CreateEncryptor rejects the key and the method returns an empty string.
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cStream = new CryptoStream(ms, des.CreateEncryptor(key, iv), CryptoStreamMode.Write);
                cStream.Write(DataToEncrypt, 0, DataToEncrypt.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="Key">密钥，取前8位</param>
        /// <param name="DecryptStr">解密内容</param>
        public static string Decrypt(string Key, string DecryptStr)
        {
            // Unlike in Encrypt, the key slice is inside the try. A short key, invalid Base64 or a
            // padding error all return an empty string, which callers cannot tell apart from a
            // decrypted empty string.
            try
            {
                byte[] iv = IV;
                byte[] key = System.Text.Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] dataByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                cs.Write(dataByteArray, 0, dataByteArray.Length);
                cs.FlushFinalBlock();
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }



        /// <summary>
        /// 读取config
        /// </summary>
        /// <param name="ConfigKey"></param>
        public static string GetAppConfigValue(string ConfigKey)
        {
            string ConfigValue = string.Empty;

            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                XmlDataDocument doc = new XmlDataDocument();
                settings.IgnoreComments = true;

                // Reads a fixed config file name in the application base directory, not this
                // process's own config through ConfigurationManager. A missing file or a missing
                // appSettings section throws, and the catch rethrows it.
                XmlReader reader = XmlReader.Create(AppDomain.CurrentDomain.BaseDirectory + "AutoWeighingSystem.exe.config", settings);

                doc.Load(reader);

                // The first element whose key matches wins. If no element matches, the method
                // returns an empty string.
                foreach (XmlNode node in doc.SelectSingleNode("configuration").SelectSingleNode("appSettings").ChildNodes)
                {
                    XmlElement ele = (XmlElement)node;

                    if (ele.GetAttribute("key").ToString() == ConfigKey)
                    {
                        ConfigValue = ele.GetAttribute("value").ToString();
                        break;
                    }
                }

                reader.Close();
            }
            catch
            {
                throw;
            }

            return ConfigValue;
        }

        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        /// <summary>
        /// 所有语言词汇
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        /// <summary>
        /// 根据wordcode取词汇
        /// </summary>
        /// <param name="wordCode"></param>
        /// <param name="msg">当未读取到对象的词汇时，默认msg </param>
        public static string GetWordByCode(string wordCode, string msg)
        {
            // Falls back to msg, checked in this order: no languages loaded, current Language
            // absent, its table empty, code absent or mapped to null. For example, Language
            // "zh-hk" with no entry for wordCode returns msg unchanged.
            try
            {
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
                return ht.ContainsKey(wordCode) && ht[wordCode] != null ? ht[wordCode].ToString() : msg;
            }
            catch
            {
                throw;
            }
        }



        /// <summary>
        /// 返回光眼Num
        /// </summary>
        public static int ScaleNum = 0;

        /// <summary>
        /// 每个光眼的桶数
        /// </summary>
        public static int EachScaleBucketNum = 0;

        /// <summary>
        /// 空的光眼数
        /// </summary>
        public static int EmptyScaleNum = 0;

        /// <summary>
        /// True inside the forms designer, detected either by LicenseManager reporting design time
        /// (reliable in constructors) or by the hosting process being named devenv. FrmTemp uses
        /// this to skip reading app settings when the designer loads it.
        /// </summary>
        public static bool IsDesignMode()
        {
            bool returnFlag = false;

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
        /// 程序集路径
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI. UriBuilder.Path keeps escapes such as %20, and
                // UnescapeDataString turns them back into spaces before the directory is taken.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }
        /// <summary>
        ///  端口顶级路径
        /// </summary>  
        public static string AssemblyDirectoryPre
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));               
                // Drops the last path segment, so C:\app\bin becomes C:\app.
                return path.Substring(0,path.LastIndexOf(Path.DirectorySeparatorChar));
            }
        }

        public static int MachineNum()
        {
            // Tank count is the working scales times the buckets per scale. For example, ScaleNum
            // 4, EmptyScaleNum 1 and EachScaleBucketNum 6 give (4-1)*6 = 18. With all three at
            // their initial 0, the result is 0.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }
    }
}
