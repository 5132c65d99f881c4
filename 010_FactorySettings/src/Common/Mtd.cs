/*
 * Holds process-wide static state shared by the other classes: machine identity, bucket counts,
 * the logged-in user, connection details and the loaded language tables. GetWordByCode reads
 * languageDic under the current Language, and MachineNum turns the bucket counts into the number
 * of usable buckets that the data layer filters rows by. AssemblyDirectory and
 * AssemblyDirectoryPre locate the XML and plug-in folders. Encrypt and Decrypt wrap DES with a
 * fixed IV and Base64 text. The static fields must be filled before any method that reads them is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Data;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using FrmTemp;

namespace FactorySettings.Common
{
    public class Mtd
    {
        /// <summary>
        /// 机台号
        /// </summary>
        public static string MachineID = string.Empty;
        /// <summary>
        /// BU_Code
        /// </summary>
        public static string BU_Code = string.Empty;
        /// <summary>
        ///料斗量
        /// </summary>
        public static int ScaleNum = 0;
        /// <summary>
        /// 每一个料斗对应的料桶数
        /// </summary>
        public static int EachScaleBucketNum = 0;
        /// <summary>
        ///空的料斗数
        /// </summary>
        public static int EmptyScaleNum = 0;

        public static string GetWordByCode(string wordCode, string msg)
        {
            try
            {
                // Each missing piece falls back to msg, so the caller's default text is shown: no
                // tables at all, no entry for the current language, an empty table, or a word that
                // is missing or null.
                if (null == languageDic || 0 == languageDic.Count)
                    return msg;
                if (!languageDic.ContainsKey(Mtd.Language))
                    return msg;
                Hashtable languageHT = languageDic[Mtd.Language];
                if (null == languageHT || languageHT.Count <= 0)
                    return msg;
                return (languageHT.ContainsKey(wordCode) && null != languageHT[wordCode]) ? languageHT[wordCode].ToString() : msg;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Shared by Encrypt and Decrypt; both must use these same eight bytes for text to
        /// round-trip.
        /// </summary>
        private static byte[] IV = { 0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF };
        /// <summary>
        /// 加密函数
        /// </summary>
        /// <param name="Key"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Encrypt(string Key, string str)
        {
            // Only the first eight characters of Key form the DES key. This line runs outside the
            // try, so a Key shorter than eight characters throws to the caller instead of
            // returning empty text.
            byte[] rgbKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] rvbIV = IV;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(str);
            try
            {
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rvbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                // Any failure inside the try returns an empty string, including a key whose UTF-8
                // bytes are not eight long.
                return string.Empty;
            }
        }

        /// <summary>
        /// 解密函数
        /// </summary>
        /// <param name="DecryptStr"></param>
        /// <returns></returns>
        public static string Decrypt(string DecryptStr)
        {
            try
            {
                string key = "CHANGEME";
                byte[] rgbKey = Encoding.UTF8.GetBytes(key.Substring(0, 8));
                byte[] rvbIV = IV;
                // Text that is not valid Base64, or bytes that do not decrypt with this key and
                // IV, end in the catch and return an empty string. Output matches Encrypt's input
                // only when Encrypt's key starts with the same eight characters.
                byte[] inputByteArray = Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateDecryptor(rgbKey, rvbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 当前工作目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }
        /// <summary>
        /// 上级工作目录
        /// </summary>
        public static string AssemblyDirectoryPre
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                string myPath = Path.GetDirectoryName(path);
                // Cuts the directory at its last backslash to get the parent: an assembly in
                // X:\A\B gives X:\A.
                return myPath.Substring(0, myPath.LastIndexOf("\\"));

            }

        }

        public static bool Drop = false;

        public static string UserNo = string.Empty;

        public static string UserName = string.Empty;

        public static string ConnString = string.Empty;

        public static string DBIP = string.Empty;

        public static string Language = string.Empty;

        /// <summary>
        /// 多语言表
        /// </summary>
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        /// <summary>
        /// 多语言表Hashtable is key:wordcode value:语言系的值
        /// </summary>
        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 检查Email格式是否有效
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isEmail(string validateString)
        {
            // Accepts word characters joined by '-' or '.', then '@', then letter-or-digit
            // segments joined by '.' or '-', and it must end in a '.' segment. For example,
            // a.b@c-d.com matches and a@b does not. A null argument throws from Trim.
            Regex b = new Regex("^\\w+((-\\w+)|(\\.\\w+))*\\@[A-Za-z0-9]+((\\.|-)[A-Za-z0-9]+)*\\.[A-Za-z0-9]+$");
            return b.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 空桶料斗机算法：
        /// 机台料斗数量 x（每个料斗对应的料桶量machineBucketNum-空桶料斗数量EmptyScalenum）
        /// eg:设备料斗量  ScaleNum:6 每个料斗对应的料桶量EachScaleBucketNum：4  空桶料斗量EmptyScalenum：0-3  计算所得料桶量 6x4+0x4=24
        /// </summary>
        /// <returns></returns>
        public static int MachineNum()
        {
            // Subtracts the empty buckets before multiplying: ScaleNum 6, EmptyScaleNum 1 and
            // EachScaleBucketNum 4 give (6-1)*4 = 20.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }
    }
}
