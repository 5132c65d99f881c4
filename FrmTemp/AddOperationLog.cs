/*
 * Compares the rows of a table before and after a save, matched by a key column. Each changed row
 * is reported as a list of field changes plus a header. The header type is W1189 for a row only in
 * the new table, W1190 for one only in the old table and W0816 for one in both. Both parts go to
 * AddOpLogs subscribers, which do the writing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace FrmTemp
{
    /// <summary>
    /// 比较表格保存前后的数据, 按行生成操作日志 (新增 W1189 / 修改 W0816 / 删除 W1190), 交给 AddOpLogs 写入
    /// </summary>
    public class AddOperationLog
    {
        /// <summary>
        /// Receives the detail list and the header for one row.
        /// </summary>
        public delegate void AddOperationLogsEventArgs(List<OperationLogModel> listOper, OperationLogModel operationLog);

        public event AddOperationLogsEventArgs AddOpLogs;

        private readonly string userName;
        private readonly Form frm;
        private readonly List<WordLangMappingModel> listWordLangMapping;

        public AddOperationLog(string userName, Form frm, List<WordLangMappingModel> listWordLangMapping)
        {
            this.userName = userName;
            this.frm = frm;
            // A null mapping list becomes empty, so field names then fall back to grid column
            // names.
            this.listWordLangMapping = listWordLangMapping ?? new List<WordLangMappingModel>();
        }

        /// <summary>
        /// 记录 oldDt -> newDt 的变化; 列取 dgv 中绑定到表的列, 字段记为该列的词库编码
        /// </summary>
        /// <param name="formWordCode">操作窗体(词库编码)</param>
        /// <param name="keyColumn">行的主键列</param>
        /// <param name="opObject">上级操作对象(如配方编号), 作为明细的第一行</param>
        /// <param name="opObjectFieldCode">上级操作对象的字段词库编码</param>
        public void AddtOperationLog(DataTable oldDt, DataTable newDt, DataGridView dgv, string formWordCode, string keyColumn, string opObject = null, string opObjectFieldCode = null)
        {
            // Only grid columns whose bound property (or the column's own name when unbound)
            // exists in both tables are compared.
            var cols = dgv.Columns.Cast<DataGridViewColumn>()
                .Select(c => new { c.Name, Data = string.IsNullOrEmpty(c.DataPropertyName) ? c.Name : c.DataPropertyName })
                .Where(c => newDt.Columns.Contains(c.Data) && oldDt.Columns.Contains(c.Data)).ToList();
            // Rows are keyed by the key column's text, and the union of keys means added, changed
            // and removed rows are all visited.
            Dictionary<string, DataRow> olds = Rows(oldDt, keyColumn), news = Rows(newDt, keyColumn);
            foreach (string key in olds.Keys.Union(news.Keys))
            {
                olds.TryGetValue(key, out DataRow o);
                news.TryGetValue(key, out DataRow n);
                var list = new List<OperationLogModel>();
                // When a parent object is given it is always the first detail line; head marks
                // where field changes begin.
                if (opObject != null) list.Add(new OperationLogModel { Field = opObjectFieldCode, NewValue = opObject });
                int head = list.Count;
                foreach (var c in cols)
                {
                    string ov = o == null ? null : o[c.Data].ToString(), nv = n == null ? null : n[c.Data].ToString();
                    // Unchanged values are skipped; for a removed row only the key column is
                    // logged, e.g. old "F01" with new null.
                    if (ov == nv || (n == null && c.Data != keyColumn)) continue;
                    // Field becomes the word code mapped for this form and column, otherwise the
                    // column name.
                    WordLangMappingModel m = listWordLangMapping.Find(x => x.FormName == frm.Name && x.ControlName == c.Name);
                    list.Add(new OperationLogModel { Field = m != null ? m.WordCode : c.Name, OldValve = ov, NewValue = nv });
                }
                // A removed row whose key column is not among the compared columns still gets one
                // line, with the key as its old value.
                if (n == null && list.Count == head) list.Add(new OperationLogModel { Field = keyColumn, OldValve = key });
                // A row with no field change raises no event.
                if (list.Count == head) continue;
                AddOpLogs?.Invoke(list, new OperationLogModel
                {
                    OperatingForm = formWordCode,
                    OperatingType = o == null ? "W1189" : n == null ? "W1190" : "W0816",
                    Operator = userName,
                    OperatingObject = key,
                    OperatingTime = DateTime.Now
                });
            }
        }

        private static Dictionary<string, DataRow> Rows(DataTable dt, string keyColumn)
        {
            var d = new Dictionary<string, DataRow>();
            foreach (DataRow r in dt.Rows)
                if (r.RowState != DataRowState.Deleted && r[keyColumn] != DBNull.Value) d[r[keyColumn].ToString()] = r;
            return d;
        }
    }
}
