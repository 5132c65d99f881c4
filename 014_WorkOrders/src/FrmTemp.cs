/*
 * Base class for work order forms that holds the system config, login user and language
 * dictionaries. In fromInitialize it copies them into the shared settings on Mtd and then applies
 * the form language. frm_FinishWorkOrder assigns the three fields in its constructor and calls
 * fromInitialize on load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using FilesOperation;
using WorkOrders.Common;

namespace WorkOrders
{
    /// <summary>
    /// 工单窗体基类: 保存系统配置/登录用户/多语言, fromInitialize() 把系统配置写入 Mtd
    /// </summary>
    public class FrmTemp : global::FrmTemp.PublicFrmTemp
    {
        /// <summary>
        /// Stays empty until a subclass assigns the imported dictionary, and an empty dictionary
        /// makes fromInitialize skip that step.
        /// </summary>
        public Dictionary<string, string> systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> loginUser = new Dictionary<string, string>();
        public Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        public void fromInitialize()
        {
            try
            {
                if (systemConfig.Count > 0)
                {
                    // Required keys go through KeyTips, which shows one message per missing key.
                    // The later optional keys are read only when present.
                    if (KeyTips(systemConfig, "connstring")) Mtd.ConnString = systemConfig["connstring"];
                    if (KeyTips(systemConfig, "DBIP")) Mtd.DBIP = systemConfig["DBIP"];
                    if (KeyTips(systemConfig, "MachineID")) Mtd.MachineID = systemConfig["MachineID"];
                    // A non-numeric value makes Convert throw. The catch logs it, and the rest of
                    // the method, including the language setup, is skipped.
                    if (KeyTips(systemConfig, "ScaleNum")) Mtd.ScaleNum = Convert.ToInt16(systemConfig["ScaleNum"]);
                    if (KeyTips(systemConfig, "EmptyScaleNum")) Mtd.EmptyScaleNum = Convert.ToInt16(systemConfig["EmptyScaleNum"]);
                    if (KeyTips(systemConfig, "EachScaleBucketNum")) Mtd.EachScaleBucketNum = Convert.ToInt16(systemConfig["EachScaleBucketNum"]);
                    if (KeyTips(systemConfig, "Language")) Mtd.Language = systemConfig["Language"];
                    if (KeyTips(systemConfig, "RedisConns")) Mtd.RedisConns = systemConfig["RedisConns"];
                    if (KeyTips(systemConfig, "RedisIP")) Mtd.RedisIP = systemConfig["RedisIP"];
                    // The flag is compared case-insensitively: y or Y gives true, and any other
                    // value gives false.
                    if (KeyTips(systemConfig, "Drop")) Mtd.Drop = systemConfig["Drop"].ToUpper() == "Y";
                    if (systemConfig.ContainsKey("MESExist")) Mtd.MESExist = systemConfig["MESExist"].ToUpper() == "Y";
                    if (systemConfig.ContainsKey("ImportPath")) Mtd.ImportPath = systemConfig["ImportPath"];
                    if (systemConfig.ContainsKey("WorkOrderCompletionPath")) Mtd.WorkOrderCompletionPath = systemConfig["WorkOrderCompletionPath"];
                    if (systemConfig.ContainsKey("BU_Code")) Mtd.BU_Code = systemConfig["BU_Code"];
                    if (systemConfig.ContainsKey("IntegratedDbMode")) Mtd.IntegratedDbMode = systemConfig["IntegratedDbMode"].ToUpper() == "Y";
                }
                if (loginUser.Count > 0)
                {
                    // Both keys must exist once the dictionary is non-empty, or the indexer throws
                    // into the catch.
                    Mtd.UserNo = loginUser["UserNo"];
                    Mtd.UserName = loginUser["UserName"];
                }
                // The word mapping and language table are set only while still empty, so the first
                // form to initialize fills them and later forms reuse them.
                if (Mtd.listWordLangMapping.Count <= 0) Mtd.listWordLangMapping = LoadFormWordMapping(Mtd.AssemblyDirectory);
                if (Mtd.languageDic.Count <= 0) Mtd.languageDic = languageDic;
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WorkOrders);
            }
        }

        /// <summary>
        /// Returns true when the key exists. Otherwise it shows a missing-config message naming the
        /// key and returns false.
        /// </summary>
        private bool KeyTips(Dictionary<string, string> keyValues, string key)
        {
            if (keyValues.ContainsKey(key))
                return true;
            MessageBox.Show("缺少系统配置项【" + key + "】");
            return false;
        }
    }
}
