/*
 * Reads and writes shift definitions in t_BAS_Shifts and their time entries in t_BAS_ShiftsEntry;
 * an entry refers to a shift through its ShiftGuid, which equals the shift's Guid. Every method
 * builds SQL text, escapes string values with SqlText and runs the text through the DB helper.
 * Changes that need several statements pass them as one list to ExecuteSqlTran_1 or
 * ExecuteSqlTran. When Mtd.IntegratedDbMode is on, shift queries are limited to rows matching
 * Mtd.BU_Code and Mtd.MachineID. Exceptions reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

namespace BaseData.DAL
{
    public class D_Shifts
    {
        /// <summary>
        /// Used by every method except SaveShiftEntry, which creates its own instance.
        /// </summary>
        private BaseData.dbHelper.DB db = new dbHelper.DB();

        #region 班次

        /// <summary>
        /// 获取班次
        /// </summary>
        /// <returns></returns>
        public DataTable GetShifts()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select id,[Guid],ShiftNo,IsDefault,Notes,IsEffect ");
                // Style 120 returns the dates as "yyyy-mm-dd hh:mi:ss" text.
                sb.AppendLine(" ,Convert(nvarchar(50),CreateTime,120) CreateTime ,Convert(nvarchar(50),UpdateTime,120) UpdateTime");
                sb.AppendLine(" from t_BAS_Shifts");
                if (Common.Mtd.IntegratedDbMode)
                {
                    // MachineID is inserted without quotes, so it must hold numeric text.
                    sb.AppendLine(string.Format(" where Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }
                sb.AppendLine(" order by id ");

                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取班次条目
        /// </summary>
        /// <param name="ShiftGuid"></param>
        /// <returns></returns>
        public DataTable GetShiftEntry(string ShiftGuid)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select [id],[ShiftGuid],[ShiftName]");
                // ISNULL turns missing minute values into 0, so callers always get numbers in
                // those columns.
                sb.AppendLine(" ,StartTime,EndTime,ISNULL(StartTimeMinutes,0) StartTimeMinutes, ISNULL(EndTimeMinutes,0) EndTimeMinutes");
                sb.AppendLine(" ,IsMorrow,[GroupNo]");
                sb.AppendLine(" from [t_BAS_ShiftsEntry]");
                sb.AppendLine(string.Format(" where ShiftGuid='{0}'", SqlText(ShiftGuid)));
                sb.AppendLine(" order by id ");

                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 是否存在班次代码
        /// </summary>
        /// <param name="ShiftNo"></param>
        /// <returns></returns>
        public bool isShiftExisting(string ShiftNo)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select COUNT(id) from t_BAS_Shifts ");
                sb.AppendLine(string.Format(" where ShiftNo='{0}'", SqlText(ShiftNo)));
                if (Common.Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code,Common.Mtd.MachineID));
                }

                // Any count above zero means the ShiftNo is already taken, scoped to this Corp and
                // machine in integrated mode.
                return Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString()) > 0;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 添加班次
        /// </summary>
        /// <param name="sm"></param>
        public void AddShifts(BaseData.Model.ShiftsModel sm)
        {
            try
            {
                // The "N" format gives 32 hex digits without hyphens; this value becomes the
                // ShiftGuid that entries refer to.
                string newGuid = Guid.NewGuid().ToString("N");
                StringBuilder sql = new StringBuilder();
                if (!Common.Mtd.IntegratedDbMode)
                {
                    // Outside integrated mode Corp and MachineID are not written by this insert.
                    sql.AppendFormat("insert into t_BAS_Shifts ([Guid],[ShiftNo],Notes) values ('{0}','{1}','{2}') ", newGuid, SqlText(sm.ShiftNo), SqlText(sm.Notes));
                }
                else {
                    sql.AppendFormat("insert into t_BAS_Shifts ([Guid],[ShiftNo],Notes,[Corp],[MachineID]) values ('{0}','{1}','{2}','{3}',{4}) ", newGuid, SqlText(sm.ShiftNo), SqlText(sm.Notes), Common.Mtd.BU_Code, Common.Mtd.MachineID);
                }

                db.ExecuteNonQuery(sql.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 是否可以删除班次
        /// </summary>
        /// <param name="ShiftNo"></param>
        /// <returns></returns>
        public bool CanBeDeleteShifts(string ShiftNo)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select COUNT(id) from t_BAS_ShiftsHistory where ShiftNo='" + SqlText(ShiftNo) + "'");
                if (Common.Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }

                // True only when no history row has this ShiftNo; SetShiftEffect writes such rows,
                // so a shift that has been made effective reports false here.
                return Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString()) <= 0;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 删除班次
        /// </summary>
        /// <param name="?"></param>
        public void DeleteShifts(string ShiftGuid)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // Only the t_BAS_Shifts row with this GUID is targeted; its entries are not
                // touched by this statement.
                sb.AppendFormat(" delete from t_BAS_Shifts where [GUID]= '{0}'", SqlText(ShiftGuid));
                db.ExecuteNonQuery(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 设置默认班次
        /// </summary>
        /// <param name="ShiftGuid"></param>
        public void SetShiftDefault(string ShiftGuid, bool isDefault)
        {
            try
            {
                ArrayList alPR_SQL = new ArrayList();
                StringBuilder sb = new StringBuilder();
                // With isDefault true, this shift's flag is cleared. Otherwise two updates are
                // sent together: this shift is set to 1 and every other shift, within Corp and
                // machine in integrated mode, to 0, leaving a single default.
                if (isDefault)
                {
                    sb.AppendLine(" update t_BAS_Shifts  ");
                    sb.AppendLine(" set IsDefault=0");
                    sb.AppendLine(string.Format(" where [GUID]= '{0}'", SqlText(ShiftGuid)));
                    db.ExecuteNonQuery(sb.ToString());
                }
                else
                {
                    sb.AppendLine(" update t_BAS_Shifts  ");
                    sb.AppendLine(" set IsDefault=1");
                    sb.AppendLine(string.Format(" where [GUID] = '{0}'", SqlText(ShiftGuid)));
                    alPR_SQL.Add(sb.ToString());

                    sb.Clear();
                    sb.AppendLine(" update t_BAS_Shifts  ");
                    sb.AppendLine(" set IsDefault= 0 ");
                    sb.AppendLine(string.Format(" where [GUID] != '{0}'", SqlText(ShiftGuid)));
                    if (Common.Mtd.IntegratedDbMode)
                    {
                        sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                    }
                    alPR_SQL.Add(sb.ToString());

                    db.ExecuteSqlTran_1(alPR_SQL);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 设置生效
        /// </summary>
        /// <param name="ShiftGuid"></param>
        /// <param name="isEffect"></param>
        public void SetShiftEffect(string ShiftGuid,bool isEffect)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // With isEffect true, the method only clears IsEffect and stamps UpdateTime.
                // Otherwise the shift gets a new Guid, its entries move to that Guid, and
                // snapshots of both go into the history tables.
                if (isEffect)
                {
                    sb.AppendLine(" update t_BAS_Shifts  ");
                    sb.AppendLine(" set IsEffect=0");
                    sb.AppendLine(" ,UpdateTime=getdate()");
                    sb.AppendLine(string.Format(" where [GUID]= '{0}'", SqlText(ShiftGuid)));

                    db.ExecuteNonQuery(sb.ToString());
                }
                else
                {
                    ArrayList alPR_SQL = new ArrayList();
                    string newGuid = Guid.NewGuid().ToString("N");

                    sb.Clear();
                    sb.AppendLine(" update t_BAS_Shifts  ");
                    // With old Guid G1 and new Guid G2, the shift row becomes G2, then entries
                    // with ShiftGuid G1 become G2. The two inserts below select by G2, so they
                    // depend on both updates running first. Callers holding G1 must reload after
                    // this call.
                    sb.AppendLine(string.Format(" set [Guid]='{0}'", newGuid));
                    sb.AppendLine(" ,IsEffect=1");
                    sb.AppendLine(" ,UpdateTime=getdate()");
                    sb.AppendLine(string.Format(" where [GUID]= '{0}'", SqlText(ShiftGuid)));

                    alPR_SQL.Add(sb.ToString());

                    sb.Clear();
                    sb.AppendLine(" update t_BAS_ShiftsEntry  ");
                    sb.AppendLine(string.Format(" set [ShiftGuid]='{0}'", newGuid));
                    sb.AppendLine(string.Format(" where [ShiftGuid]= '{0}'", SqlText(ShiftGuid)));
                    alPR_SQL.Add(sb.ToString());

                    sb.Clear();
                    sb.AppendLine(" insert t_BAS_ShiftsHistory(Corp,MachineID,[Guid],ShiftNo,IsDefault,Notes,IsEffect,CreateTime)");
                    // The history copy records IsEffect as 1 and the current time, taking Corp and
                    // MachineID from the shift row.
                    sb.AppendLine(" select Corp,MachineID,[Guid],ShiftNo,IsDefault,Notes,1,getdate() from t_BAS_Shifts");
                    sb.AppendLine(string.Format(" where [GUID]= '{0}'", newGuid));
                    alPR_SQL.Add(sb.ToString());

                    sb.Clear();
                    sb.AppendLine(" insert t_BAS_ShiftsEntryHistory(ShiftGuid,ShiftName,StartTime,EndTime,StartTimeMinutes,EndTimeMinutes,IsMorrow,GroupNo)");
                    sb.AppendLine(" select ShiftGuid,ShiftName,StartTime,EndTime,StartTimeMinutes,EndTimeMinutes,IsMorrow,GroupNo from t_BAS_ShiftsEntry");
                    sb.AppendLine(string.Format(" where [ShiftGuid]= '{0}'", newGuid));
                    alPR_SQL.Add(sb.ToString());

                    db.ExecuteSqlTran_1(alPR_SQL);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #region 班次条目
        /// <summary>
        /// 是否存在班次条目名称
        /// </summary>
        /// <param name="ShiftGuid"></param>
        /// <param name="ShiftName"></param>
        /// <returns></returns>
        public bool isShiftNameExisting(string ShiftGuid, string ShiftName)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select COUNT(id) from t_BAS_ShiftsEntry ");
                // Name uniqueness is checked only among one shift's entries.
                sb.AppendLine(string.Format(" where ShiftGuid='{0}' and ShiftName='{1}'", SqlText(ShiftGuid), SqlText(ShiftName)));

                return Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString()) > 0;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 添加班次条目
        /// </summary>
        /// <param name="sem"></param>
        public void AddShiftEntry(BaseData.Model.ShiftsEntryModel sem)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" insert into t_BAS_ShiftsEntry");
                sb.AppendLine(" ([ShiftGuid],[ShiftName],StartTime,EndTime,StartTimeMinutes,EndTimeMinutes,IsMorrow,GroupNo)");
                sb.AppendFormat(" values ('{0}','{1}','{2}','{3}',{4},{5},{6},'{7}') "
                    , SqlText(sem.ShiftGuid), SqlText(sem.ShiftName), SqlText(sem.StartTime), SqlText(sem.EndTime), sem.StartTimeMinutes, sem.EndTimeMinutes,sem.IsMorrow?1:0, SqlText(sem.GroupNo));

                db.ExecuteNonQuery(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 删除班次条目
        /// </summary>
        /// <param name="?"></param>
        public void DeleteShiftEntry(string ShiftEntryID)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(" delete from t_BAS_ShiftsEntry where [id]= '{0}'", SqlText(ShiftEntryID));
                db.ExecuteNonQuery(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 保存班次条目
        /// </summary>
        public void SaveShiftEntry(System.Collections.Generic.List<Model.ShiftsEntryModel> ShiftEntryList)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                ArrayList alPR_SQL = new ArrayList();

                foreach (BaseData.Model.ShiftsEntryModel sem in ShiftEntryList)
                {
                    sb.Clear();
                    sb.AppendLine(" UPDATE t_BAS_ShiftsEntry");
                    sb.AppendLine(string.Format(" SET ShiftName='{0}' ", SqlText(sem.ShiftName)));
                    sb.AppendLine(string.Format(" , StartTime='{0}' ", SqlText(sem.StartTime)));
                    sb.AppendLine(string.Format(" , EndTime='{0}' ", SqlText(sem.EndTime)));
                    sb.AppendLine(string.Format(" , StartTimeMinutes='{0}' ", sem.StartTimeMinutes));
                    sb.AppendLine(string.Format(" , EndTimeMinutes='{0}' ", sem.EndTimeMinutes));
                    // A bool formats as 'True' or 'False', which SQL Server converts to 1 or 0 for
                    // a bit column.
                    sb.AppendLine(string.Format(" , IsMorrow='{0}' ", sem.IsMorrow));
                    sb.AppendLine(string.Format(" , GroupNo='{0}' ", SqlText(sem.GroupNo)));
                    // Each update targets one row by id; an empty list sends an empty statement
                    // list.
                    sb.AppendLine(string.Format(" WHERE id={0}", sem.ID));
                    alPR_SQL.Add(sb.ToString());
                }
                BaseData.dbHelper.DB db = new dbHelper.DB();
                db.ExecuteSqlTran(alPR_SQL);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 获取班次条目
        /// </summary>
        /// <returns></returns>
        public DataTable GetShiftEntryByDate()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select * from ");
                sb.AppendLine(" (");
                // This blank row with ShiftID 0 and id 0 is always part of the result, and
                // ordering by ShiftID then id puts it ahead of rows with positive ids.
                sb.AppendLine("	 select '' ShiftGuid,0 ShiftID,'' ShiftNo, 0 id,'' ShiftName,'' StartTime,'' EndTime,0 StartTimeMinutes,0 EndTimeMinutes");
                sb.AppendLine("	 union");
                // Only effective shifts are listed, and the left join keeps a shift with no
                // entries as one row with empty entry columns. ShiftNo "A" with entry "Day" gives
                // ShiftName "A-Day". UNION also drops duplicate rows.
                sb.AppendLine("	 select t2.ShiftGuid,t1.id ShiftID,t1.ShiftNo,t2.id, (t1.ShiftNo + '-' + t2.ShiftName) ShiftName,t2.StartTime,t2.EndTime,t2.StartTimeMinutes,t2.EndTimeMinutes ");
                sb.AppendLine("	 from t_BAS_Shifts t1");
                sb.AppendLine("	 left join t_BAS_ShiftsEntry t2");
                sb.AppendLine("	 on t2.ShiftGuid=t1.[Guid]");
                sb.AppendLine("	 where t1.IsEffect=1");
                if (Common.Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }
                sb.AppendLine(" ) a");
                sb.AppendLine(" order by ShiftID, id");

                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles single quotes so the value can sit inside '...', turning it's into it''s;
            // null stays null, which string.Format writes as an empty string.
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
