/*
 * Copies the string key-value system configuration and logged-in user held in this form's public
 * dictionaries into the static Mtd settings, then applies a language to the form. fromInitialize
 * runs its steps in order: configuration, user, word mapping, language dictionary, then
 * SetFormLanguage. An exception at any step is logged and the later steps are skipped. KeyTips
 * checks most configuration keys and shows one message box for each missing key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using FactorySettings.Common;
using FilesOperation;

namespace FactorySettings.Froms
{
    /// <summary>
    /// 出厂设置窗体基类: 保存系统配置/登录用户/多语言, fromInitialize() 把系统配置写入 Mtd
    /// </summary>
    public class FrmTemp : global::FrmTemp.PublicFrmTemp
    {
        /// <summary>
        /// Starts empty; if it is still empty when fromInitialize runs, no configuration value is
        /// copied and no missing-key message appears.
        /// </summary>
        public Dictionary<string, string> _systemConfig = new Dictionary<string, string>();
        public Dictionary<string, string> _loginUser = new Dictionary<string, string>();
        public Dictionary<string, Hashtable> _languages = new Dictionary<string, Hashtable>();

        public void fromInitialize()
        {
            try
            {
                if (_systemConfig.Count > 0)
                {
                    if (KeyTips(_systemConfig, "connstring")) Mtd.ConnString = _systemConfig["connstring"];
                    if (KeyTips(_systemConfig, "DBIP")) Mtd.DBIP = _systemConfig["DBIP"];
                    if (KeyTips(_systemConfig, "MachineID")) Mtd.MachineID = _systemConfig["MachineID"];
                    // Convert.ToInt16 throws for non-numeric text or for values outside
                    // -32768..32767. The catch then logs it, and the user and language steps do
                    // not run.
                    if (KeyTips(_systemConfig, "ScaleNum")) Mtd.ScaleNum = Convert.ToInt16(_systemConfig["ScaleNum"]);
                    if (KeyTips(_systemConfig, "EmptyScaleNum")) Mtd.EmptyScaleNum = Convert.ToInt16(_systemConfig["EmptyScaleNum"]);
                    if (KeyTips(_systemConfig, "EachScaleBucketNum")) Mtd.EachScaleBucketNum = Convert.ToInt16(_systemConfig["EachScaleBucketNum"]);
                    if (KeyTips(_systemConfig, "Language")) Mtd.Language = _systemConfig["Language"];
                    // Only "Y", in either letter case, enables Drop; any other text, including
                    // empty text, sets it to false.
                    if (KeyTips(_systemConfig, "Drop")) Mtd.Drop = _systemConfig["Drop"].ToUpper() == "Y";
                    // BU_Code is checked without KeyTips, so no message appears when it is absent.
                    if (_systemConfig.ContainsKey("BU_Code")) Mtd.BU_Code = _systemConfig["BU_Code"];
                }
                if (_loginUser.Count > 0)
                {
                    // Once the user dictionary has any entry, both UserNo and UserName must be
                    // present; otherwise the indexer throws KeyNotFoundException into the catch.
                    Mtd.UserNo = _loginUser["UserNo"];
                    Mtd.UserName = _loginUser["UserName"];
                }
                // The word mapping and the language dictionary are loaded only while they are
                // empty. The first form to initialize fills these static values, and later forms
                // reuse them.
                if (Mtd.listWordLangMapping.Count <= 0) Mtd.listWordLangMapping = LoadFormWordMapping(Mtd.AssemblyDirectory);
                if (Mtd.languageDic.Count <= 0) Mtd.languageDic = _languages;
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.F_Main);
            }
        }

        private bool KeyTips(Dictionary<string, string> keyValues, string key)
        {
            if (keyValues.ContainsKey(key))
                return true;
            // Each missing key shows its own blocking message box, and fromInitialize then moves
            // on to the next key.
            MessageBox.Show("缺少系统配置项【" + key + "】");
            return false;
        }
    }
}
