/*
 * Small ADO.NET helper for SQL Server used by the data layer. Every call builds its connection
 * string from Mtd.ConnString and Mtd.DBIP and opens a new connection, which it closes before
 * returning, so an instance holds no state. It offers queries into a DataTable, scalar reads,
 * non-queries that return a row count, batches of statements run in one transaction, and saving a
 * DataTable's edits through a generated command builder. SqlExceptions are rethrown to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using AutoScaleFlowMonitor.Common;

namespace AutoScaleFlowMonitor.dbHelper
{
    public class DB
    {

        public DB()
        {

        }

        /// <summary>
        /// mrp 连接
        /// </summary>
        private string connectionString
        {
            get 
            {
                // Rebuilt on every access, so ConnString and DBIP must be set before the first
                // query. Later changes to them apply on the next call.
                return string.Format(Mtd.ConnString, Mtd.DBIP, 15);
            }
        }

        /// <summary>
        /// Execute select sql 
        /// </summary>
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
        /// Execute select sql 
        /// </summary>
        /// <returns>data table</returns>
        public DataTable ExecuteDataTable(string sql, CommandType commandtype, SqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (SqlConnection Connection = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand(sql, Connection))
                {
                    try
                    {
                        cmd.CommandType = commandtype;
                        // A SqlParameter already in another command's collection cannot be added
                        // again (ArgumentException), so callers need fresh parameter objects for
                        // each call.
                        if (parameters != null)
                        {
                            foreach (SqlParameter parameter in parameters)
                            {
                                cmd.Parameters.Add(parameter);
                            }
                        }
                        // Fill opens the closed connection itself and closes it again, so no
                        // explicit Open is needed.
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(dt);
                    }
                    catch (SqlException ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        Connection.Close();
                        cmd.Connection.Close();
                    }
                }
            }

            return dt;

        }

        /// <summary>
        ///     return the first row's first column
        /// </summary>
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
        ///    return the first row's first column
        /// </summary>
        public object ExecuteScalar(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            object obj = null;

            SqlConnection Connection = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, Connection);

            cmd.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
            }

            try
            {
                Connection.Open();
                // Returns the first column of the first row. The result is null when there are no
                // rows and DBNull.Value when that cell is NULL.
                obj = cmd.ExecuteScalar();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                Connection.Close();
                cmd.Connection.Close();
            }

            return obj;
        }

        public void ExecuteSqlTran(List<String> SqlList)
        {
            SqlConnection conn = new SqlConnection(connectionString);
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            // All statements share one transaction: either all of them commit, or on a
            // SqlException all roll back.
            SqlTransaction tx = conn.BeginTransaction();
            cmd.Transaction = tx;
            try
            {
                for (int i = 0; i < SqlList.Count; i++)
                {
                    string sqlTxt = SqlList[i].ToString();
                    // Entries that trim to one character or fewer are skipped, for example "" or
                    // ";".
                    if (sqlTxt.Trim().Length > 1)
                    {
                        cmd.CommandText = sqlTxt;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            catch (SqlException ex)
            {
                // Only a SqlException triggers this rollback. For other exceptions, closing the
                // connection in finally rolls back the still-pending transaction.
                tx.Rollback();

                throw ex;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }


        /// <summary>
        /// generic execute sql script
        /// </summary>
        /// <returns>Return True when successful</returns>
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
                for (int i = 0; i < SqlList.Count; i++)
                {
                    string sqlTxt = SqlList[i].ToString();
                    if (sqlTxt.Trim().Length > 1)
                    {
                        cmd.CommandText = sqlTxt;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
                // Success returns true and failure throws, so false is never returned.
                return true;
            }
            catch (SqlException ex)
            {
                tx.Rollback();
                throw ex;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }

        public void SaveDgvChg(string sql, DataTable dt, DataGridView dgv)
        {
            SqlConnection conn = new SqlConnection(connectionString);

            try
            {
                // The command builder derives INSERT, UPDATE and DELETE commands from the select
                // sql, which must return a primary key or unique column for updates and deletes.
                // Update then applies each added, modified or deleted row of dt, and dgv.Update
                // repaints the grid.
                SqlDataAdapter sda = new SqlDataAdapter(sql, conn);
                SqlCommandBuilder scb = new SqlCommandBuilder(sda);
                sda.Update(dt);
                dgv.Update();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }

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

        public int ExecuteNonQuery(string sql, CommandType commandType, SqlParameter[] parameters)
        {
            int result = 0;

            SqlConnection Connection = new SqlConnection(connectionString);
            SqlCommand cmd = new SqlCommand(sql, Connection);

            cmd.CommandType = commandType;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    cmd.Parameters.Add(parameter);
                }
            }

            try
            {
                Connection.Open();
                // Returns the affected row count, or -1 for statements that report none, such as
                // DDL or batches under SET NOCOUNT ON.
                result = cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                throw ex;
            }
            finally
            {
                Connection.Close();
            }

            return result;
        }

        /// <summary>
        /// Same transactional batch as the List overload, but with each ArrayList element turned
        /// into text through ToString.
        /// </summary>
        public void ExecuteSqlTran(ArrayList SqlList)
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
                    string sqlTxt = SqlList[i].ToString();
                    if (sqlTxt.Trim().Length > 1)
                    {
                        cmd.CommandText = sqlTxt;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            catch (SqlException ex)
            {
                tx.Rollback();
                throw ex;
            }
            finally
            {
                conn.Close();
                cmd.Connection.Close();
            }
        }
    }

}
