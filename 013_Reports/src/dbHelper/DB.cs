/*
 * Runs SQL Server commands for the reports application, plus one OLE DB query against an Excel
 * file. Every method opens its own SqlConnection from the connectionString property. That property
 * is rebuilt from Mtd settings on each read, so a changed Mtd.DBIP applies to the next call. The
 * short overloads of ExecuteDataTable, ExecuteReader, ExecuteScalar and ExecuteNonQuery pass null
 * parameters, and CommandType.Text where none is given, to the three-argument versions that do the
 * work. Other members run lists of statements in one transaction, bulk-copy a DataTable, push
 * DataTable edits back through SqlCommandBuilder, or run a restore script against master.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Configuration;


namespace Reports.dbHelper
{
    public class DB
    {
        /// <summary>
        /// Built on every access by formatting Mtd.ConnString with Mtd.DBIP and 15, so no
        /// connection string is cached in the instance.
        /// </summary>
        private string connectionString
        {
            get { return string.Format(Reports.Common.Mtd.ConnString, Reports.Common.Mtd.DBIP, 15); }
        }

        /// <summary>
        /// Holds no fields; a new DB per call is as good as a shared one.
        /// </summary>
        public DB()
        {

        }
        // 0130版本 重新修改
        /// <summary>
        /// 执行SQL字符串，返回datatable
        /// </summary>
        /// <param name="sql">sql语句或者存储过程名字</param>
        /// <param name="commandType">通过类型枚举到底是文本还是存储</param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, CommandType commandType)
        {
            try
            {
                // Passing null parameters makes the full overload skip parameter binding.
                return ExecuteDataTable(sql, commandType, null);
            }
            catch
            {
                throw;
            }
        }
        // 0130版本 重新修改
        /// <param name="sql">sql语句或者存储过程名字</param>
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
        /// 执行SQL字符串,(返回datatable)
        /// </summary>
        /// <param name="sql">sql语句或者存储过程名字</param>
        /// <param name="commandtype">通过类型枚举到底是文本还是存储</param>
        /// <param name="parameters">参数列表</param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql, System.Data.CommandType commandtype, System.Data.SqlClient.SqlParameter[] parameters)
        {
            // The adapter opens the closed connection for Fill and closes it again. A query that
            // returns no rows yields a table that has its columns but no rows.
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand command = new SqlCommand(sql, conn))
                {
                    try
                    {
                        command.CommandType = commandtype;
                        if (parameters != null)
                        {
                            foreach (SqlParameter para in parameters)
                            {
                                // A SqlParameter can belong to only one command's collection at a
                                // time, so the objects in parameters cannot be reused in another
                                // call.
                                command.Parameters.Add(para);
                            }
                        }
                        SqlDataAdapter adaper = new SqlDataAdapter(command);
                        adaper.Fill(dt);
                    }
                    catch (System.Data.SqlClient.SqlException e)
                    {
                        throw e;
                    }
                    finally
                    {
                        // Closing here and again through command.Connection touches the same
                        // connection; the using blocks dispose it as well.
                        conn.Close();
                        command.Connection.Close();
                    }
                }
            }

            return dt;
        }
        /// <summary>
        /// 執行query語句
        /// </summary>
        /// <param name="SQLString"></param>
        /// <returns></returns>
        public System.Data.DataSet Query(string SQLString)
        {
            // Fills one table named "ds" inside the DataSet. A SqlException is turned into a plain
            // Exception with the same message, so callers can no longer catch it as SqlException.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                    connection.Open();
                    SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                    command.Fill(ds, "ds");
                }
                catch (SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }

        // 0130版本 重新修改
        /// <summary>
        /// 通过链接字符串创建SQLDATAREDER
        /// </summary>
        /// <param name="commandtext">SQL语句或者存储过程名字</param>
        /// <returns>SqlDataReader</returns>
        public System.Data.SqlClient.SqlDataReader ExecuteReader(string sql)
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
        // 0130版本 重新修改
        /// <summary>
        /// 通过链接字符串创建SQLDATAREDER
        /// </summary>
        /// <param name="commandtext">SQL语句或者存储过程名字</param>
        /// <param name="commandtype">通过类型枚举到底是文本还是存储过程</param>
        /// <returns>SqlDataReader</returns>
        public System.Data.SqlClient.SqlDataReader ExecuteReader(string sql, CommandType commandType)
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
        /// 通过链接字符串创建SQLDATAREDER
        /// </summary>
        /// <param name="commandtext">SQL语句或者存储过程名字</param>
        /// <param name="commandtype">通过类型枚举到底是文本还是存储过程</param>
        /// <param name="commandParameters">SQL参数列表</param>
        /// <returns>SqlDataReader</returns>
        public System.Data.SqlClient.SqlDataReader ExecuteReader(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // The connection is not in a using block because it must outlive this method:
            // CommandBehavior.CloseConnection closes it only when the returned reader is closed.
            // Callers must close or dispose the reader.
            SqlConnection connection = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }
            }
            try
            {
                connection.Open();
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // Close happens only when opening or executing throws a SqlException; on success
                // the reader owns the connection.
                connection.Close();
                throw e;
            }

        }
        // 0130版本 重新修改
        /// <summary>
        /// 用于执行SQL的首行首列
        /// </summary>
        /// <param name="commandtext">SQL语句或者存储过程名字</param>
        /// <returns>object</returns>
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
        // 0130版本 重新修改
        /// <summary>
        /// 用于执行SQL的首行首列
        /// </summary>
        /// <param name="commandtext">SQL语句或者存储过程名字</param>
        /// <param name="commandtype">通过类型枚举到底是文本还是存储过程</param>
        /// <returns>object</returns>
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
        /// 用于执行SQL的首行首列
        /// </summary>
        /// <param name="commandtext">SQL语句或者存储过程名字</param>
        /// <param name="commandtype">通过类型枚举到底是文本还是存储过程</param>
        /// <param name="commandParameters">SQL参数列表</param>
        /// <returns>object</returns>
        public object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // Returns the first column of the first row. The result is null when the query returns
            // no rows and DBNull.Value when that cell is SQL NULL, so callers must check both
            // before casting.
            Object returnVal = null;
            SqlConnection connection = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }
            }
            try
            {
                connection.Open();
                returnVal = command.ExecuteScalar();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                throw e;
            }
            finally
            {
                connection.Close();
                command.Connection.Close();
            }
            return returnVal;
        }

        /// <summary>
        /// Succeeds silently when a connection can be opened; otherwise the SqlClient exception
        /// reaches the caller, and finally still closes the connection.
        /// </summary>
        public void TestDBConn()
        {
            var connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch
            {

                throw;
            }
            finally
            {
                connection.Close();
            }
        }

        // 0130版本 重新修改
        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句或者存储过程名字</param>
        /// <returns>int</returns>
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
        // 0130版本 重新修改
        /// <summary>
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句或者存储过程名字</param>
        /// <param name="commandType">通过类型枚举到底是文本还是存储过程</param>
        /// <returns>int</returns>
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
        /// 执行SQL语句
        /// </summary>
        /// <param name="sql">SQL语句或者存储过程名字</param>
        /// <param name="commandType">通过类型枚举到底是文本还是存储过程</param>
        /// <param name="commandParameters">SQL参数列表</param>
        /// <returns>int</returns>
        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            // Returns the rows affected by INSERT, UPDATE or DELETE, and -1 for other statements,
            // so 0 and -1 mean different things.
            Int32 returnVal = 0;
            SqlConnection connection = new SqlConnection(connectionString);
            SqlCommand command = new SqlCommand(sql, connection);
            command.CommandType = commandType;

            if (parameters != null)
            {
                foreach (SqlParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }
            }

            try
            {
                connection.Open();
                returnVal = command.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                connection.Close();
            }
            return returnVal;

        }



        /// <summary>
        /// GetSchema("Tables") returns one row per table and view in the connected database, with
        /// TABLE_CATALOG, TABLE_SCHEMA, TABLE_NAME and TABLE_TYPE columns.
        /// </summary>
        public System.Data.DataTable GetTables()
        {
            System.Data.DataTable dtTables = null;
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();
                dtTables = conn.GetSchema("Tables");
            }
            return dtTables;
        }

        /// <summary>
        /// 执行SQL，事务处理
        /// </summary>
        /// <param name="SqlList">SQL列表</param>
        public void ExecuteSqlTran(System.Collections.ArrayList SqlList)
        {
            // The connection is opened before the try, so a failed Open throws before any
            // transaction exists.
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx; try
            {
                for (int n = 0; n < SqlList.Count; n++)
                {
                    // Each item is turned into SQL with ToString. Items whose trimmed text is
                    // shorter than two characters, such as "" or ";", are skipped.
                    string strsql = SqlList[n].ToString();
                    if (strsql.Trim().Length > 1)
                    {
                        cmd.CommandText = strsql;
                        cmd.ExecuteNonQuery();
                    }
                }
                // Commits only after every statement has run. A SqlException from any of them
                // rolls back all earlier statements in the list before it is rethrown.
                tx.Commit();

            }
            catch (System.Data.SqlClient.SqlException E)
            {
                tx.Rollback();
                throw E;
            }
            finally
            {
                // Closing the connection also rolls back a transaction still pending, which covers
                // non-SQL exceptions such as a null list item.
                conn.Close();
                cmd.Connection.Close();
            }


        }
        /// <summary>
        /// Same as ExecuteSqlTran but reports success as true. It never returns false: every
        /// failure path throws.
        /// </summary>
        public bool ExecuteSqlTran_1(System.Collections.ArrayList SqlList)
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
            catch (System.Data.SqlClient.SqlException E)
            {
                tx.Rollback();
                throw E;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }


        }
        /// <summary>
        /// Datatable批量插入，事务处理
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="tableName"></param>
        public void ExecuteSqlTran_3(DataTable dt, string tableName)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            SqlBulkCopy bulk = new SqlBulkCopy(conn);
            bulk.DestinationTableName = tableName;
            //写入的行数
            bulk.BatchSize = dt != null ? dt.Rows.Count : 0;
            try
            {
                conn.Open();
                // A null or empty table returns here after the connection is already open, and
                // finally closes it.
                if (dt == null || dt.Rows.Count == 0) return;
                bulk.WriteToServer(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                conn.Close();
                if (bulk != null)
                    bulk.Close();
            }
        }

        /// <summary>
        /// Same steps as the ArrayList overload. ToString on a string returns the string itself,
        /// but a null entry throws before it is executed.
        /// </summary>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx; try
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
            catch (System.Data.SqlClient.SqlException E)
            {
                tx.Rollback();
                throw E;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }


        }

        /// <summary>
        /// 更新dt保存到DB
        /// </summary>
        /// <param name="sql"></param>
        public void SaveDataTableToDB(string sql, DataTable dt)
        {
            // sql must be a single-table SELECT that includes a primary key or unique column, so
            // SqlCommandBuilder can generate INSERT, UPDATE and DELETE commands from it.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter adaper = new SqlDataAdapter(sql, conn);
                // sqlbuilder is never read, but its constructor attaches it to the adapter.
                // Without it, Update has no commands to use for changed rows and throws.
                SqlCommandBuilder sqlbuilder = new SqlCommandBuilder(adaper);
                // Update sends the Added, Modified and Deleted rows of dt, opening the connection
                // as needed, and accepts each row's changes once it is saved.
                adaper.Update(dt);
            }
            catch (System.Data.SqlClient.SqlException E)
            {
                throw E;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter adaper = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder sqlbuilder = new SqlCommandBuilder(adaper);
                adaper.Update(dt);
                // Control.Update only repaints invalidated areas of the grid; it does not reload
                // its data.
                dgv.Update();
            }
            catch (System.Data.SqlClient.SqlException E)
            {
                throw E;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }

        }
        /// <summary>
        /// Same as SaveDataTableToDB: it saves dt through a command builder on the given SELECT.
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter adaper = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder sqlbuilder = new SqlCommandBuilder(adaper);
                adaper.Update(dt);
            }
            catch (System.Data.SqlClient.SqlException E)
            {
                throw E;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
        public System.Data.DataTable GetExcelSheetData(string ExcelPath, string strSQL)
        {
            string strConn = "";
            string strExtension = System.IO.Path.GetExtension(ExcelPath);
            Common.Mtd mtd = new Common.Mtd();
            double Ver = 11;
            // Ver is fixed at 11, so the Jet 4.0 provider with Excel 8.0 properties is the one
            // used and the ACE branch is not reached.
            if (Ver <= 11)
            {
                // HDR=Yes treats the sheet's first row as column names. IMEX=1 reads columns of
                // mixed type as text.
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source =" + ExcelPath + ";Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";//此连接只能操作Excel2007之前(.xls)文件
            }
            else
            {
                strConn = "Provider=Microsoft.ACE.OLEDB.12.0; Data Source =" + ExcelPath + ";Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
            }
            OleDbConnection conn = new OleDbConnection(strConn);
            DataTable table = new DataTable();
            try
            {
                conn.Open();//打开数据库
                OleDbCommand cmd = new OleDbCommand(strSQL, conn);
                OleDbDataAdapter thisAdapter = new OleDbDataAdapter(cmd);
                thisAdapter.Fill(table);
            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }

            return table;
        }


        /// <summary>
        /// Execute the restore SQL on the master database
        /// </summary>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        public bool DataBaseRestore(string strSQL)
        {
            bool flag = false;
            try
            {
                // The same server and credentials are used, but the catalog is switched to master
                // so the restore does not run inside the database it replaces.
                string strCon = new SqlConnectionStringBuilder(connectionString) { InitialCatalog = "master" }.ConnectionString;
                using (SqlConnection conn = new SqlConnection(strCon))
                {
                    try
                    {
                        conn.Open();
                        SqlCommand cmd = new SqlCommand(strSQL, conn);
                        var result = cmd.ExecuteNonQuery();
                        flag = true;
                    }
                    catch (SqlException)
                    {
                        // Every failure, including a bad connection string or a SQL error in the
                        // script, becomes false with no exception, so the caller learns only that
                        // the restore failed.
                        flag = false;
                    }
                }
            }
            catch (Exception)
            {
                flag = false;
            }
            return flag;
        }
    }
}
