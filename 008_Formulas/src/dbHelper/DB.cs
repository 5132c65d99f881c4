using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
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

        /// <summary>
        /// 保存dataGridView中数据改变到数据库 (sql: 该表的查询, SqlCommandBuilder 由它生成增删改)
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
                new SqlCommandBuilder(new SqlDataAdapter(sql, conn)).DataAdapter.Update(dt);
            dgv.Update();
        }
    }
}
