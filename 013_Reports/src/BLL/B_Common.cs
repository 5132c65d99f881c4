/*
 * Copies a DataGridView's columns, including hidden ones, and its committed rows into a new
 * DataTable.
 */
using System.Data;
using System.Windows.Forms;

namespace Reports.BLL
{
    public class B_Common
    {
        /// <summary>
        /// 表格内容转为 DataTable: 列名 = 表格列名, 标题 = 列标题 (含隐藏列)
        /// </summary>
        public DataTable GetDgvToTable(DataGridView dgv)
        {
            DataTable dt = new DataTable();
            foreach (DataGridViewColumn c in dgv.Columns)
                dt.Columns.Add(c.Name, c.ValueType ?? typeof(string)).Caption = c.HeaderText;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                // The grid's placeholder row for entering new rows is skipped.
                if (r.IsNewRow) continue;
                DataRow dr = dt.NewRow();
                // Null cells become DBNull; a cell value that cannot convert to its column type
                // makes this assignment throw.
                foreach (DataGridViewColumn c in dgv.Columns) dr[c.Name] = r.Cells[c.Index].Value ?? System.DBNull.Value;
                dt.Rows.Add(dr);
            }
            return dt;
        }
    }
}
