/*
 * Holds the formula module's settings as static fields plus small helpers for the formula forms:
 * the total bucket count, input checks for weights and codes, and lookup of translated texts. The
 * static fields are shared by every form in the process; the database class reads ConnString and
 * DBIP from here, and the forms read MachineID, UserName and Language.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using FrmTemp;

namespace Formulas.Common
{
    /// <summary>
    /// 配方模块常用方法与系统配置 (由 FrmTemp.fromInitialize 填入)
    /// </summary>
    public class Mtd
    {
        #region 系统配置
        /// <summary>
        /// 数据库连接字符串 ({0}=DBIP)
        /// </summary>
        public static string ConnString = string.Empty;
        public static string DBIP = string.Empty;
        /// <summary>
        /// 机台ID
        /// </summary>
        public static string MachineID = string.Empty;
        /// <summary>
        /// 公司ID
        /// </summary>
        public static string BU_Code = string.Empty;
        /// <summary>
        /// 综合数据库模式
        /// </summary>
        public static bool IntegratedDbMode = false;
        /// <summary>
        /// 包含机台物料桶 / 不包含机台物料桶 / 每个物料桶SMD数量
        /// </summary>
        public static int ScaleNum = 0;
        public static int EmptyScaleNum = 0;
        public static int EachScaleBucketNum = 0;
        public static string Language = string.Empty;
        public static string RedisConns = string.Empty;
        public static string RedisIP = string.Empty;
        /// <summary>
        /// 通讯方式
        /// </summary>
        public static int CommType = 0;
        /// <summary>
        /// 配方需审核 / 允许删除已关联生产资料的配方 / 显示落差
        /// </summary>
        public static bool FormulaNeedVerify = false;
        public static bool AllowDeleteFormula = false;
        public static bool Drop = true;
        /// <summary>
        /// 离线配盘模式 0:离线, 1:在线
        /// </summary>
        public static int OnLineManualScaleType = 0;
        public static string ManualScaleConfig = "0-0-0-0-0-0";
        /// <summary>
        /// 是否启用辅料料桶 / 辅料料桶数量
        /// </summary>
        public static bool MSBucket = false;
        public static int MSBucketNum = 0;
        public static string UserNo = string.Empty;
        public static string UserName = string.Empty;
        #endregion

        /// <summary>
        /// 窗体控件翻译参照表
        /// </summary>
        public static List<WordLangMappingModel> listWordLangMapping = new List<WordLangMappingModel>();

        public static Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// 获取程序集目录
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI and its path comes back percent-escaped, so it is
                // unescaped before the directory is taken; a space stored as %20 becomes a space
                // again.
                UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// 获取总的物料桶数量
        /// </summary>
        public static int MachineNum()
        {
            // Example: ScaleNum 5, EmptyScaleNum 1, EachScaleBucketNum 8 gives (5 - 1) * 8 = 32
            // buckets; with the zero defaults the result is 0.
            return (ScaleNum - EmptyScaleNum) * EachScaleBucketNum;
        }

        /// <summary>
        /// 是否为浮点
        /// </summary>
        public bool isFloat(string validateString)
        {
            // Accepts digits with an optional fractional part after trimming: "12" and "12.5"
            // pass, "-1", ".5" and "1e3" fail. A null string throws on Trim.
            return new Regex(@"^\d+(\.\d+)?$").IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 是否只包含字母，数字，下划线（_）和横线（-）且以字母或数字开头
        /// </summary>
        public bool isRegularWords(string validateString)
        {
            // One leading letter or digit, then up to 49 more letters, digits, underscores or
            // hyphens, so at most 50 characters after trimming; "A-01" passes, "_A" fails.
            return new Regex(@"^[a-zA-Z0-9][a-zA-Z0-9_-]{0,49}$").IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 获取指定词组的翻译内容, 未匹配到时返回 msg
        /// </summary>
        public static string GetWordByCode(string wordCode, string msg)
        {
            Hashtable ht;
            // Falls back to msg when the dictionary is null, there is no table for the current
            // Language, or the table has no entry for wordCode.
            if (languageDic == null || !languageDic.TryGetValue(Language, out ht) || ht == null || ht[wordCode] == null)
                return msg;
            return ht[wordCode].ToString();
        }
    }
}
