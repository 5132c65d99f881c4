/*
 * Resets selected categories of database data and opens the email settings dialog. Each check
 * box's Tag holds the category key, and the clear button collects the keys of the checked boxes
 * and passes them to ClearDatabase. On load, an optionally injected delegate supplies text for the
 * label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using ComponentParts;
using FilesOperation;

namespace FactorySettings.Froms
{
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M059")]
    public partial class frm_RestoreSettings : FactorySettings.Froms.FrmTemp
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; Load checks this before calling
        /// it.
        /// </summary>
        private ComponentParts.IComposeEvent.ActionReturnEventArgs _getExpiryDateDog;
        public frm_RestoreSettings()
        {
            InitializeComponent();
        }

        [ImportingConstructor]
        public frm_RestoreSettings(
            [Import("SystemConfig")] Dictionary<string, string> systemConfig,
            [Import("LoginUser")] Dictionary<string, string> loginUser,
            [Import("Languages")] Dictionary<string, Hashtable> languages,
            [Import("GetExpiryDateDog")] ComponentParts.IComposeEvent.ActionReturnEventArgs getExpiryDateDog
            )
        {
            InitializeComponent();
            _systemConfig = systemConfig;
            _loginUser = loginUser;
            _languages = languages;
            _getExpiryDateDog = getExpiryDateDog;
        }

        private void frm_RestoreSettings_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                // The delegate's result is shown only when both the delegate and its return value
                // are non-null.
                if (_getExpiryDateDog != null)
                {
                    object oDog = _getExpiryDateDog();
                    if (oDog != null)
                    {
                        lblDog.Text = oDog.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.F_Main);
                MessageBox.Show(ex.Message);
            }
        }

        private void btnClearDatabase_Click(object sender, EventArgs e)
        {
            try
            {
                // Closing the prompt any way other than No continues with the clearing.
                if (MessageBox.Show("该操作将清除您选中的所有类型数据,请慎重考虑.\r\n确定执行此操作?", "数据库初始化", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                {
                    return;
                }
                List<string> types = new List<string>();
                // Only direct children of the form whose exact type is CheckBox are scanned, in
                // Controls order; keys come from Tags such as "Buckets" or "BucketFlow".
                foreach (Control con in this.Controls)
                {
                    if (con.GetType() == typeof(CheckBox))
                    {
                        CheckBox cb = (CheckBox)con;
                        if (cb.Checked)
                        {
                            types.Add(cb.Tag.ToString());
                        }
                    }
                }
                BLL.B_SystemConfig config = new BLL.B_SystemConfig();
                config.ClearDatabase(types);
                MessageBox.Show("执行成功!");
            }
            catch (Exception ex)
            {
                // Unlike the load handler, this logs only the message text, under the
                // "FactorySettings" name.
                Log.GetIns().WriteReadmeLog(new ArrayList() { ex.Message }, Log.LogType.F_Main, "FactorySettings");
                MessageBox.Show(ex.Message);
            }
        }

        private void btnEmailConfig_Click(object sender, EventArgs e)
        {
            try
            {
                // The using block disposes the modal dialog once it closes.
                using (frmEmailConfig frmEmailConfig = new frmEmailConfig())
                {
                    frmEmailConfig.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
