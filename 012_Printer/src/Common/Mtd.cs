/*
 * Holds process-wide static state shared by the printer program: the current user, Redis handles,
 * the active language code and per-language word tables. It also provides helpers that locate the
 * install directory, translate word codes and DES-decrypt Base64 strings. GetWordByCode reads
 * languageDic using the key in Language, so both must be filled before translations appear; until
 * then it returns the fallback text. Other classes read the directory properties to build paths to
 * plug-in folders and XML settings.
 */
using ComponentParts;
using FilesOperation;
using FrmTemp;
using RedisOperation;
using StackExchange.Redis;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Printer.Common
{
    public class Mtd
    {
        public static string UserNo = string.Empty;
        public static string UserName = string.Empty;
        public static string FactoryCode2DBarcode = "2DBARCODE";
        public static RedisServer rdServer = null;
        public static string RedisConns = string.Empty;
        public static string RedisIP = string.Empty;
        public static RedisDatabaseEx rhdb14 = null;
        public static RedisDatabaseEx rhdb15 = null;
        /// <summary>
        /// 多语言
        /// </summary>
        public static string Language = string.Empty;
        /// <summary>
        /// 单词语言映射
        /// </summary>
		public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        /// <summary>
        /// 单语言字典
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();


        /// <summary>
        /// 取得程序安装目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, and UriBuilder.Path returns its path with escapes such
                // as %20, which UnescapeDataString turns back into characters before the file name
                // is dropped.
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        public static string AssemblyDirectoryPre
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string dectory = Path.GetDirectoryName(path);
                // GetDirectoryName returns backslash separators, so cutting at the last one gives
                // the parent folder: for example "C:\App\Printer" becomes "C:\App". A path with no
                // backslash makes LastIndexOf return -1, and Substring then throws.
                return dectory.Substring(0, dectory.LastIndexOf("\\"));
            }
        }

        /// <summary>
        /// 通过代码获得词义,如果查询不到则返回默认值(默认值为传入的Msg)
        /// </summary>
        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // Each failed check returns msg: when no tables are loaded, when there is no table
                // for the current Language, or when that table is empty.
                if (languageDic == null || languageDic.Count <= 0)
                {
                    return msg;
                }
                else if (!languageDic.ContainsKey(Mtd.Language))
                {
                    return msg;
                }
                Hashtable langDic = languageDic[Mtd.Language];
                if (langDic == null || langDic.Count <= 0)
                {
                    return msg;
                }
                // A key that is present but has a null value also yields msg. For example, if the
                // table maps "A" to "Text", GetWordByCode("A", "x") returns "Text" and
                // GetWordByCode("B", "x") returns "x".
                return langDic.ContainsKey(wordCode) && langDic[wordCode] != null ? langDic[wordCode].ToString() : msg;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Printer);
                return msg;
            }
        }

        #region 加密解密方法

        /// <summary>
        /// An 8-byte IV to match DES's 64-bit block size, shared by every Decrypt call.
        /// </summary>
        static byte[] IV = new byte[8] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// 解密
        /// </summary>
        public static string Decrypt(string DecryptStr)
        {
            try
            {
                string strSeed = "ENC_SEED";//加密字符种子   
                // DES takes an 8-byte key, so only the first 8 characters of the seed are used,
                // encoded as UTF-8.
                byte[] key = Encoding.UTF8.GetBytes(strSeed.Substring(0, 8));
                byte[] iv = IV;

                // Input must be Base64. Invalid text, a key mismatch or bad padding throws, and
                // the catch logs it and returns string.Empty.
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, iv), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock decrypts the last block and removes padding; reading ms before
                // this call would lose the end of the plaintext.
                cs.FlushFinalBlock();

                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Printer);
                return string.Empty;
            }
        }

        #endregion
    }
}
