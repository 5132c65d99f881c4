/*
 * Reads, checks, inserts and deletes rows of t_BAS_Groups by building SQL text and passing it to
 * DB methods. Every text value from a caller goes through SqlText before it is placed inside
 * quotes. When Mtd.IntegratedDbMode is on, each statement is also narrowed to the Corp and
 * MachineID held by Mtd. CanBeDeleteGroups reports whether a group number still appears in current
 * or historical shift entries. DeleteGroups does not make that check itself.
 */
using BaseData.dbHelper;
using BaseData.Model; using BaseData.Common;
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;


namespace BaseData.DAL
{
    internal class D_Groups
    {
        /// <summary>
        /// Only GetGroups uses this shared instance; the other methods create their own DB object.
        /// </summary>
        private DB db = new DB();

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil. A null input returns null, which string.Format renders as
            // nothing, so the literal becomes ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取班组信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetGroups()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select id,GroupNo,Notes");
                sb.AppendLine(" from t_BAS_Groups");

                // Without integrated mode, every group in the table is returned.
                if (Mtd.IntegratedDbMode)
                {
                    // BU_Code is quoted as text, while MachineID is inserted bare as a number.
                    sb.AppendLine(string.Format(" where Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }

                sb.AppendLine(" order by id ");
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 判断班组是否已经存在
        /// </summary>
        /// <returns></returns>
        public bool isGroupExisting(string GroupNo)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select COUNT(id) from t_BAS_Groups ");
                // The existence check is scoped like GetGroups. In integrated mode, a group number
                // used only by another corp or machine does not count as existing.
                sb.AppendLine(string.Format(" where GroupNo='{0}'", SqlText(GroupNo)));

                if (Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }

                DB db = new DB();
                // COUNT always yields one value, which is parsed as an integer. Any count above
                // zero means the number is taken, so 2 duplicates still return true.
                int num = Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString());

                if (num > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="gm"></param>
        public void AddGroups(GroupsModel gm)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();

                // Integrated mode also writes Corp and MachineID, so the new row matches the
                // scoped reads in GetGroups and isGroupExisting.
                if (!Mtd.IntegratedDbMode)
                {
                    sbSQL.AppendFormat("insert into t_BAS_Groups ([GroupNo],Notes) values ('{0}','{1}') ", SqlText(gm.GroupNo), SqlText(gm.Notes));
                }
                else
                {
                    sbSQL.AppendFormat("insert into t_BAS_Groups ([GroupNo],Notes,[Corp],[MachineID]) values ('{0}','{1}','{2}',{3}) ", SqlText(gm.GroupNo), SqlText(gm.Notes), Mtd.BU_Code, Mtd.MachineID);
                }

                DB db = new DB();
                db.ExecuteNonQuery(sbSQL.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 判断班组是否可以被删除
        /// </summary>
        /// <param name="GroupNo"></param>
        /// <returns></returns>
        public bool CanBeDeleteGroups(string GroupNo)
        {
            try
            {
                // In integrated mode, scope returns an extra filter that keeps only entries whose
                // ShiftGuid belongs to a shift of the current Corp and MachineID, taken from the
                // shifts table named by its argument. Otherwise it returns an empty string, so all
                // entries are counted.
                Func<string, string> scope = shifts => Mtd.IntegratedDbMode ? string.Format(" and ShiftGuid in (select [Guid] from {0} where Corp='{1}' and MachineID={2})", shifts, Mtd.BU_Code, Mtd.MachineID) : "";
                int ChannelNum =Int32.Parse(new DB().ExecuteScalar("select COUNT(id) from t_BAS_ShiftsEntry where GroupNo='" + SqlText(GroupNo) + "'" + scope("t_BAS_Shifts")).ToString());
                // History entries are scoped through t_BAS_ShiftsHistory rather than t_BAS_Shifts.
                // A group referenced only in past shifts therefore still blocks deletion.
                int HistoryNum = Int32.Parse(new DB().ExecuteScalar("select COUNT(id) from t_BAS_ShiftsEntryHistory where GroupNo='" + SqlText(GroupNo) + "'" + scope("t_BAS_ShiftsHistory")).ToString());

                // Deletion is allowed only when both counts are zero; 0 current and 3 historical
                // references gives false.
                if (ChannelNum <= 0 && HistoryNum <= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 删除,根据班组编号
        /// </summary>
        /// <param name="GroupNo"></param>
        public void DeleteGroups(string GroupNo)
        {
            try
            {
                StringBuilder sql = new StringBuilder();
                sql.AppendFormat(" delete from t_BAS_Groups where [GroupNo]= '{0}'",SqlText(GroupNo));

                if (Mtd.IntegratedDbMode)
                {
                    // The scope is appended to the same where clause. Without it in integrated
                    // mode, the delete would remove that group number for every corp and machine.
                    sql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }

                DB db = new DB();
                db.ExecuteNonQuery(sql.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
