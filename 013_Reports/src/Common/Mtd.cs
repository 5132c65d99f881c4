/*
 * Holds static state shared across the Reports program: configuration and user values, language
 * dictionaries, the AppConfig list and Redis handles, all filled by other code. Its helpers derive
 * the install directory and its parent, look up words in the current language with a fallback,
 * compute the bucket count, and decrypt DES strings, returning an empty string on any failure.
 */
using Reports.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using FilesOperation;
using FrmTemp;

namespace Reports.Common
{
    public class Mtd
    {
        #region 系统配置 (FrmTemp.AfterLoad 由 systemConfig / loginUser 填入)
        public static string ConnString = string.Empty;
        public static string DBIP = string.Empty;
        public static string MachineID = string.Empty;
        public static string BU_Code = string.Empty;
        public static bool IntegratedDbMode = false;
        public static string Language = string.Empty;
        public static string RedisConns = string.Empty;
        public static string RedisIP = string.Empty;
        public static string WorkOrderCompletionPath = string.Empty;
        public static bool CreateBarcode = false;
        public static string FactoryCode = string.Empty;
        public static string FactoryCode2DBarcode = "2DBARCODE";
        public static int ScaleNum = 0;
        public static int EmptyScaleNum = 0;
        public static int EachScaleBucketNum = 0;
        public static string UserNo = string.Empty;
        public static string UserName = string.Empty;
        #endregion

        /// <summary>
        /// 单词语言映射
        /// </summary>
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();
        public static DataTable dtMultiLanguageMapping = null;
        /// <summary>
        /// 单语言字典
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();
        /// <summary>
        /// t_SYS_AppConfig (B_AppConfig.GetAppConfigList)
        /// </summary>
        public static List<AppConfigModel> AppConfigList = new List<AppConfigModel>();

        public static RedisOperation.RedisServer rdServer;
        public static RedisOperation.RedisDatabaseEx rhdb14;

        /// <summary>
        /// 取得程序安装目录
        /// </summary>
        public static string AssemblyDirectory
        {
            // CodeBase is a file URI, and UriBuilder.Path keeps its characters escaped, so
            // UnescapeDataString turns %20 back into a space before the folder is taken.
            get { return Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path)); }
        }

        /// <summary>
        /// 上一级目录 (ComposeParts)
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            // One level above the install directory; LoginFrom looks for the MenuAuth folder here.
            get { return Path.GetDirectoryName(AssemblyDirectory); }
        }

        /// <summary>
        /// 通过代码获得词义,如果查询不到则返回默认值(默认值为传入的Msg)
        /// </summary>
        public static string GetWordByCode(string wordCode, string msg)
        {
            // msg is returned when wordCode is null, when no dictionary exists, or when the
            // current Language (null is read as empty) has no entry.
            if (wordCode == null || languageDic == null || !languageDic.ContainsKey(Language ?? "")) return msg;
            Hashtable langDic = languageDic[Language];
            // Example: with Language set to L and languageDic[L] mapping W to T,
            // GetWordByCode("W", "Save") returns T; a missing or null entry returns Save.
            return langDic != null && langDic.ContainsKey(wordCode) && langDic[wordCode] != null ? langDic[wordCode].ToString() : msg;
        }

        /// <summary>
        /// 料桶总数
        /// </summary>
        public static int MachineNum()
        {
            // Example: ScaleNum 10, EmptyScaleNum 2 and EachScaleBucketNum 4 give (10 - 2) * 4 =
            // 32; with the zero defaults the result is 0.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }

        /// <summary>
        /// Fixed initialization vector used by Decrypt; DES needs exactly 8 bytes.
        /// </summary>
        static byte[] IV = new byte[8] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };

        /// <summary>
        /// 解密 (DES), 失败返回空
        /// </summary>
        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // Text that is not valid Base64 throws FormatException and ends in the
                // empty-string return.
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                MemoryStream ms = new MemoryStream();
                // Key must have at least 8 characters, and those 8 must encode to exactly 8 UTF-8
                // bytes for DES; otherwise the exception leads to the empty result.
                CryptoStream cs = new CryptoStream(ms, new DESCryptoServiceProvider().CreateDecryptor(Encoding.UTF8.GetBytes(Key.Substring(0, 8)), IV), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock decrypts the last block and removes its padding. A wrong key
                // usually fails here on the padding and is caught.
                cs.FlushFinalBlock();
                // The decrypted bytes are read as UTF-8 text.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
                return string.Empty;
            }
        }
    }
}
