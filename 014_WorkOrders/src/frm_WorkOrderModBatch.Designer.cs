using System;
using System.Collections;
using System.Collections.Generic;
using StackExchange.Redis;
using WorkOrders.Common;

namespace WorkOrders
{
    public class frm_WorkOrderModBatch : FrmTemp
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFinishBatchNum = new System.Windows.Forms.TextBox();
            this.lblFinishBatchNum = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.txtTargetBatchNum = new System.Windows.Forms.TextBox();
            this.txtOrderBatchNum = new System.Windows.Forms.TextBox();
            this.txtProductNo = new System.Windows.Forms.TextBox();
            this.txtWorkOrderNo = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtFinishBatchNum
            // 
            this.txtFinishBatchNum.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtFinishBatchNum.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtFinishBatchNum.Location = new System.Drawing.Point(163, 164);
            this.txtFinishBatchNum.Name = "txtFinishBatchNum";
            this.txtFinishBatchNum.Size = new System.Drawing.Size(177, 21);
            this.txtFinishBatchNum.TabIndex = 17;
            // 
            // lblFinishBatchNum
            // 
            this.lblFinishBatchNum.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblFinishBatchNum.Location = new System.Drawing.Point(35, 164);
            this.lblFinishBatchNum.Name = "lblFinishBatchNum";
            this.lblFinishBatchNum.Size = new System.Drawing.Size(122, 21);
            this.lblFinishBatchNum.TabIndex = 28;
            this.lblFinishBatchNum.Text = "完工批次";
            this.lblFinishBatchNum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(265, 203);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 26;
            this.btnClose.TabStop = false;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSave.Location = new System.Drawing.Point(184, 203);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 27;
            this.btnSave.TabStop = false;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // txtTargetBatchNum
            // 
            this.txtTargetBatchNum.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtTargetBatchNum.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtTargetBatchNum.Location = new System.Drawing.Point(163, 131);
            this.txtTargetBatchNum.Name = "txtTargetBatchNum";
            this.txtTargetBatchNum.Size = new System.Drawing.Size(177, 21);
            this.txtTargetBatchNum.TabIndex = 22;
            // 
            // txtOrderBatchNum
            // 
            this.txtOrderBatchNum.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtOrderBatchNum.Location = new System.Drawing.Point(163, 96);
            this.txtOrderBatchNum.Name = "txtOrderBatchNum";
            this.txtOrderBatchNum.ReadOnly = true;
            this.txtOrderBatchNum.Size = new System.Drawing.Size(177, 21);
            this.txtOrderBatchNum.TabIndex = 23;
            this.txtOrderBatchNum.TabStop = false;
            // 
            // txtProductNo
            // 
            this.txtProductNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtProductNo.Location = new System.Drawing.Point(163, 61);
            this.txtProductNo.Name = "txtProductNo";
            this.txtProductNo.ReadOnly = true;
            this.txtProductNo.Size = new System.Drawing.Size(177, 21);
            this.txtProductNo.TabIndex = 24;
            this.txtProductNo.TabStop = false;
            // 
            // txtWorkOrderNo
            // 
            this.txtWorkOrderNo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.txtWorkOrderNo.Location = new System.Drawing.Point(163, 26);
            this.txtWorkOrderNo.Name = "txtWorkOrderNo";
            this.txtWorkOrderNo.ReadOnly = true;
            this.txtWorkOrderNo.Size = new System.Drawing.Size(177, 21);
            this.txtWorkOrderNo.TabIndex = 25;
            this.txtWorkOrderNo.TabStop = false;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label4.Location = new System.Drawing.Point(35, 131);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(122, 21);
            this.label4.TabIndex = 18;
            this.label4.Text = "目标批次";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label3.Location = new System.Drawing.Point(35, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(122, 21);
            this.label3.TabIndex = 19;
            this.label3.Text = "计划批次";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label2.Location = new System.Drawing.Point(35, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 21);
            this.label2.TabIndex = 20;
            this.label2.Text = "产品编号";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.Location = new System.Drawing.Point(35, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(122, 21);
            this.label1.TabIndex = 21;
            this.label1.Text = "工单编号";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // frm_WorkOrderModBatch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 251);
            this.Controls.Add(this.txtFinishBatchNum);
            this.Controls.Add(this.lblFinishBatchNum);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.txtTargetBatchNum);
            this.Controls.Add(this.txtOrderBatchNum);
            this.Controls.Add(this.txtProductNo);
            this.Controls.Add(this.txtWorkOrderNo);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MinimizeBox = false;
            this.Name = "frm_WorkOrderModBatch";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "修改生产批次";
            this.Load += new System.EventHandler(this.frm_WorkOrderModBatch_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public delegate void PopEventArgs(string workOrderNo, int Batch);
        public event PopEventArgs EndModifyWorkOrder;
        private WorkOrders.Model.WorkOrderModel Wom = new WorkOrders.Model.WorkOrderModel();

        public frm_WorkOrderModBatch(WorkOrders.Model.WorkOrderModel wom)
        {
            InitializeComponent();
            this.Wom = wom;
        }

        private void frm_WorkOrderModBatch_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                txtWorkOrderNo.Tag = Wom.id.ToString();
                txtWorkOrderNo.Text = Wom.WorkOrderNo;
                txtProductNo.Text = Wom.ProductNo;
                txtOrderBatchNum.Text = Wom.OrderBatchNum.ToString();
                txtTargetBatchNum.Text = Wom.TargetBatchNum.ToString();
                txtFinishBatchNum.Text = Wom.FinishBatchNum.ToString();

                if (Mtd.MESExist)
                {
                    lblFinishBatchNum.Visible = true;
                    txtFinishBatchNum.Visible = true;
                }
                else
                {
                    lblFinishBatchNum.Visible = false;
                    txtFinishBatchNum.Visible = false;
                }
            }
            catch (Exception exception)
            {
                FilesOperation.Log.GetIns().WriteErrorLog(exception, FilesOperation.Log.LogType.WorkOrders);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            WorkOrders.Model.WorkOrderModel wom = new WorkOrders.Model.WorkOrderModel();
            wom.id = txtWorkOrderNo.Tag == null ? 0 : int.Parse(txtWorkOrderNo.Tag.ToString());
            string targetBatchNum = this.txtTargetBatchNum.Text.Trim();
            string finishBatchNum = txtFinishBatchNum.Text.Trim();

            if (!new Common.Mtd().isPosNum(targetBatchNum))
            {
                System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0124", "批次格式必须为整数"));
                txtTargetBatchNum.SelectAll();
                txtTargetBatchNum.Focus();
                return;
            }

            if (finishBatchNum != "0" && !new Common.Mtd().isPosNum(finishBatchNum))
            {
                System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0124", "批次格式必须为整数"));
                txtFinishBatchNum.SelectAll();
                txtFinishBatchNum.Focus();
                return;
            }

            wom.TargetBatchNum = int.Parse(targetBatchNum);
            try
            {
                BLL.Forms.B_WorkOrder bllWo = new BLL.Forms.B_WorkOrder();
                int visit = bllWo.CanBeModifyTargetBatchNum(wom);
                if (visit == 3)
                {
                    System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0115", "工单已完工,无法修改目标批次"));
                    return;
                }
                else if (visit == 2)
                {
                    int finishBatchNumFlg = int.Parse((string)Mtd.rhdb14.RedisDatabase.HashGet("RealTimeWorkOrder", "CurrentBatch"));
                    string workOrderFlg = (string)Mtd.rhdb14.RedisDatabase.HashGet("RealTimeWorkOrder", "WorkOrderNo");

                    if (txtWorkOrderNo.Text != workOrderFlg)
                    {
                        System.Windows.Forms.MessageBox.Show(Mtd.GetWordByCode("W0115", "工单已完工,无法修改目标批次"));
                        return;
                    }

                    if (wom.TargetBatchNum < finishBatchNumFlg)
                    {
                        System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0125", "目标批次数不可小于已生产批次数"));
                        this.txtTargetBatchNum.SelectAll();
                        return;
                    }

                    if (Common.Mtd.MESExist)
                    {
                        if (int.Parse(finishBatchNum) != Wom.FinishBatchNum)
                        {
                            System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0610", "此工单正在生产不允许修改完工批次"));
                            txtFinishBatchNum.SelectAll();
                            txtFinishBatchNum.Focus();
                            return;
                        }
                    }

                    bllWo.UpdateWorkOrder(wom);
                    string Action = (string)Mtd.rhdb14.RedisDatabase.HashGet("RealTimeWorkOrder", "Action");
                    if (string.IsNullOrEmpty(Action))
                    {
                        Action = "1";
                    }
                    else
                    {
                        Action = (Convert.ToInt32(Action) + 1).ToString();
                    }

                    Mtd.rhdb14.RedisDatabase.HashSet("RealTimeWorkOrder", "Action", Action, When.Always, CommandFlags.FireAndForget);
                    Mtd.rhdb14.RedisDatabase.HashSet("RealTimeWorkOrder", "TargetBatchNum", wom.TargetBatchNum, When.Always, CommandFlags.FireAndForget);
                }
                else if (visit == 1)
                {
                    if (bllWo.isTargetBatchNumOK(wom) == false)
                    {
                        System.Windows.Forms.MessageBox.Show(Mtd.GetWordByCode("W0126", "目标批次数不可小于等于完工批次"));
                        this.txtTargetBatchNum.SelectAll();
                        return;
                    }

                    //修改完工批次
                    if (Common.Mtd.MESExist)
                    {
                        if (Common.Mtd.ScaleNum > 0)
                        {
                            int machineNum = Common.Mtd.MachineNum() / 2;
                            if (int.Parse(finishBatchNum) != Wom.FinishBatchNum && (int.Parse(finishBatchNum) - Wom.FinishBatchNum < 0 || int.Parse(finishBatchNum) - Wom.FinishBatchNum > machineNum))
                            {
                                System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0611", "完工批次非法修改"));
                                txtFinishBatchNum.SelectAll();
                                txtFinishBatchNum.Focus();
                                return;
                            }
                        }
                        else
                        {
                            if (int.Parse(finishBatchNum) != Wom.FinishBatchNum && int.Parse(finishBatchNum) - Wom.FinishBatchNum != 1)
                            {
                                System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0611", "完工批次非法修改"));
                                txtFinishBatchNum.SelectAll();
                                txtFinishBatchNum.Focus();
                                return;
                            }
                        }

                        if (int.Parse(finishBatchNum) >= wom.TargetBatchNum)
                        {
                            System.Windows.Forms.MessageBox.Show(Common.Mtd.GetWordByCode("W0572", "完工批次数不可大于等于目标批次数"));
                            txtTargetBatchNum.SelectAll();
                            return;
                        }

                        wom.FinishBatchNum = int.Parse(finishBatchNum);
                        wom.WorkOrderNo = txtWorkOrderNo.Text;

                        ArrayList log = new ArrayList();
                        log.Add("修改完工批次开始,工单号:" + wom.WorkOrderNo);

                        bllWo.UpdateFinishBatchNum(wom);
                        log.Add("修改完工批次结束,完工批次:" + Wom.FinishBatchNum.ToString() + "->" + wom.FinishBatchNum);
                        FilesOperation.Log.GetIns().WriteReadmeLog(log, FilesOperation.Log.LogType.WorkOrders, "UpdateBatch");
                    }
                    bllWo.UpdateWorkOrder(wom);

                    #region 操作日志

                    try
                    {
                        global::FrmTemp.OperationLogModel logModel = new global::FrmTemp.OperationLogModel()
                        {
                            Operator = Common.Mtd.UserName,
                            OperatingForm = "W0098",
                            OperatingType = "W0109",
                            OperatingObject = this.txtWorkOrderNo.Text,
                            OperatingTime = DateTime.Now,
                        };
                        List<global::FrmTemp.OperationLogModel> logModels = new List<global::FrmTemp.OperationLogModel>();
                        logModels.Add(new global::FrmTemp.OperationLogModel() { Field = "W0084", NewValue = this.txtWorkOrderNo.Text });
                        logModels.Add(new global::FrmTemp.OperationLogModel() { Field = "W0100", NewValue = this.txtProductNo.Text });
                        logModels.Add(new global::FrmTemp.OperationLogModel() { Field = "W0122", NewValue = this.txtTargetBatchNum.Text, OldValve = this.txtOrderBatchNum.Text });

                        new BLL.B_OperationLog().AddOperationLogs(logModels, logModel);
                    }
                    catch (Exception ex)
                    {
                        FilesOperation.Log.GetIns().WriteErrorLog(ex, FilesOperation.Log.LogType.WorkOrders);
                    }

                    #endregion
                }
                if (EndModifyWorkOrder != null)
                {
                    EndModifyWorkOrder(txtWorkOrderNo.Text, wom.TargetBatchNum.Value);
                }
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            catch (System.Exception message)
            {
                System.Windows.Forms.MessageBox.Show(message.Message);
            }
        }

        private System.Windows.Forms.TextBox txtFinishBatchNum;
        private System.Windows.Forms.Label lblFinishBatchNum;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox txtTargetBatchNum;
        private System.Windows.Forms.TextBox txtOrderBatchNum;
        private System.Windows.Forms.TextBox txtProductNo;
        private System.Windows.Forms.TextBox txtWorkOrderNo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
