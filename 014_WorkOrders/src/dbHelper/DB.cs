/*
 * Data access to SQL Server through ADO.NET, plus reading Excel files through OLE DB. Each call
 * opens its own connection from connectionString and releases it before returning, except
 * ExecuteReader, which hands its connection to the returned reader. The one- and two-argument
 * overloads of ExecuteDataTable, ExecuteReader, ExecuteScalar and ExecuteNonQuery pass
 * CommandType.Text where none is given and null parameters to the three-argument form. The
 * ExecuteSqlTran methods run a list of statements in one SqlTransaction and roll back on
 * SqlException. Other methods bulk-copy a DataTable, save DataTable changes through a
 * SqlCommandBuilder, list tables, and run a command against master.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using WorkOrders.Common;
using System.Data.OleDb;
using System.IO;
namespace WorkOrders.dbHelper
{
    public class DB
    {
        private string connectionString
        {
            // Rebuilt on every read by formatting Mtd.ConnString with Mtd.DBIP and 15, so a change
            // to Mtd.DBIP applies from the next call on.
            get { return string.Format(Mtd.ConnString, Mtd.DBIP, 15); }
        }


        public DB(){}

        public DataTable ExecuteDataTable(string sql, CommandType commandType)
        {
            try
            { return ExecuteDataTable(sql, commandType, null); }
            catch { throw; }

        }
        public DataTable ExecuteDataTable(string sql)
        {
            try
            { return ExecuteDataTable(sql, CommandType.Text, null); }
            catch { throw; }
        }
        /// <summary>
        /// The adapter opens and closes the connection itself during Fill. A query with no rows
        /// returns an empty table, not null. Each SqlParameter joins this command's collection, so
        /// the same parameter objects cannot be passed to a second call while this command still
        /// holds them.
        /// </summary>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (SqlCommand comm = new SqlCommand(sql, conn))
                {
                    try
                    {
                        comm.CommandType = commandtype;
                        if (parameters != null)
                        {
                            foreach (SqlParameter p in parameters)
                            {
                                comm.Parameters.Add(p);
                            }
                        }
                        SqlDataAdapter adapter = new SqlDataAdapter(comm);
                        adapter.Fill(dt);
                    }
                    catch (SqlException e)
                    {
                        throw e;
                    }
                    finally
                    {
                        conn.Close();
                        comm.Connection.Close();
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// 执行 SQL 语句，返回结果集
        /// </summary>
        /// <param name="SQLString">一条查询SQL 语句字符串</param>
        /// <returns>查询结果集</returns>
        public  DataSet Query(string SQLString)
        {
            // Results are filled into a table named "ds". A SqlException is rethrown as a plain
            // Exception carrying only its message, so callers that catch SqlException will not
            // catch it here.
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                try
                {
                  connection.Open();
                    SqlDataAdapter command = new SqlDataAdapter(SQLString, connection);
                    command.Fill(ds, "ds");
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                return ds;
            }
        }




        #region SqlDataReader
        /// <summary>
        /// 创建DataReader
        /// </summary>
        /// <param name="sql">命令字符串(存储过程，Ｔ－ＳＱＬ语句，直接表名)</param>
        /// <returns>DataReader</returns>
        public  SqlDataReader ExecuteReader(string sql)
        {
            try
            { return ExecuteReader(sql, CommandType.Text, null); }
            catch { throw; }
        }
        public  SqlDataReader ExecuteReader(string sql, CommandType commandType)
        {
            try
            { return ExecuteReader(sql, commandType, null); }
            catch { throw; }
        }
        /// <summary>
        /// The connection is not disposed here. CommandBehavior.CloseConnection ties it to the
        /// returned reader, so the caller must close or dispose the reader to release it. If Open
        /// or ExecuteReader throws a SqlException, the connection is closed before the exception is
        /// rethrown.
        /// </summary>
        public SqlDataReader ExecuteReader(string sql, CommandType commandType,SqlParameter[] parameters)
        {


            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.CommandType = commandType;

            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    comm.Parameters.Add(parameter);
                }
            }

            try
            {

                conn.Open();

                return comm.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (SqlException e)
            {
                conn.Close();
                throw e;
            }
        }

        #endregion

        /// <summary>
        /// 返回结果集的第一行第一列，忽略其他的行和列
        /// </summary>
        /// <param name="sql">命令字符串</param>
        /// <returns></returns>
        public object ExecuteScalar(string sql)
        {
            try
            { return ExecuteScalar(sql, CommandType.Text, null); }
            catch { throw; }
        }
        public object ExecuteScalar(string sql, CommandType commandType)
        {
            try
            { return ExecuteScalar(sql, commandType, null); }
            catch { throw; }
        }
        /// <summary>
        /// Returns the first column of the first row. This is null when the query yields no rows
        /// and DBNull.Value when that cell is SQL NULL, so callers must check for both before
        /// casting.
        /// </summary>
        public  object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            object result = null;
            SqlConnection conn = new SqlConnection(connectionString);
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    comm.Parameters.Add(parameter);
                }
            }
            try
            {
                conn.Open();
                result = comm.ExecuteScalar();
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                conn.Close();
                comm.Connection.Close();
            }
            return result;
        }

        #region  测试数据库连接

        /// <summary>
        /// Returns normally if a connection can be opened. Otherwise the exception from Open
        /// reaches the caller, and the connection is closed either way.
        /// </summary>
        public void TestDBConn()
        {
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


        #endregion

        #region ExecuteNonQuery

        public int ExecuteNonQuery(string sql)
        {
            try
            { return ExecuteNonQuery(sql, CommandType.Text, null); }
            catch { throw; }
        }
        public int ExecuteNonQuery(string sql, CommandType commandType)
        {
            try
            { return ExecuteNonQuery(sql, commandType, null); }
            catch { throw; }
        }
        /// <summary>
        /// Returns the row count that SqlCommand.ExecuteNonQuery reports for the command, and 0 is
        /// also the starting value if nothing is counted.
        /// </summary>
        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            int result = 0;
            SqlConnection conn = new SqlConnection(connectionString);
           
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    comm.Parameters.Add(parameter);
                }
            }
            try
            {
               
                conn.Open();

                result = comm.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                throw e;
            }
            finally
            {
                conn.Close();
            }
           return result;
        }
        #endregion

        #region   获取表的结构
        /// <summary>   
        /// 获取表的结构   
        /// </summary>   
        /// <returns>表</returns>   
        public DataTable GetTables()
        {
            // GetSchema("Tables") returns one row per table or view, with catalog, schema, name
            // and type. It lists no columns.
            DataTable dt = null;
            using (SqlConnection myCon = new SqlConnection(connectionString))
            {
                myCon.Open();

                dt = myCon.GetSchema("Tables");
            }
            return dt;

        }

        #endregion

        #region 执行临时查询数据库Sql命令
        /// <summary>
        /// Every element is converted with ToString and run in one transaction, in list order.
        /// Entries whose trimmed length is 0 or 1, such as "" or ";", are skipped. Either all
        /// statements commit, or on a SqlException all are rolled back and the exception is
        /// rethrown.
        /// </summary>
        public void ExecuteSqlTran(System.Collections.ArrayList SqlList)
        {
          

            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int i = 0; i < SqlList.Count; i++)
                {
                    string strSql = SqlList[i].ToString();
                    if (strSql.Trim().Length > 1)
                    {
                        cmd.CommandText = strSql;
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
        #endregion

        #region 执行多条Sql语句，实现数据库事务
        /// <summary>
        /// Works like the ArrayList ExecuteSqlTran, except that it returns true after the commit.
        /// It never returns false; a failure reaches the caller as the rethrown exception.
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
                for (int i = 0; i < SqlList.Count; i++)
                {
                    string strSql = SqlList[i].ToString();
                    if (strSql.Trim().Length > 1)
                    {
                        cmd.CommandText = strSql;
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
        #endregion

        #region DataTable批量导入数据库--采用 SqlBulkCopy.  操作大量的数据
        /// <summary>
        /// DataTable批量导入数据库
        /// </summary>
        /// <param name="dt">要批量导入的DataTable</param>
        /// <param name="tableName">数据库中对应的表名</param>
        public void ExecuteSqlTran_3(DataTable dt, string tableName)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn))
            {
                try
                {
                    bulkCopy.DestinationTableName = tableName;
                    bulkCopy.BatchSize = dt != null ? dt.Rows.Count : 0;
                    conn.Open();

                    if (dt != null && dt.Rows.Count != 0)
                    {
                        bulkCopy.WriteToServer(dt);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    conn.Close();
                    if (bulkCopy != null)
                    {
                        bulkCopy.Close();
                    }
                }
            }
        }
        #endregion

        #region 执行多条List<string>Sql语句，实现数据库事务
        /// <summary>
        /// The List&lt;string&gt; form of the ArrayList ExecuteSqlTran, with the same skipping of
        /// short entries and the same all-or-nothing commit.
        /// </summary>
        public void ExecuteSqlTran(List<string> SqlList)
        {
            SqlConnection conn = new SqlConnection(connectionString);


            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int i = 0; i < SqlList.Count; i++)
                {
                    string strSql = SqlList[i].ToString();
                    if (strSql.Trim().Length > 1)
                    {
                        cmd.CommandText = strSql;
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
        #endregion

        #region 保存DataTable数据到SQLServer数据库
        /// <summary>
        /// 保存DataTable数据到SQLServer数据库
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dt"></param>
        public void SaveDataTableToDB(string sql, DataTable dt)
        {
            SqlConnection con = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(sql, con);
                SqlCommandBuilder sqlcb = new SqlCommandBuilder(da);
                da.Update(dt);
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                }
            }
        }

        #endregion


        #region 将dataGridView中修改后的值保存到SQLServer数据库
        /// <summary>
        /// 将dataGridView中修改后的值保存到SQLServer数据库
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dt"></param>
        /// <param name="dgv"></param>
        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            SqlConnection con = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(sql, con);
                SqlCommandBuilder sqlcb = new SqlCommandBuilder(da);
                sqlcb.ConflictOption = ConflictOption.OverwriteChanges;
                da.Update(dt);

                dgv.Update();

            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                }
            }
        }
        /// <summary>
        /// Uses the builder's default conflict check, which compares all searchable original
        /// values. A row changed in the database since loading makes Update throw
        /// DBConcurrencyException.
        /// </summary>
        public void SaveDgvChg(string sql, DataTable dt)
        {
            SqlConnection con = new SqlConnection(connectionString);
            try
            {
                SqlDataAdapter da = new SqlDataAdapter(sql, con);
                SqlCommandBuilder sqlcb = new SqlCommandBuilder(da);
                da.Update(dt);

            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                }
            }
        }


        #endregion


        /// <summary>
        /// An ".xls" extension, in any case, selects the Jet 4.0 provider, and every other
        /// extension, including ".xlsx" or none, selects ACE 12.0. For "Book.XLS", excelVersion is
        /// 11, so Jet is used. HDR=Yes takes the first row as column names, and IMEX=1 reads
        /// mixed-type columns as text. strSQL names a sheet, for example select * from [Sheet1$].
        /// </summary>
        public DataTable GetExcelSheetData(string ExcelPath, string strSQL)
        {
            string strConn = "";
            string fileType = System.IO.Path.GetExtension(ExcelPath);
            Mtd cm = new Mtd();
            double excelVersion = string.Equals(fileType, ".xls", StringComparison.OrdinalIgnoreCase) ? 11 : 12;
            if (excelVersion <= 11)
            {
                strConn = "Provider=Microsoft.Jet.OLEDB.4.0; " + "Data Source =" + ExcelPath + ";" +
                         "Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'";
            }
            else
            {
                strConn = "Provider=Microsoft.ACE.OLEDB.12.0; " + "Data Source =" + ExcelPath + ";" +
                     "Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
            }

            OleDbConnection conn = new OleDbConnection(strConn);
            DataTable dt = new DataTable();
            try
            {
                conn.Open();
                OleDbDataAdapter ada = new OleDbDataAdapter(new OleDbCommand(strSQL, conn));
                ada.Fill(dt);

            }
            catch
            {
                throw;
            }
            finally
            {
                conn.Close();
            }
            return dt;
        }
        //数据库恢复
        public bool DataBaseRestore(string strSQL)
        {
            bool result = false;
            try
            {
                // The builder keeps every other setting but points InitialCatalog at master, so
                // this connection is not holding the application database that a restore statement
                // targets.
                using (SqlConnection conn = new SqlConnection(new SqlConnectionStringBuilder(connectionString) { InitialCatalog = "master" }.ConnectionString))
                {
                    try
                    {
                        conn.Open();
                        // The command has no CommandTimeout set, so the SqlCommand default
                        // applies. A restore that runs longer than that throws and makes the
                        // method return false.
                        new SqlCommand(strSQL, conn).ExecuteNonQuery();
                        result = true;
                    }
                    catch (SqlException)
                    {
                        // Any failure, from SQL or elsewhere, returns false and discards the
                        // exception details; true means only that the statement completed.
                        result= false;
                    }
                }
                
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

    }
}
