/*
 * Builds one filtered SELECT over t_SYS_InterfaceLog and returns the matching rows as a DataTable,
 * newest first. The filters come from an InterfaceLogModel: IFType always, IFCode and the
 * creation-time range only when given, and Corp and MachineID in integrated mode.
 */
using System;
using System.Text;
using WorkOrders.dbHelper;
using System.Data;
using WorkOrders.Model;

namespace WorkOrders.DAL.Forms
{
    /// <summary>
    /// 接口日志
    /// </summary>
    public class D_InterfaceLog
    {
        public DataTable GetInterfaceLog(InterfaceLogModel interfaceLogModel)
        {
            try
            {
                StringBuilder str = new StringBuilder();
                // IFState 1 shows as 'Succeed'; any other value, NULL included, shows as 'Failed'.
                str.AppendLine(" select  ID, IFType, IFCode, IFParams, case when IFState=1 then 'Succeed' else 'Failed' end IFState");
                str.AppendLine(" , Notes,Convert(nvarchar(30), CreateTime ,20)  CreateTime");
                str.AppendLine(" FROM t_SYS_InterfaceLog");
                // The type filter is always added, so a null or empty IFType searches for
                // IFType='' rather than for all types.
                str.AppendLine(string.Format(" where IFType='{0}'", EscapeSql(interfaceLogModel.IFType)));

                if (!string.IsNullOrWhiteSpace(interfaceLogModel.IFCode))
                {
                    str.AppendLine(string.Format(" and IFCode='{0}'", EscapeSql(interfaceLogModel.IFCode)));
                }
                // The range is added only when both bounds render as non-blank text. Both bounds
                // are inclusive and are sent as whatever text Convert.ToString gives, which SQL
                // Server must be able to read as a time.
                if (!string.IsNullOrWhiteSpace(interfaceLogModel.CreateTimeFrom.ToString())
                    && !string.IsNullOrWhiteSpace(interfaceLogModel.CreateTimeTo.ToString()))
                {
                    str.AppendLine(string.Format(" and (CreateTime >='{0}' and CreateTime <='{1}') ", 
                                                            EscapeSql(interfaceLogModel.CreateTimeFrom), EscapeSql(interfaceLogModel.CreateTimeTo)));
                }
                // In integrated mode, only this site's and machine's entries are returned.
                if (Common.Mtd.IntegratedDbMode)
                {
                    str.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}",
                                                                Common.Mtd.BU_Code, Common.Mtd.MachineID));
                }
                str.AppendLine(" order by CreateTime desc ");


                DB db = new DB();
                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside quoted literals; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
