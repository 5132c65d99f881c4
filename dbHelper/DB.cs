/*
 * Wraps SQL Server access behind query, scalar, non-query and transaction calls. The short
 * overloads pass CommandType.Text and no parameters to the full versions, which build their
 * commands with NewCommand. SaveDgvChg writes a DataTable's pending changes back, using insert,
 * update and delete commands that SqlCommandBuilder derives from a select statement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace dbHelper
{
    /// <summary>
    /// SQL Server 访问类：每次调用新建连接；事务方法跳过长度≤1的语句，出错回滚后抛出。
    /// 无参构造时连接串取程序配置的 connstring（{0}=DBIP，{1}=15）；
    /// 没有自己 DB 类的文件夹可继承本类并重写 connectionString（取其 Mtd 中的值）。
    /// </summary>
    public class DB
    {
        private readonly string connString;

        protected virtual string connectionString
        {
            // Passing null to the string constructor also falls back to the configured string.
            get { return connString ?? string.Format(ConfigurationManager.AppSettings["connstring"], ConfigurationManager.AppSettings["DBIP"], 15); }
        }

        public DB()
        {
        }

        public DB(string connectionString)
        {
            connString = connectionString;
        }

        #region 查询
        public DataTable ExecuteDataTable(string sql)
        {
            return ExecuteDataTable(sql, CommandType.Text, null);
        }

        public DataTable ExecuteDataTable(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlCommand command = NewCommand(sql, conn, commandType, parameters))
            {
                // SqlDataAdapter.Fill opens and closes the connection itself, which is why no Open
                // call appears here.
                new SqlDataAdapter(command).Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 執行query語句，结果表名 "ds"
        /// </summary>
        public DataSet Query(string SQLString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    connection.Open();
                    new SqlDataAdapter(SQLString, connection).Fill(ds, "ds");
                }
                catch (SqlException ex)
                {
                    // Callers get a plain Exception that carries only the message, not the
                    // SqlException.
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }

        /// <summary>
        /// 用于执行SQL的首行首列
        /// </summary>
        public object ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, CommandType.Text, null);
        }

        public object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = NewCommand(sql, connection, commandType, parameters))
            {
                connection.Open();
                // Returns null when there is no row, and DBNull.Value when the first cell is NULL.
                return command.ExecuteScalar();
            }
        }
        #endregion

        #region 执行
        public int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, CommandType.Text, null);
        }

        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            using (SqlCommand command = NewCommand(sql, connection, commandType, parameters))
            {
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行SQL，事务处理
        /// </summary>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            // Both overloads drop the bool result, so a failure reaches the caller only as an
            // exception.
            ExecuteSqlTran_1(new ArrayList(SqlList));
        }

        public void ExecuteSqlTran(ArrayList SqlList)
        {
            ExecuteSqlTran_1(SqlList);
        }

        public bool ExecuteSqlTran_1(ArrayList SqlList)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                SqlTransaction tx = conn.BeginTransaction();
                SqlCommand cmd = new SqlCommand { Connection = conn, Transaction = tx };
                try
                {
                    foreach (object o in SqlList)
                    {
                        string strsql = o.ToString();
                        // The length test uses the trimmed text, so " ; " counts as length 1 and
                        // is skipped. The untrimmed text is what gets executed.
                        if (strsql.Trim().Length > 1)
                        {
                            cmd.CommandText = strsql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tx.Commit();
                    return true;
                }
                catch (SqlException)
                {
                    // Only a SqlException reaches this explicit rollback, and it is then rethrown
                    // unchanged.
                    tx.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// 保存dataGridView中数据改变到数据库 (sql: 该表的查询, SqlCommandBuilder 由它生成增删改)
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
                new SqlCommandBuilder(new SqlDataAdapter(sql, conn)).DataAdapter.Update(dt);
            // This only repaints the grid; it does not reload data from the database.
            dgv.Update();
        }
        #endregion

        private static SqlCommand NewCommand(string sql, SqlConnection conn, CommandType commandType, SqlParameter[] parameters)
        {
            SqlCommand command = new SqlCommand(sql, conn) { CommandType = commandType };
            // With null parameters the command gets none, which the short overloads rely on.
            if (parameters != null) command.Parameters.AddRange(parameters);
            return command;
        }
    }
}
