/*
 * Adds time-slot entries, one at a time, to the shift passed in through the constructor. Load
 * creates the business objects, fills the group list and caches the shift's existing entries in
 * dtShiftEntry through GetShiftEntry. Save validates through ShiftEntryInfoCheck, which compares
 * the new slot against that cache through ShiftTimeCheck. If validation passes, it stores a
 * ShiftsEntryModel through B_Shifts, writes operation-log rows and raises EndAddShiftEntry. It
 * then reloads the cache, so the next entry is checked against this one too. bm is only assigned
 * in Load, so validation and saving depend on Load having run first.
 */
using BaseData.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using BaseData.BLL;
using System.Linq;
using BaseData.Model;
using FrmTemp;
using FilesOperation;

namespace BaseData
{
    public partial class frm_ShiftEntryAdd : FrmTemp.FrmTemp
    {
        /// <summary>
        /// Assigned in frm_ShiftEntryAdd_Load; it stays null until then.
        /// </summary>
        private BLL.B_Shifts bm;
        BLL.B_Groups b_Groups;
        /// <summary>
        /// Raised after every successful save; the form stays open so more entries can be added.
        /// </summary>
        public event PopEventArgs EndAddShiftEntry;
        public delegate void PopEventArgs();
        /// <summary>
        /// The parent shift. Its GUID is both the key for loading existing entries and the
        /// ShiftGuid of each new entry.
        /// </summary>
        ShiftsModel sm = new ShiftsModel();
        ShiftsEntryModel sem = new ShiftsEntryModel();
        /// <summary>
        /// Existing entries of the parent shift; the checks read their StartTimeMinutes,
        /// EndTimeMinutes and GroupNo columns.
        /// </summary>
        DataTable dtShiftEntry = new DataTable();
        #region 构造函数
        public frm_ShiftEntryAdd(ShiftsModel _sm)
        {
            InitializeComponent();
            sm = _sm;
        }
        /// <summary>
        /// Leaves sm as a fresh default ShiftsModel rather than a caller-supplied shift.
        /// </summary>
        public frm_ShiftEntryAdd()
        {
            InitializeComponent();
        }
        #endregion

