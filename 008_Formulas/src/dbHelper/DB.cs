/*
 * The connection string is rebuilt on every access, so a change to Mtd.DBIP applies to the next
 * query.
 */
using Formulas.Common;

namespace Formulas.dbHelper
{
    /// <summary>
    /// 配方的数据库访问: 连接串取 Mtd.ConnString ({0}=Mtd.DBIP, {1}=15)
    /// </summary>
    public class DB : global::dbHelper.DB
    {
        protected override string connectionString
        {
            get { return string.Format(Mtd.ConnString, Mtd.DBIP, 15); }
        }
    }
}
