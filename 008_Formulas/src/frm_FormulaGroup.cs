/*
 * Lists recipe groups in a read-only grid and offers Add and Delete through a right-click menu. On
 * load the form initialises through the base class and binds the grid to the table from
 * B_Formula.GetFormulaGroup(false). Every later change reloads the grid by calling that same bind
 * method. Adding goes through the modal frm_FormulaGroupAdd, whose EndAddFormulaGroup event
 * triggers the reload after each save. Deleting asks for confirmation, refuses groups that
 * B_Formula reports as linked, removes the group, writes an operation history entry and reloads
 * the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Formulas.BLL;
using Formulas.BLL.Forms;
using Formulas.Common;
using Formulas.Model;
using FilesOperation;
using FrmTemp;
using ComponentParts;

namespace Formulas
{
    /// <summary>
    /// Exported to MEF under the IFormManageCompose contract with a "name" metadata value, which
    /// lets importers tell this form apart from other exports of that contract.
    /// </summary>
    [Export(typeof(IFormManageCompose))]
    [ExportMetadata("name", "M043")]
   public class frm_FormulaGroup:FrmTemp
   {
       /// <summary>
       /// One business object serves binding, the delete check and the delete; history entries go
       /// through a separate B_OperationLog instance.
       /// </summary>
       private B_Formula bm = new B_Formula();
       private System.Windows.Forms.DataGridView dgvFormulaGroup;
       private System.Windows.Forms.DataGridViewTextBoxColumn id;
       private System.Windows.Forms.DataGridViewTextBoxColumn GroupNo;
       private System.Windows.Forms.DataGridViewTextBoxColumn CreateTime;
       private System.Windows.Forms.DataGridViewTextBoxColumn UpdateTime;
        private System.Windows.Forms.ContextMenuStrip cms_FormulaGroup;
        private ToolStripMenuItem tsmiAdd;
        private ToolStripMenuItem tsmiDelete;
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the controls only; the systemConfig, loginUser and languageDic members are set
        /// only by the MEF constructor below.
        /// </summary>
        public frm_FormulaGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this constructor when composing the part, and it fills the base form's
        /// configuration, user and language members from the named imports after the controls
        /// exist.
        /// </summary>
        [ImportingConstructor]
        public frm_FormulaGroup(
            [Import("SystemConfig")] Dictionary<string, string> systemConfig,
            [Import("LoginUser")] Dictionary<string, string> loginUser,
            [Import("Languages")] Dictionary<string, Hashtable> languages
            )
        {

            InitializeComponent();

            //重设置Form的参数
            this.systemConfig = systemConfig;
            this.loginUser = loginUser;
            this.languageDic = languages;
        }

        private void frm_FormulaGroup_Load(object sender, EventArgs e)
        {
            // dgvFormulaGroupBind catches its own errors, so this catch mainly sees failures from
            // fromInitialize, which it logs and shows without closing the form.
            try
            {
                fromInitialize();
                dgvFormulaGroupBind();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// dgvFormulaGroup数据绑定
        /// </summary>
        private void dgvFormulaGroupBind()
        {
            try
            {
                DataTable dt = bm.GetFormulaGroup(false);
                // With AutoGenerateColumns off, only the four designer columns appear, each
                // matched to a table column through DataPropertyName, and the id column stays
                // hidden.
                dgvFormulaGroup.AutoGenerateColumns = false;
                dgvFormulaGroup.DataSource = dt;
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failed reload leaves the previous rows on screen
                // without telling the user.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
            }
        }

        private void dgvFormulaGroup_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Header cells report negative indexes, so a right-click on a column header or on
                // the row header column opens no menu from here.
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    // A right-click on an unselected row moves the single selection to that row,
                    // so Delete acts on the row under the mouse rather than on an earlier one.
                    if (!dgvFormulaGroup.Rows[e.RowIndex].Selected)
                    {
                        dgvFormulaGroup.ClearSelection();
                        dgvFormulaGroup.Rows[e.RowIndex].Selected = true;
                    }
                    if (dgvFormulaGroup.SelectedRows.Count == 1)
                    {
                        // Setting CurrentCell also moves the grid's current row, which keeps it in
                        // step with the selection.
                        dgvFormulaGroup.CurrentCell = dgvFormulaGroup.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    }
                    //菜单可用
                    cms_FormulaGroup.Show(MousePosition.X, MousePosition.Y);
                }
            }
        }
        /// <summary>
        /// A right-click anywhere on the grid, including the empty area below the rows, opens the
        /// menu, so Add stays reachable when the list is empty.
        /// </summary>
        private void dgvFormulaGroup_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                cms_FormulaGroup.Show(MousePosition.X, MousePosition.Y);
            }
        }

        private void tsmiAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog receives this form's FrmAutoList through the IFormManageCompose
                // interface before it is shown.
                frm_FormulaGroupAdd frm = new frm_FormulaGroupAdd();
                ((IFormManageCompose)frm).FrmAutoList = this.FrmAutoList;
                // Subscribing the bind method makes the grid reload after every save in the
                // dialog, including saves made while the dialog stays open.
                frm.EndAddFormulaGroup += dgvFormulaGroupBind;
                frm.ShowDialog();
                frm.EndAddFormulaGroup -= dgvFormulaGroupBind;
                frm.Dispose();
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 右键删除配方分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // With nothing selected the click does nothing; MultiSelect is off, so index 0 is
                // the only selected row.
                if (dgvFormulaGroup.SelectedRows.Count > 0)
                {
                    string GroupNo = dgvFormulaGroup.SelectedRows[0].Cells["GroupNo"].Value.ToString();
                    //提示
                    string mString = Mtd.GetWordByCode("W0799", "确定删除该配方分组:");
                    if (MessageBox.Show(mString + GroupNo + "?", "Message", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;
                    // A true result is treated as the group still being linked to recipes, so the
                    // delete is refused with a message and nothing changes.
                    if (bm.CanDeleteFormulaGroup(GroupNo))
                    {
                        string ss = Mtd.GetWordByCode("W0800", "该配方分组已关联配方资料,无法删除!");
                        MessageBox.Show(ss);
                        return;
                    }
                    // The history entry is written only after this call returns; if it throws, the
                    // outer catch shows the message and no history entry or reload follows.
                    bm.DeleteFormulaGroup(GroupNo);

                    //添加操作履历
                    try
                    {
                        OperationLogModel model = new OperationLogModel();
                        model.Operator = Mtd.UserName;
                        model.OperatingForm = "W0796";
                        model.OperatingType = "W1190"; //刪除
                        model.OperatingObject = GroupNo;
                        model.OperatingTime = DateTime.Now;
                        model.Field = "W0797";
                        model.NewValue = GroupNo;
                        B_OperationLog bm = new B_OperationLog();
                        bm.AddOperationLog(model);
                    }
                    catch (Exception ex)
                    {
                        // A failed history write is only logged, so the group stays deleted and
                        // the grid still reloads.
                        Log.GetIns().WriteErrorLog(ex, Log.LogType.WriteLog);
                    }

                    dgvFormulaGroupBind();

                }
            }
            catch (Exception ex)
            {
                // This outer catch shows the error but, unlike the other handlers, does not write
                // it to the error log.
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is the container the context menu was created with, so disposing it also
            // releases cms_FormulaGroup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgvFormulaGroup = new System.Windows.Forms.DataGridView();
            this.id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GroupNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CreateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cms_FormulaGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaGroup)).BeginInit();
            this.cms_FormulaGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvFormulaGroup
            // 
            this.dgvFormulaGroup.AllowUserToAddRows = false;
            this.dgvFormulaGroup.AllowUserToDeleteRows = false;
            this.dgvFormulaGroup.AllowUserToResizeRows = false;
            this.dgvFormulaGroup.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvFormulaGroup.BackgroundColor = System.Drawing.Color.White;
            this.dgvFormulaGroup.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvFormulaGroup.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.id,
            this.GroupNo,
            this.CreateTime,
            this.UpdateTime});
            this.dgvFormulaGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFormulaGroup.Location = new System.Drawing.Point(0, 0);
            this.dgvFormulaGroup.MultiSelect = false;
            this.dgvFormulaGroup.Name = "dgvFormulaGroup";
            this.dgvFormulaGroup.ReadOnly = true;
            this.dgvFormulaGroup.RowHeadersWidth = 65;
            this.dgvFormulaGroup.RowTemplate.Height = 23;
            this.dgvFormulaGroup.Size = new System.Drawing.Size(650, 338);
            this.dgvFormulaGroup.TabIndex = 2;
            this.dgvFormulaGroup.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvFormulaGroup_CellMouseDown);
            this.dgvFormulaGroup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvFormulaGroup_MouseDown);
            // 
            // id
            // 
            this.id.DataPropertyName = "id";
            this.id.HeaderText = "id";
            this.id.Name = "id";
            this.id.ReadOnly = true;
            this.id.Visible = false;
            this.id.Width = 42;
            // 
            // GroupNo
            // 
            this.GroupNo.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.GroupNo.DataPropertyName = "GroupNo";
            this.GroupNo.HeaderText = "配方分组编号";
            this.GroupNo.Name = "GroupNo";
            this.GroupNo.ReadOnly = true;
            this.GroupNo.Width = 110;
            // 
            // CreateTime
            // 
            this.CreateTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CreateTime.DataPropertyName = "CreateTime";
            dataGridViewCellStyle1.Format = "yyyy-MM-dd HH:mm";
            this.CreateTime.DefaultCellStyle = dataGridViewCellStyle1;
            this.CreateTime.HeaderText = "创建时间";
            this.CreateTime.Name = "CreateTime";
            this.CreateTime.ReadOnly = true;
            this.CreateTime.Width = 150;
            // 
            // UpdateTime
            // 
            this.UpdateTime.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.UpdateTime.DataPropertyName = "UpdateTime";
            dataGridViewCellStyle2.Format = "yyyy-MM-dd HH:mm";
            this.UpdateTime.DefaultCellStyle = dataGridViewCellStyle2;
            this.UpdateTime.HeaderText = "修改时间";
            this.UpdateTime.Name = "UpdateTime";
            this.UpdateTime.ReadOnly = true;
            this.UpdateTime.Width = 150;
            // 
            // cms_FormulaGroup
            // 
            this.cms_FormulaGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiAdd,
            this.tsmiDelete});
            this.cms_FormulaGroup.Name = "cms_FormulaGroup";
            this.cms_FormulaGroup.Size = new System.Drawing.Size(118, 48);
            // 
            // tsmiAdd
            // 
            this.tsmiAdd.Name = "tsmiAdd";
            this.tsmiAdd.Size = new System.Drawing.Size(117, 22);
            this.tsmiAdd.Text = "新增(&A)";
            this.tsmiAdd.Click += new System.EventHandler(this.tsmiAdd_Click);
            // 
            // tsmiDelete
            // 
            this.tsmiDelete.Name = "tsmiDelete";
            this.tsmiDelete.Size = new System.Drawing.Size(117, 22);
            this.tsmiDelete.Text = "删除(&D)";
            this.tsmiDelete.Click += new System.EventHandler(this.tsmiDelete_Click);
            // 
            // frm_FormulaGroup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(650, 338);
            this.Controls.Add(this.dgvFormulaGroup);
            this.MinimizeBox = false;
            this.Name = "frm_FormulaGroup";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "配方分组管理";
            this.Load += new System.EventHandler(this.frm_FormulaGroup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFormulaGroup)).EndInit();
            this.cms_FormulaGroup.ResumeLayout(false);
            this.ResumeLayout(false);

        }



        #endregion

   }
}
