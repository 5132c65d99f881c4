/*
 * Runs parameterized SQL for the tests. Each call opens its own connection from the configured
 * connection string, binds its arguments in order as @p0, @p1 and so on, and disposes the
 * connection afterwards. Query fills a DataTable, Scalar returns the first column of the first
 * row, and Exec returns the affected row count.
 */
using System.Data;
using System.Data.SqlClient;

namespace Tests
{
    /// <summary>What the tests read and set up in the database of the SQL Server stand-in the program uses (values as @p0, @p1 ...).</summary>
    internal static class Db
    {
        static string Conn => string.Format(Harness.SystemConfig["connstring"], Harness.SystemConfig["DBIP"], 15);

        public static DataTable Query(string sql, params object[] args)
        {
            var dt = new DataTable();
            // Fill opens the closed connection itself and closes it again, so no Open call is
            // needed here.
            using (var c = new SqlConnection(Conn)) new SqlDataAdapter(Command(c, sql, args)).Fill(dt);
            return dt;
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var c = new SqlConnection(Conn)) { c.Open(); return Command(c, sql, args).ExecuteScalar(); }
        }

        public static int Exec(string sql, params object[] args)
        {
            using (var c = new SqlConnection(Conn)) { c.Open(); return Command(c, sql, args).ExecuteNonQuery(); }
        }

        static SqlCommand Command(SqlConnection c, string sql, object[] args)
        {
            var cmd = new SqlCommand(sql, c);
            // Argument i becomes @pi, so Exec(sql, a, b) binds a to @p0 and b to @p1.
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
            return cmd;
        }
    }
}
