/*
 * Base form that report windows can inherit, so that settings handed over in three public
 * dictionaries reach the shared Mtd members when the form loads. AfterLoad runs on Load and copies
 * configuration keys, the user, the word mapping and the language table into Mtd; the shared lists
 * are only filled while still empty. SetLanguage reads column rules from an XML file, applies
 * translations through the base class, then walks the control tree and sets grid column
 * visibility.
 */
using Reports.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Reports
{
    public partial class FrmTemp : global::FrmTemp.PublicFrmTemp
    {
        /// <summary>
        /// Filled by the creator before the form is shown; AfterLoad reads it on Load, and an empty
        /// dictionary skips all configuration copying.
        /// </summary>
        public Dictionary<string, string> systemConfig = new Dictionary<string, string>();
        /// <summary>
        /// When non-empty it must hold both UserNo and UserName, since AfterLoad indexes them
        /// directly and a missing key throws into the catch.
        /// </summary>
        public Dictionary<string, string> loginUser = new Dictionary<string, string>();
        public Dictionary<string, Hashtable> languageDic = new Dictionary<string, Hashtable>();

        /// <summary>
        /// One table per grid, named form Name plus grid Name; stays empty when the XML file is
        /// absent, so no column visibility changes.
        /// </summary>
        private System.Data.DataSet dsReportColumnDisplay = new System.Data.DataSet();
        public FrmTemp()
        {
            InitializeComponent();
            //设置参数
            this.Load += AfterLoad;
        }

        private void AfterLoad(object sender, EventArgs e)
        {
            try
            {
                if (systemConfig.Count > 0)
                {
                    // Each key is checked on its own, so every missing key pops its own message
                    // and leaves that Mtd value as it was, while the other keys are still copied.
                    if (KeyTips(systemConfig, "connstring")) Mtd.ConnString = systemConfig["connstring"];

                    if (KeyTips(systemConfig, "DBIP")) Mtd.DBIP = systemConfig["DBIP"];
                    if (KeyTips(systemConfig, "MachineID")) Mtd.MachineID = systemConfig["MachineID"];
                    if (KeyTips(systemConfig, "Language")) Mtd.Language = systemConfig["Language"];
                    if (KeyTips(systemConfig, "RedisConns")) Mtd.RedisConns = systemConfig["RedisConns"];
                    if (KeyTips(systemConfig, "RedisIP")) Mtd.RedisIP = systemConfig["RedisIP"];
                    if (KeyTips(systemConfig, "WorkOrderCompletionPath")) Mtd.WorkOrderCompletionPath = systemConfig["WorkOrderCompletionPath"];
                    // Case-insensitive: "y" or "Y" gives true, any other text, including empty,
                    // gives false.
                    if (KeyTips(systemConfig, "CreateBarcode")) Mtd.CreateBarcode =systemConfig["CreateBarcode"].ToUpper()=="Y"?true:false;
                    if (KeyTips(systemConfig, "FactoryCode")) Mtd.FactoryCode = systemConfig["FactoryCode"];
                    // Convert.ToInt16 throws on non-numeric text or values outside -32768..32767;
                    // the catch then logs and shows it, and the keys after this one are not
                    // copied.
                    if (KeyTips(systemConfig, "ScaleNum")) Mtd.ScaleNum =Convert.ToInt16(systemConfig["ScaleNum"]);
                    if (KeyTips(systemConfig, "EmptyScaleNum")) Mtd.EmptyScaleNum = Convert.ToInt16(systemConfig["EmptyScaleNum"]);
                    if (KeyTips(systemConfig, "EachScaleBucketNum")) Mtd.EachScaleBucketNum = Convert.ToInt16(systemConfig["EachScaleBucketNum"]);
                    // Loaded only once across forms; later forms find the list non-empty and skip
                    // the query.
                    if (Mtd.AppConfigList.Count <= 0) new Reports.BLL.Forms.B_AppConfig().GetAppConfigList();
                }
                if (loginUser.Count > 0)
                {
                    Mtd.UserNo = loginUser["UserNo"];
                    Mtd.UserName = loginUser["UserName"];
                }
                if (Mtd.listWordLangMapping.Count <= 0) Mtd.listWordLangMapping = base.LoadFormWordMapping(Mtd.AssemblyDirectory);
                // Only the first form's dictionary is kept; later forms' languageDic is ignored
                // once Mtd holds entries.
                if (Mtd.languageDic.Count <= 0) Mtd.languageDic = languageDic;
            }
            catch (System.Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.FatalError);
                MessageBox.Show(ex.Message);
            }

        }

        private bool KeyTips(Dictionary<string, string> keyValues, string key)
        {
            if (keyValues.ContainsKey(key))
                return true;
            else
            {
                MessageBox.Show("缺少系统配置项【" + key + "】");
                return false;
            }
        }

        #region 报表相关方法
        /// <summary>
        /// 报表多语言
        /// </summary>
        protected void SetLanguage()
        {
            try
            {
                // The rules must be read first, because SetReporDisplay only consults the dataset.
                GetReportColumnDisplayDataSet();
                SetFormLanguage(this, Mtd.Language, Mtd.listWordLangMapping, Mtd.languageDic);
                SetReporDisplay(this);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void SetReporDisplay(Control ctl)
        {
            // Recursion reaches nested containers; the type test is exact, so a class derived from
            // DataGridView is not matched, though its children are still visited.
            foreach (var child in ctl.Controls)
            {
                if (child.GetType() == typeof(System.Windows.Forms.DataGridView))
                {
                    SetReportColumnDisplay((System.Windows.Forms.DataGridView)child);
                }
                SetReporDisplay((Control)child);
            }
        }

        private void GetReportColumnDisplayDataSet()
        {
            try
            {
                if (System.IO.File.Exists(Mtd.AssemblyDirectory + "/XML/ReportColumnDisplay.xml"))
                {
                    dsReportColumnDisplay.ReadXml(Mtd.AssemblyDirectory + "/XML/ReportColumnDisplay.xml");
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.FatalError);
            }
        }

        private void SetReportColumnDisplay(System.Windows.Forms.DataGridView c)
        {
            try
            {
                // Example: form Name "frmA" with grid "dgv1" looks up table "frmAdgv1"; no such
                // table leaves the grid untouched.
                if (dsReportColumnDisplay.Tables.Count > 0 && dsReportColumnDisplay.Tables.Contains(this.Name + c.Name))
                {
                    SetDataGridViewColumnDisplay(dsReportColumnDisplay.Tables[this.Name + c.Name], c);
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.FatalError);
            }
        }
        /// <summary>
        /// 设置列显示
        /// </summary>
        private void SetDataGridViewColumnDisplay(System.Data.DataTable dt, System.Windows.Forms.DataGridView dgv)
        {
            try
            {
                string columnName = "";
                // Rows whose ColumnName is not a grid column are skipped, and grid columns without
                // a row keep their current visibility.
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    columnName = row["ColumnName"].ToString();
                    if (dgv.Columns.Contains(columnName))
                    {
                        // Only the exact uppercase "Y" shows the column; "y", "N" or an empty
                        // value hides it.
                        dgv.Columns[columnName].Visible = row["Visible"].ToString() == "Y" ? true : false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.FatalError);
            }
        }
        #endregion

    }
}
