/*
 * Shows and edits per-bucket dosing parameters in a grid and writes back only the rows the user
 * changed. On load the form shows or hides optional columns from configuration, then bindDgv
 * fetches a DataTable and binds it to the designer's fixed columns. The Save menu item first
 * commits any pending cell edit, then turns each modified row into a MachineParametersModel, saves
 * the list and rebinds. While a cell is being edited, a KeyPress filter on its text box limits
 * input to decimal numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ComponentParts;

namespace FactorySettings.Froms
{
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M060")]
    public partial class frm_BucketParamSetting : FactorySettings.Froms.FrmTemp
    {
        /// <summary>
        /// Builds the controls only; no configuration is injected, which is why Load tests
        /// _systemConfig for null.
        /// </summary>
        public frm_BucketParamSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used when the form is composed as the "M060" export; it receives the shared
        /// configuration, login and language dictionaries.
        /// </summary>
        [ImportingConstructor]
        public frm_BucketParamSetting(
            [Import("SystemConfig")] Dictionary<string, string> systemConfig,
            [Import("LoginUser")] Dictionary<string, string> loginUser,
            [Import("Languages")] Dictionary<string, Hashtable> languages
            )
        {
            InitializeComponent();
            _systemConfig = systemConfig;
            _loginUser = loginUser;
            _languages = languages;
        }

        /// <summary>
        /// Replaced by each bindDgv call; the save handler reads row states from whichever table is
        /// bound at that moment.
        /// </summary>
        DataTable dtScrewUse = new DataTable();
        private void frm_BucketParamSetting_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                // A non-blank "Manual" entry sets the two speed columns and the inching column
                // visible; with no entry this code leaves their visibility unchanged.
                if (_systemConfig != null && _systemConfig.ContainsKey("Manual") && !string.IsNullOrWhiteSpace(_systemConfig["Manual"]))
                {
                    Speed2.Visible = true;
                    Speed3.Visible = true;
                    Inching.Visible = true;
                }
                // The drop-difference column is shown or hidden purely by this flag.
                if (Common.Mtd.Drop)
                {
                    DropDiff.Visible = true;
                }
                else
                {
                    DropDiff.Visible = false;
                }
                bindDgv();
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.F_Main);
                MessageBox.Show(ex.Message);
            }
        }

        private void bindDgv()
        {
            try
            {
                BLL.B_SystemConfig config = new BLL.B_SystemConfig();
                // If this throws, the old table stays bound and the error is shown.
                dtScrewUse = config.GetBucketParamSetting();
                dgvScrewUse.AutoGenerateColumns = false;
                dgvScrewUse.DataSource = dtScrewUse;
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.F_Main);
                MessageBox.Show(ex.Message);
            }
        }

        private void tsmiSave_Click(object sender, EventArgs e)
        {
            try
            {
                // These three steps commit the cell still being edited into the DataRow; without
                // them the last edit would not yet mark its row Modified and would be left out.
                this.Validate();
                dgvScrewUse.EndEdit();
                this.BindingContext[dtScrewUse].EndCurrentEdit();
                List<Model.MachineParametersModel> models = new List<Model.MachineParametersModel>();
                DataView dv = new DataView(dtScrewUse);
                // Only rows changed since the last load pass the filter; the grid allows no adding
                // or deleting, so those states do not occur.
                dv.RowStateFilter = DataViewRowState.ModifiedCurrent;
                foreach (DataRowView drv in dv)
                {
                    Model.MachineParametersModel model = new Model.MachineParametersModel();
                    // pid has no blank check: a DBNull value becomes "" and int.Parse throws,
                    // which jumps to the catch and sends nothing.
                    model.id = drv["pid"] == null ? 0 : int.Parse(drv["pid"].ToString());
                    // A blank or DBNull cell becomes 0, so "" saves as 0 and "12.5" as 12.5; the
                    // text is parsed with the current culture.
                    model.Speed2 = drv["Speed2"] == null || string.IsNullOrWhiteSpace(drv["Speed2"].ToString()) ? 0 : decimal.Parse(drv["Speed2"].ToString());
                    model.Speed3 = drv["Speed3"] == null || string.IsNullOrWhiteSpace(drv["Speed3"].ToString()) ? 0 : decimal.Parse(drv["Speed3"].ToString());
                    model.Inching = drv["Inching"] == null || string.IsNullOrWhiteSpace(drv["Inching"].ToString()) ? 0 : decimal.Parse(drv["Inching"].ToString());
                    model.DropDiff = drv["DropDiff"] == null || string.IsNullOrWhiteSpace(drv["DropDiff"].ToString()) ? 0 : decimal.Parse(drv["DropDiff"].ToString());
                    model.Tolerance = drv["Tolerance"] == null || string.IsNullOrWhiteSpace(drv["Tolerance"].ToString()) ? 0 : decimal.Parse(drv["Tolerance"].ToString());
                    models.Add(model);
                }
                BLL.B_SystemConfig config = new BLL.B_SystemConfig();
                config.SaveBucketParamSetting(models);
                // Reloading gives a fresh table with no modified rows, so the next save sends only
                // newer edits.
                bindDgv();
                // Falls back to the given Chinese text when code W0140 has no translation.
                MessageBox.Show(Common.Mtd.GetWordByCode("W0140", "执行成功"));
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.F_Main);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handling this event replaces the grid's own error dialog with a log entry and a message
        /// box.
        /// </summary>
        private void dgvScrewUse_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            FilesOperation.Log.GetIns().WriteErrorLog(e.Exception, FilesOperation.Log.LogType.F_Main);
            MessageBox.Show(e.Exception.Message);
        }

        private void dgvScrewUse_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
                e.CellStyle.BackColor = Color.Aquamarine;

                // Every column is a text-box column, so this cast normally succeeds; if it does
                // not, the null reference is caught and only logged.
                TextBox control = e.Control as TextBox;
                // The grid reuses one editing control across cells, so removing before adding
                // keeps the handler from being attached more than once.
                control.KeyPress -= new KeyPressEventHandler(cotrol_KeyPress);
                control.KeyPress += new KeyPressEventHandler(cotrol_KeyPress);
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.F_Main);
                return;
            }
        }

        /// <summary>
        /// Setting Handled rejects a key. Control characters such as backspace (values up to 31)
        /// always pass. Digits pass, and a dot passes only if the text has none. Any other
        /// printable key is rejected.
        /// </summary>
        private void cotrol_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (!(e.KeyChar >= '0' && e.KeyChar <= '9'))//不可以输入数字0~9
                {
                    if (e.KeyChar > 31)//不退格
                    {
                        if (e.KeyChar == '.')//可以输入.  
                        {
                            if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)//如果已经存在小数点了  
                            {
                                e.Handled = true;//取消该次字符按键  
                            }
                        }
                        else//不是小数点字符  
                        {
                            e.Handled = true;
                        }
                    }
                }
                // The limit applies to every printable key and reads the whole text, not the caret
                // position. With "12.3456" typing '7' is refused because four digits already
                // follow the dot, and so is typing a digit before the dot.
                if (e.KeyChar > 31)//不退格
                {
                    if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') > -1)//判断小数点后数字不能超过4位  
                    {
                        if (((DataGridViewTextBoxEditingControl)sender).Text.Trim().Substring(((DataGridViewTextBoxEditingControl)sender).Text.Trim().IndexOf('.') + 1).Length >= 4)
                        {
                            e.Handled = true;//取消该次字符按键  
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.F_Main);
                return;
            }
        }
    }
}
