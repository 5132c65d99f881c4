/*
 * Dialog for adding raw material parts one after another: Load initialises the base form and binds
 * the unit list, Save validates and stores a PartsModel with class "5", writes an operation log,
 * raises EndAddPart and clears number and name for the next entry. The form closes through
 * DialogResult, either OK after a save with the close box ticked or Cancel from the close button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BaseData.BLL;
using BaseData.Common;
using BaseData.Model;
using FilesOperation;
using FrmTemp;

namespace BaseData
{
    /// <summary>
    ///  原料新增 (物料类别 5)
    /// </summary>
    public class frm_MaterialAndBucket_Add : FrmTemp.FrmTemp
    {
        public delegate void PopEventArgs();
        /// <summary>
        /// 每次新增成功后通知主窗体刷新
        /// </summary>
        public event PopEventArgs EndAddPart;

        private B_MaterialAndBucket bm = new B_MaterialAndBucket();
        private Label lblPartNo, lblPartName, lblUnits, lblUnitBarcodeWeight, lblUsefulLife;
        private TextBox txtPartNo, txtPartName, txtUnitBarcodeWeight, txtUsefulLife;
        private ComboBox cmbUnits;
        private CheckBox cbClose;
        private Button btnSave, btnClose;

        public frm_MaterialAndBucket_Add()
        {
            InitializeComponent();
        }

        private void frm_MaterialAndBucket_Add_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                cmbUnits.DisplayMember = "WordName";
                cmbUnits.ValueMember = "WordCode";
                // Display and value members are set before DataSource, so the list shows WordName
                // and SelectedValue yields WordCode.
                cmbUnits.DataSource = bm.GetWords("Units", 3, null);//获取单位名称
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                //物料编号为空
                if (string.IsNullOrWhiteSpace(txtPartNo.Text))
                {
                    MessageBox.Show(string.Format(Mtd.GetWordByCode("W0801", "请输入{0}"), lblPartNo.Text));
                    txtPartNo.Focus();
                    return;
                }
                PartsModel pm = new PartsModel();
                pm.PartNo = txtPartNo.Text.Trim();
                pm.PartName = txtPartName.Text.Trim();
                pm.PartClass = "5";
                // With no unit selected SelectedValue is null and Convert.ToString gives an empty
                // string.
                pm.Units = Convert.ToString(cmbUnits.SelectedValue);
                // Non-numeric weight or life text makes Parse throw; the outer catch shows the
                // message and nothing is saved.
                pm.UnitBarcodeWeight = decimal.Parse(txtUnitBarcodeWeight.Text.Trim());
                pm.UsefulLife = int.Parse(txtUsefulLife.Text.Trim());
                pm.Notes = string.Empty;
                pm.BarcodeFormat = string.Empty;
                // Duplicate part numbers are rejected before AddParts, with the number selected
                // for retyping.
                if (bm.isPartNoExisting(pm))
                {
                    MessageBox.Show(string.Format(Mtd.GetWordByCode("W0802", "该{0}已存在,无法重复增加!"), lblPartNo.Text));
                    txtPartNo.Focus();
                    txtPartNo.SelectAll();
                    return;
                }
                bm.AddParts(pm);
                //操作日志
                try
                {
                    // The log write has its own try, so a logging failure is recorded but neither
                    // undoes nor reports the saved part.
                    OperationLogModel o = new OperationLogModel();
                    o.Operator = Mtd.UserName;
                    o.OperatingForm = "W0002";
                    o.OperatingType = "W1189";
                    o.OperatingObject = pm.PartNo;
                    o.OperatingTime = DateTime.Now;
                    OperationLogModel detail = new OperationLogModel();
                    detail.Field = "W0003";
                    detail.NewValue = pm.PartNo;
                    new B_OperationLog().AddOperationLogs(new List<OperationLogModel> { detail }, o);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.LogToDB);
                }
                // Raised after every successful save, even when the form stays open.
                if (EndAddPart != null) EndAddPart();
                // Only number and name are cleared; unit, weight and life carry over to the next
                // entry.
                txtPartNo.Clear();
                txtPartName.Clear();
                // Setting DialogResult on a modal form closes it; unticked, the form stays open
                // for another entry.
                if (cbClose.Checked) this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Lays out five label/input rows 30 pixels apart; each label's name is its input's name
        /// with the three-letter prefix replaced, so txtPartNo gives lblPartNo and cmbUnits gives
        /// lblUnits.
        /// </summary>
        private void InitializeComponent()
        {
            lblPartNo = new Label { Text = "物料编号" };
            lblPartName = new Label { Text = "物料名称" };
            lblUnits = new Label { Text = "单位" };
            lblUnitBarcodeWeight = new Label { Text = "单位条码重量" };
            lblUsefulLife = new Label { Text = "质保期(天)" };
            txtPartNo = new TextBox { Name = "txtPartNo" };
            txtPartName = new TextBox { Name = "txtPartName" };
            cmbUnits = new ComboBox { Name = "cmbUnits", DropDownStyle = ComboBoxStyle.DropDownList };
            txtUnitBarcodeWeight = new TextBox { Name = "txtUnitBarcodeWeight", Text = "0" };
            txtUsefulLife = new TextBox { Name = "txtUsefulLife", Text = "0" };
            Label[] labels = { lblPartNo, lblPartName, lblUnits, lblUnitBarcodeWeight, lblUsefulLife };
            Control[] inputs = { txtPartNo, txtPartName, cmbUnits, txtUnitBarcodeWeight, txtUsefulLife };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Name = "lbl" + inputs[i].Name.Substring(3);
                labels[i].TextAlign = ContentAlignment.MiddleRight;
                labels[i].SetBounds(17, 20 + i * 30, 118, 18);
                inputs[i].SetBounds(157, 18 + i * 30, 202, 21);
                Controls.Add(labels[i]);
                Controls.Add(inputs[i]);
            }
            cbClose = new CheckBox { Name = "cbClose", Text = "保存并关闭", Checked = true, AutoSize = true, Location = new Point(36, 178) };
            btnSave = new Button { Name = "btnSave", Text = "保存(&S)", Bounds = new Rectangle(203, 174, 75, 23) };
            btnClose = new Button { Name = "btnClose", Text = "关闭(&C)", Bounds = new Rectangle(284, 174, 75, 23), DialogResult = DialogResult.Cancel };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { cbClose, btnSave, btnClose });
            ClientSize = new Size(404, 215);
            MinimizeBox = false;
            Name = "frm_MaterialAndBucket_Add";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "原料新增";
            Load += frm_MaterialAndBucket_Add_Load;
        }
    }
}
