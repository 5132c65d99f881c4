/*
 * Reads and writes comma-separated files whose first line holds the column names, mapping them to
 * and from a DataTable with text columns. OpenCSV splits each non-blank line with SplitLine, and
 * SaveCSV quotes values through Quote. Neither method keeps any state between calls.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace WorkOrders.Common
{
    /// <summary>
    /// CSV文件读写: 第一行为列名
    /// </summary>
    public class CSVFileHelper
    {
        /// <summary>
        /// 读取CSV文件到DataTable
        /// </summary>
        public DataTable OpenCSV(string filePath)
        {
            DataTable dt = new DataTable();
            // Uses the system default code page unless a byte-order mark names another encoding.
            using (StreamReader sr = new StreamReader(filePath, Encoding.Default, true))
            {
                string line;
                bool isFirst = true;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    List<string> fields = SplitLine(line);
                    if (isFirst)
                    {
                        // A repeated header gets the current column count appended, so headers
                        // A,B,A become A, B and A2.
                        foreach (string f in fields) dt.Columns.Add(dt.Columns.Contains(f) ? f + dt.Columns.Count : f);
                        isFirst = false;
                        continue;
                    }
                    DataRow dr = dt.NewRow();
                    // Surplus fields are dropped, and missing ones stay DBNull.
                    for (int i = 0; i < fields.Count && i < dt.Columns.Count; i++) dr[i] = fields[i];
                    dt.Rows.Add(dr);
                }
            }
            return dt;
        }

        /// <summary>
        /// DataTable保存为CSV文件(第一行为列名)
        /// </summary>
        public void SaveCSV(DataTable dt, string filePath)
        {
            // Overwrites any existing file.
            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.Default))
            {
                List<string> fields = new List<string>();
                foreach (DataColumn dc in dt.Columns) fields.Add(Quote(dc.ColumnName));
                sw.WriteLine(string.Join(",", fields));
                foreach (DataRow dr in dt.Rows)
                {
                    fields.Clear();
                    foreach (object o in dr.ItemArray) fields.Add(Quote(o.ToString()));
                    sw.WriteLine(string.Join(",", fields));
                }
            }
        }

        private static string Quote(string s)
        {
            // Only values that contain a comma, a quote or a line break are wrapped in quotes,
            // with inner quotes doubled, so a"b becomes "a""b".
            return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 拆分一行: 逗号分隔, 双引号内的逗号和 "" 保留
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"')
                {
                    // Inside quotes, a doubled quote adds one literal quote, and any other quote
                    // toggles quoted mode. For example, a,"b,c","d""e" splits into a, b,c and d"e.
                    if (quoted && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                    else quoted = !quoted;
                }
                else if (c == ',' && !quoted) { fields.Add(sb.ToString().Trim()); sb.Clear(); }
                else sb.Append(c);
            }
            // The last field is added after the loop. Every field is trimmed, so spaces at either
            // end inside quotes are lost too.
            fields.Add(sb.ToString().Trim());
            return fields;
        }
    }
}
