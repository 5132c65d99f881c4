/*
 * A Windows Forms base form that copies settings and login details, filled in by the caller, into
 * shared Mtd members and then translates the form's text. A caller fills systemConfig, loginUser
 * and languageDic before calling fromInitialize. That method checks each expected key, shows a
 * warning for each missing one, and parses the values it finds. It loads the word mapping only
 * when Mtd has none yet, then hands the language data to SetFormLanguage. Any exception in this
 * sequence is written to the error log instead of propagating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Formulas.Common;
using FilesOperation;

namespace Formulas
{
    public class FrmTemp : global::FrmTemp.PublicFrmTemp
    {
        public Dictionary<string,string> systemConfig = new Dictionary<string,string>();
        public Dictionary<string, string> loginUser = new Dictionary<string, string>();
        public Dictionary<string,Hashtable> languageDic = new Dictionary<string, Hashtable>();

        private System.ComponentModel.IContainer components = null;

        public FrmTemp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Numeric conversions throw on malformed text. Because one try block covers everything, a
        /// failure skips every later step, including language setup, and is only logged.
        /// </summary>
        public void fromInitialize()
        {
            try
            {

                // An empty systemConfig skips every check, so no missing-key warnings appear at
                // all.
                if (systemConfig.Count > 0)
                {
                    if (KeyTips(systemConfig, "connstring")) Mtd.ConnString = systemConfig["connstring"];
                    if (KeyTips(systemConfig, "DBIP")) Mtd.DBIP = systemConfig["DBIP"];
                    if (KeyTips(systemConfig, "MachineID")) Mtd.MachineID = systemConfig["MachineID"];
                    if (KeyTips(systemConfig, "ScaleNum")) Mtd.ScaleNum = Convert.ToInt16(systemConfig["ScaleNum"]);
                    if (KeyTips(systemConfig, "EmptyScaleNum")) Mtd.EmptyScaleNum = Convert.ToInt16(systemConfig["EmptyScaleNum"]);
                    if (KeyTips(systemConfig, "EachScaleBucketNum")) Mtd.EachScaleBucketNum = Convert.ToInt16(systemConfig["EachScaleBucketNum"]);
                    if (KeyTips(systemConfig, "Language")) Mtd.Language = systemConfig["Language"];
                    if (KeyTips(systemConfig, "RedisConns")) Mtd.RedisConns = systemConfig["RedisConns"];
                    if (KeyTips(systemConfig, "RedisIP")) Mtd.RedisIP = systemConfig["RedisIP"];

                    if (KeyTips(systemConfig, "CommType")) Mtd.CommType = Convert.ToInt32(systemConfig["CommType"]);
                    // These flags are true only for an exact uppercase "Y". Drop alone is
                    // uppercased first, so "y" also counts there.
                    if (KeyTips(systemConfig, "FormulaNeedVerify")) Mtd.FormulaNeedVerify = systemConfig["FormulaNeedVerify"] == "Y";
                    if (KeyTips(systemConfig, "AllowDeleteFormula")) Mtd.AllowDeleteFormula = systemConfig["AllowDeleteFormula"] == "Y";
                    if (KeyTips(systemConfig, "OnLineManualScaleType")) Mtd.OnLineManualScaleType = int.Parse(systemConfig["OnLineManualScaleType"]);

                    if (KeyTips(systemConfig, "Drop")) Mtd.Drop = systemConfig["Drop"].ToString().ToUpper() == "Y";
                    if (KeyTips(systemConfig, "ManualScaleConfig"))        //是否按批次不足出货标志(1-ON 0-OFF)-最多允许出几次空桶（0表示不允许）
                    {
                        Mtd.ManualScaleConfig = systemConfig["ManualScaleConfig"].ToString();
                        // Example: "1-2" splits into ["1","2"], giving MSBucket true and
                        // MSBucketNum 2. A value without a dash leaves both untouched.
                        List<string> manscal = Mtd.ManualScaleConfig.Split('-').ToList();
                        if (manscal.Count > 1)
                        {
                            Mtd.MSBucket = manscal[0] == "1";
                            Mtd.MSBucketNum = Convert.ToInt32(manscal[1]);
                        }
                    }
                }

                // Unlike systemConfig, these keys are not checked. A non-empty dictionary lacking
                // UserNo or UserName throws KeyNotFoundException, which is caught and logged
                // below.
                if (loginUser.Count >0)
                {
                    Mtd.UserNo = loginUser["UserNo"];
                    Mtd.UserName = loginUser["UserName"];
                }

                // Both the mapping and the language dictionary are set only while Mtd's copy is
                // empty, so a later form's own languageDic is ignored once Mtd holds entries.
                if (!(Mtd.listWordLangMapping.Count>0))
                    Mtd.listWordLangMapping = LoadFormWordMapping(Mtd.AssemblyDirectory);

                if (!(Mtd.languageDic.Count > 0))
                    Mtd.languageDic = this.languageDic;

                this.SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);


            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERROR);
            }
        }
        /// <summary>
        /// Returns whether the key exists. When it is absent, it also shows a blocking message box
        /// naming the key, so each missing setting produces its own dialog.
        /// </summary>
        private bool KeyTips(Dictionary<string, string> keyValues, string key)
        {
            if (keyValues.ContainsKey(key))
                return true;

            MessageBox.Show("缺少系统配置项【" + key + "】");
            return false;
        }

        /// <summary>
        /// Releases the designer container's components before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "FrmTemp";
        }

    }
}