        #region 事件
        private void frm_ShiftEntryAdd_Load(object sender, EventArgs e)
        {
            try
            {
                fromInitialize();
                bm = new B_Shifts();

                b_Groups = new B_Groups();

                txtShiftNo.Text = sm.ShiftNo;
                // Both pickers use the "HH:mm" format, so their Text is a string that
                // ShiftTimeCheck splits on ':' into hours and minutes.
                dtpStartTime.Value = DateTime.Now;
                dtpEndTime.Value = DateTime.Now;
                DataTable dtTemp = b_Groups.GetGroups();
                // Display and value members are set before DataSource so that binding picks up
                // GroupNo at once.
                this.cmbGroups.DisplayMember = "GroupNo";
                this.cmbGroups.ValueMember = "GroupNo";
                this.cmbGroups.DataSource = dtTemp;
                // Runs last because it needs bm, which is created a few lines above.
                GetShiftEntry();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 保存
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {

                // Filled through ref by ShiftTimeCheck with the minute values after midnight and
                // next-day adjustment.
                int StartTimeMi = 0, EndTimeMi = 0;
                string strMsg = ShiftEntryInfoCheck(ref StartTimeMi, ref EndTimeMi);
                if (!string.IsNullOrWhiteSpace(strMsg))
                {
                    MessageBox.Show(strMsg);
                    return;
                }
                sem = new ShiftsEntryModel();
                sem.ShiftGuid = sm.GUID;
                sem.ShiftName = txtShiftName.Text.Trim();
                sem.StartTime = dtpStartTime.Text;
                sem.EndTime = dtpEndTime.Text;
                sem.StartTimeMinutes = StartTimeMi;
                sem.EndTimeMinutes = EndTimeMi;
                sem.IsMorrow = chkIsMorrow.Checked;
                // SelectedValue is non-null here because ShiftEntryInfoCheck rejects a missing
                // group.
                sem.GroupNo = cmbGroups.SelectedValue.ToString();


                // The entry is saved before logging; a logging failure is caught and written to
                // the error log without undoing the save or showing a message.
                bm.AddShiftEntry(sem);
                //操作日志
                try
                {
                    //操作用户（当前用户）
                    //操作窗口
                    //操作类型
                    //操作时间
                    List<OperationLogModel> listDetail = new List<OperationLogModel>();
                    //新增
                    OperationLogModel detail;
                    OperationLogModel Oldmodel = new OperationLogModel();
                    Oldmodel.Operator = Mtd.UserName;
                    Oldmodel.OperatingForm = "W0914";
                    Oldmodel.OperatingType = "W1189";
                    Oldmodel.OperatingTime = DateTime.Now;
                    // Each detail pairs a field code with its new value; IsMorrow is recorded as
                    // "1" or "0".
                    detail = new OperationLogModel();
                    detail.Field = "W0915";//班次编号
                    detail.NewValue = txtShiftNo.Text.Trim();
                    listDetail.Add(detail);
                    detail = new OperationLogModel();
                    detail.Field = "W0918";
                    detail.NewValue = sem.ShiftName;
                    listDetail.Add(detail);
                    detail = new OperationLogModel();
                    detail.Field = "W0860";
                    detail.NewValue = sem.StartTime;
                    listDetail.Add(detail);
                    detail = new OperationLogModel();
                    detail.Field = "W0861";
                    detail.NewValue = sem.EndTime;
                    listDetail.Add(detail);
                    detail = new OperationLogModel();
                    detail.Field = "W0919";
                    detail.NewValue = sem.IsMorrow?"1":"0";
                    listDetail.Add(detail);
                    detail = new OperationLogModel();
                    detail.Field = "W0912";
                    detail.NewValue = sem.GroupNo;
                    listDetail.Add(detail);
                    B_OperationLog b_OperationLog = new B_OperationLog();
                    b_OperationLog.AddOperationLogs(listDetail, Oldmodel);
                }
                catch (Exception ex)
                {
                    Log.GetIns().WriteErrorLog(ex, Log.LogType.LogToDB);
                }
                //每次增加成功后则触发刷新主窗体从表的数据
                if (EndAddShiftEntry != null)
                {
                    EndAddShiftEntry();
                }
                txtShiftName.Clear();
                txtShiftName.Focus();
                // Reloads the cache so the just-saved slot and group count in the duplicate checks
                // for the next entry.
                GetShiftEntry();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region 数据验证及获取
        /// <summary>
        /// Runs the checks in this order: empty name, existing name, time range, missing group,
        /// group already used. It returns an empty string when all pass. Otherwise it returns the
        /// first failure's message and focuses the offending control. Exceptions are logged and
        /// their message is returned, so the caller shows it and does not save.
        /// </summary>
        public string ShiftEntryInfoCheck(ref int StartTimeMi, ref int EndTimeMi)
        {
            string strResult = string.Empty;
            try
            {
                //班次名称为空
                if (string.IsNullOrWhiteSpace(txtShiftName.Text.Trim()))
                {
                    strResult = string.Format(Mtd.GetWordByCode("W0801", "请输入{0}"), lblShiftName.Text);
                    txtShiftName.Focus();
                    txtShiftName.SelectAll();
                    return strResult;
                }
                //验证班次名称
                if (bm.isShiftNameExisting(sm.GUID, txtShiftName.Text.Trim()))
                {
                    strResult = string.Format(Mtd.GetWordByCode("W0802", "该{0}已存在,无法重复增加!"), lblShiftName.Text);
                    txtShiftName.Focus();
                    txtShiftName.SelectAll();
                    return strResult;
                }
                //验证班次时间段
                strResult = ShiftTimeCheck(dtShiftEntry, dtpStartTime.Text, dtpEndTime.Text, ref StartTimeMi, ref EndTimeMi, chkIsMorrow.Checked);
                if (!string.IsNullOrWhiteSpace(strResult))
                {
                    return strResult;
                }
                //组别为空
                if (cmbGroups.SelectedValue == null)
                {
                    strResult = string.Format(Mtd.GetWordByCode("W0801", "请输入{0}"), lblGroups.Text);
                    cmbGroups.Focus();
                    return strResult;
                }
                //验证当前组是否已经存在
                EnumerableRowCollection<DataRow> query = from q in dtShiftEntry.AsEnumerable()
                                                         where q.Field<string>("GroupNo").Equals(cmbGroups.SelectedValue.ToString())
                                                         select
                           q;
                // A group may appear only once among the shift's entries.
                if (query != null && query.ToList().Count > 0)
                {
                    strResult = string.Format(Mtd.GetWordByCode("W0802", "该{0}已存在,无法重复增加!"), cmbGroups.SelectedValue.ToString());
                    cmbGroups.Focus();
                    return strResult;
                }


                return strResult;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.LogToDB);
                return ex.Message;
            }
        }

        /// <summary>
        /// Converts "HH:mm" to minutes after midnight, for example "08:30" gives 8*60+30 = 510. An
        /// end of "00:00" becomes 1440, meaning midnight at the end of the day.
        /// </summary>
        public string ShiftTimeCheck(DataTable dtShiftEntrys, string StartTime, string EndTime, ref int StartTimeMi, ref int EndTimeMi, bool IsMorrow)
        {
            string strMsg = string.Empty;
            try
            {
                StartTimeMi = Convert.ToInt32(StartTime.Split(':')[0].ToString()) * 60 + Convert.ToInt32(StartTime.Split(':')[1].ToString());
                EndTimeMi = Convert.ToInt32(EndTime.Split(':')[0].ToString()) * 60 + Convert.ToInt32(EndTime.Split(':')[1].ToString());
                if (EndTimeMi == 0)
                {
                    EndTimeMi = 24 * 60;
                }

                // Next-day slots move into the 1440–2880 range. For 01:00–06:00 both values move:
                // 60 becomes 1500 and 360 becomes 1800. For 22:00–06:00 the start 1320 is greater
                // than 360, so only the end moves, giving 1320–1800.
                if (IsMorrow)
                {
                    if (StartTimeMi <= EndTimeMi)
                    {
                        StartTimeMi = 24 * 60 + StartTimeMi;
                    }
                    if (EndTimeMi != 24 * 60)
                    {
                        EndTimeMi = 24 * 60 + EndTimeMi;
                    }
                }

                // Rejects empty or reversed ranges, for example 08:00–08:00 without the next-day
                // box ticked.
                if (StartTimeMi >= EndTimeMi)
                {
                    strMsg = Mtd.GetWordByCode("W0923", "班次时间段有重复，请确认");
                    return strMsg;
                }


                // Local copies are needed because ref parameters cannot be used inside a query
                // expression.
                int StartTimeM = StartTimeMi;
                int EndTimeM = EndTimeMi;
                //验证时间
                EnumerableRowCollection<DataRow> query = from qy in dtShiftEntrys.AsEnumerable()
                                                         where !(qy.Field<int>("StartTimeMinutes") >= StartTimeM || qy.Field<int>("EndTimeMinutes") <= StartTimeM) ||
                                                             !(qy.Field<int>("StartTimeMinutes") >= EndTimeM || qy.Field<int>("EndTimeMinutes") <= EndTimeM) ||
                                                             !(qy.Field<int>("StartTimeMinutes") > StartTimeM || qy.Field<int>("EndTimeMinutes") < EndTimeM) ||
                                                             (qy.Field<int>("StartTimeMinutes") >= StartTimeM && !(qy.Field<int>("EndTimeMinutes") > EndTimeM))
                                                         select
                   qy;
                // A row conflicts if the new start or end lies strictly inside it, if the new
                // range contains it, or if it contains the new range. Touching ends do not
                // conflict: an existing 480–1020 and a new 1020–1200 pass.
                if (query != null && query.ToList().Count > 0)
                {
                    strMsg = Mtd.GetWordByCode("W0923", "班次时间段有重复，请确认");
                    return strMsg;
                }
                // The whole shift may span at most 1440 minutes from the earliest existing start
                // to the new end. With an earliest start of 480, an end of 1800 passes (1320),
                // while 2000 fails (1520).
                if (dtShiftEntrys.Rows.Count > 0)
                {
                    int StartTimeMinutes = Convert.ToInt32(dtShiftEntrys.AsEnumerable().Min(a => a.Field<int>("StartTimeMinutes")));
                    if (EndTimeM - Convert.ToInt32(StartTimeMinutes) > 1440)
                    {
                        strMsg = Mtd.GetWordByCode("W0923", "班次时间段已超出24小时");
                        return strMsg;
                    }
                }

                return strMsg;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.LogToDB);
                return ex.Message;
            }
        }
        /// <summary>
        /// On failure the table is set to null and the error is logged, with no message shown to
        /// the user.
        /// </summary>
        public void GetShiftEntry()
        {
            try
            {
                dtShiftEntry = bm.GetShiftEntry(sm.GUID);
            }
            catch (Exception ex)
            {
                dtShiftEntry = null;
                Log.GetIns().WriteErrorLog(ex, Log.LogType.LogToDB);
            }
        }
        #endregion
 
    }
}
