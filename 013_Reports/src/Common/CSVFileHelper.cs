/*
 * Writes a DataTable as a CSV file with a caption header row, quoting fields only where needed and
 * creating the folder first.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Reports.Common
{
    public class CSVFileHelper
    {
        /// <summary>
        /// DataTable保存为CSV文件(系统默认编码, 第一行为列标题)
        /// </summary>
        public void SaveCSV_EncodingDefault(DataTable dt, string fullPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            // Passing false overwrites any existing file; the text is written in the system's
            // default encoding.
            using (StreamWriter sw = new StreamWriter(fullPath, false, Encoding.Default))
            {
                sw.WriteLine(string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => Quote(c.Caption))));
                // DBNull values print as empty fields.
                foreach (DataRow dr in dt.Rows) sw.WriteLine(string.Join(",", dr.ItemArray.Select(o => Quote(o.ToString()))));
            }
        }

        private static string Quote(string s)
        {
            // A field is quoted only if it contains a comma, quote or line break, and inner quotes
            // are doubled: a,b becomes "a,b" and 2"x becomes "2""x".
            return s.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }
    }
}
