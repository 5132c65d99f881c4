/*
 * Provides SQL Server data access for the application, plus one OLE DB reader for Excel files.
 * Each method creates its own SqlConnection from the connectionString property, performs one
 * operation and closes that connection, so no connection state is kept between calls. The shorter
 * overloads of ExecuteDataTable, ExecuteReader, ExecuteScalar and ExecuteNonQuery forward to their
 * three-argument versions, passing CommandType.Text where no type is given and null parameters.
 * The save methods push DataTable changes through a SqlDataAdapter with a SqlCommandBuilder, and
 * the transaction methods run lists of SQL strings atomically. ExecuteReader differs from the
 * others: it returns a reader that keeps its connection open until the caller closes it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;
using System.Collections.Generic;
using FactorySettings.Common;

namespace FactorySettings.dbHelper
{
    /// <summary>
    /// Has no fields, so an instance is only a holder for the connection string logic and the query
    /// helpers.
    /// </summary>
    public class DB
    {
        /// <summary>
        /// Rebuilt on every access by formatting Mtd.ConnString with Mtd.DBIP as argument 0 and 15
        /// as argument 1, so a change to Mtd.DBIP applies from the next call on.
        /// </summary>
        private string connectionString
        {
            get
            {
                return string.Format(Mtd.ConnString, Mtd.DBIP, 15);
            }
        }
        public DB()
        {

        }

        #region==执行SQL语句(Insert\Update\Delete\Create\Procdure\Function.....)==

        /// <summary>
        /// 通过ds数据集，保存dataGridView中数据改变到数据库
        /// </summary>
        /// <param name="sql">大条件，sql语句组</param>
        /// <param name="dt">数据集</param>
        public void SaveDataTableToDB(string sql, DataTable dt)
        {
            // The connection is never opened here; DataAdapter.Update opens a closed connection
            // itself and closes it again when it finishes.
            SqlConnection connection = new SqlConnection(connectionString);

            try
            {
                SqlDataAdapter dataAdapter = new SqlDataAdapter(sql, connection);

                // The builder is never read, but creating it attaches it to the adapter. The
                // adapter then gets INSERT, UPDATE and DELETE commands generated from the select
                // in sql. This requires sql to select from one table that returns a primary key or
                // unique column.
                SqlCommandBuilder command = new SqlCommandBuilder(dataAdapter);

                // Each row is sent according to its RowState: Added rows are inserted, Modified
                // rows updated and Deleted rows deleted. The adapter then accepts the changes, so
                // a second call sends nothing.
                dataAdapter.Update(dt);
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// 保存dataGridView中数据改变到数据库
        /// </summary>
        /// <param name="sql">大条件，sql语句组</param>
        /// <param name="dt">数据集dt</param>
        /// <param name="dgv">dataGridView</param>
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            // Works like SaveDataTableToDB. The extra dgv.Update call only makes the WinForms
            // control repaint its invalid areas; it does not reload any data.
            SqlConnection myconn = new SqlConnection(connectionString);

            try
            {
                SqlDataAdapter da = new SqlDataAdapter(sql, myconn);

                SqlCommandBuilder cb = new SqlCommandBuilder(da);

                da.Update(dt);

                dgv.Update();
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                if (myconn != null)
                {
                    myconn.Close();
                }
            }
        }
        /// <summary>
        /// Same steps as SaveDataTableToDB, without a grid to repaint.
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt)
        {
            SqlConnection myconn = new SqlConnection(connectionString);

            try
            {
                SqlDataAdapter da = new SqlDataAdapter(sql, myconn);

                SqlCommandBuilder cb = new SqlCommandBuilder(da);

                da.Update(dt);

            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                if (myconn != null)
                {
                    myconn.Close();
                }
            }
        }
        /// <summary>
        /// 通过ds数据集查询出存在的数据表
        /// </summary>
        public DataTable GetTables()
        {
            // GetSchema("Tables") returns one row per table and view, with TABLE_CATALOG,
            // TABLE_SCHEMA, TABLE_NAME and TABLE_TYPE columns.
            DataTable dt = null;   
            using (SqlConnection conn = new SqlConnection(connectionString)) {   
                conn.Open();   
                dt = conn.GetSchema("Tables");   
            }   
            return dt;
        }

        /// <summary>
        /// 查询数据库/得到数据集(DataSet)
        /// </summary>
        public DataSet Query(string SQLString)
        {
            // Fills a new DataSet with a single result table named "ds". A SqlException is
            // rethrown as a plain Exception that carries only its message, so callers cannot catch
            // it as SqlException or read its error number.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet dt = new DataSet();
                try
                {
                    connection.Open();
                    SqlDataAdapter ada = new SqlDataAdapter(SQLString, connection);
                    ada.Fill(dt, "ds");
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                return dt;
            }
        }

        /// <summary>
        /// 返回DataTable表格
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql)
        {
            try
            {
                return ExecuteDataTable(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 返回DataTable表格
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">命令类型</param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteDataTable(sql, commandType, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 返回DataTable表格
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandtype">命令类型</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, SqlParameter[] parameters)
        {
            // Fill opens and closes the connection itself, so the connection is never opened
            // explicitly. A query that returns no rows yields an empty table rather than null.
            DataTable ds = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand com = new SqlCommand(sql, conn))
                {
                    try
                    {
                        com.CommandType = commandtype;
                        // Passing null means no parameters. Each SqlParameter joins this command's
                        // collection, so the same object cannot be added to another command while
                        // this one still holds it.
                        if (parameters != null)
                        {
                            foreach (SqlParameter p in parameters)
                            {
                                com.Parameters.Add(p);
                            }
                        }
                        SqlDataAdapter sda = new SqlDataAdapter(com);
                        sda.Fill(ds);
                    }
                    catch (SqlException e)
                    {
                        throw e;
                    }
                    finally
                    {
                        conn.Close();
                        com.Connection.Close();
                    }
                }
            }
            return ds;
        }


        /// <summary>
        /// 执行SQL语句返回SqlDataReader对象
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader ExecuteReader(string sql)
        {
            try
            {
                return ExecuteReader(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句返回SqlDataReader对象，增加传入SQL命令类型
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">sql命令类型</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader ExecuteReader(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteReader(sql, commandType, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句返回SqlDataReader对象，增加sql命令类型和sql命令参数
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">sql命令类型</param>
        /// <param name="parameters">SQL语句参数</param>
        /// <returns>SqlDataReader</returns>
        public SqlDataReader ExecuteReader(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // The connection is not in a using block because it must stay open after the method
            // returns. CommandBehavior.CloseConnection closes it when the caller closes the
            // reader, so each returned reader must be closed or disposed.
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand com = new SqlCommand(sql, conn);
            com.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter param in parameters)
                {
                    com.Parameters.Add(param);
                }
            }
            try
            {
                conn.Open();
                return com.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (SqlException e)
            {
                // If Open or ExecuteReader fails, no reader exists to close the connection, so it
                // is closed here before the exception is rethrown.
                conn.Close();
                throw e;
            }
        }

        /// <summary>
        /// 执行SQL语句返回object
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>返回对象</returns>
        public object ExecuteScalar(string sql)
        {
            try
            {
                return ExecuteScalar(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句返回object，增加执行类型参数commandType
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">执行类型</param>
        /// <returns>返回值</returns>
        public object ExecuteScalar(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteScalar(sql, commandType, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句返回object，增加执行类型参数commandType和参数
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">执行类型</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回值</returns>
        public object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // ExecuteScalar yields the first column of the first row. The result is null when the
            // query returns no rows and DBNull.Value when that cell is NULL.
            object ret = null;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand com = new SqlCommand(sql, conn);
            com.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter param in parameters)
                {
                    com.Parameters.Add(param);
                }
            }
            try
            {
                conn.Open();
                ret = com.ExecuteScalar();
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                conn.Close();
                com.Connection.Close();
            }
            return ret;
        }

        /// <summary>
        /// 测试数据库连通性
        /// </summary>
        public void TestDBConn()
        {
            // Only opens and closes a connection. A failure propagates to the caller as an
            // exception, and success returns nothing.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                conn.Open();              
            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行SQL语句返回影响行数
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>影响行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                return ExecuteNonQuery(sql, CommandType.Text, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句返回影响行数，增加执行类型参数commandType
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">执行类型</param>
        /// <returns>影响行数</returns>
        public int ExecuteNonQuery(string sql, CommandType commandType)
        {
            try
            {
                return ExecuteNonQuery(sql, commandType, null);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行SQL语句返回影响行数，增加执行类型参数commandType和参数parameters
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="commandType">执行类型</param>
        /// <param name="parameters">参数</param>
        /// <returns>影响行数</returns>
        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // Returns the number of rows affected. The result is -1 for statements such as CREATE,
            // or when SET NOCOUNT ON suppresses the count.
            int ret = 0;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand com = new SqlCommand(sql, conn);
            com.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter param in parameters)
                {
                    com.Parameters.Add(param);
                }
            }
            try
            {
                conn.Open();
                ret = com.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                conn.Close();
            }
            return ret;
        }
        #endregion
        #region==执行带事务处理的SQL语句==

        /// <summary>
        /// 执行SQL语句事务处理语句
        /// </summary>
        /// <param name="SqlList">SQL语句的集合</param>
        public void ExecuteSqlTran(ArrayList SqlList)
        {
            // The connection is opened before the try block, so a failure to connect is thrown
            // before any transaction exists. Strings whose trimmed length is 0 or 1, such as "" or
            // ";", are skipped. All other statements run in order inside one transaction. On a
            // SqlException every statement is rolled back and the exception is rethrown; otherwise
            // the whole list commits together.
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            catch (SqlException e)
            {
                tx.Rollback();
                throw e;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// Same steps as ExecuteSqlTran. It returns true after the commit, and every failure path
        /// throws, so it never returns false.
        /// </summary>
        public bool ExecuteSqlTran_1(ArrayList SqlList)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
                return true;
            }
            catch (SqlException e)
            {
                tx.Rollback();
                throw e;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }
        /// <summary>
        /// 批量copy 到数据库
        /// dt 插入数据
        /// tableName 表名字
        /// </summary>
        public void ExecuteSqlTran_3(DataTable dt, string tableName)
        {
            // Bulk-inserts every row of dt into tableName. With no column mappings set, source
            // columns are matched to destination columns by position. A null or empty dt still
            // opens the connection but writes nothing.
            SqlConnection conn = new SqlConnection(connectionString);
            SqlBulkCopy sqlCopy = new SqlBulkCopy(conn);
            sqlCopy.DestinationTableName = tableName;
            // The batch size equals the row count, so 500 rows are sent as a single batch of 500;
            // a batch size of 0 also means one batch.
            sqlCopy.BatchSize = dt != null ? dt.Rows.Count : 0;
            try
            {
                conn.Open();
                if (dt != null && dt.Rows.Count != 0)
                    sqlCopy.WriteToServer(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
                if (sqlCopy != null)
                {
                    sqlCopy.Close();
                }
            }
        }
         

        /// <summary>
        /// 执行SQL语句事务处理语句
        /// </summary>
        /// <param name="SqlList">SQL语句的集合</param>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            // List<string> counterpart of the ArrayList overload, with the same skip, commit and
            // rollback rules.
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    string strsql = SqlList[n].ToString();
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            catch (SqlException e)
            {
                tx.Rollback();
                throw e;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }


        /// <summary>
        /// 读取Excel
        /// </summary>
        public DataTable GetExcelSheetData(string ExcelPath, string strSQL)
        {
            string strCon = "";
            string ExcelType = Path.GetExtension(ExcelPath);
            // Uses the Jet 4.0 provider with Excel 8.0 format. HDR=Yes treats the first row as
            // column names, and IMEX=1 reads columns with mixed types as text. strSQL addresses
            // sheets by their names.
            strCon = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source =" + ExcelPath + ";Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";//兼容老版本
            
            OleDbConnection conn = new OleDbConnection(strCon);
            DataTable ds = new DataTable();
            try
            {
                conn.Open();
                OleDbCommand comm = new OleDbCommand(strSQL, conn);
                OleDbDataAdapter adapter = new OleDbDataAdapter(comm);
                // The result columns take the names from the header row, because HDR=Yes is set.
                adapter.Fill(ds);
            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }
            return ds;
        }

        #endregion
    }
}
