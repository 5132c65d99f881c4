/*
 * Stand-in for Microsoft.Reporting.WinForms (the RDLC report viewer), with only the members the report forms call.
 * LocalReport reads the .rdlc (ReportPath or LoadReportDefinition): its parameters, data sets (Fields -> DataField)
 * and tablixes (header rows and the detail row's =Fields!X.Value cells). SetParameters refuses a parameter the
 * report does not define, as the real viewer does. RefreshReport shows the report so a person can read it:
 * the text boxes outside the tablixes (title, =Parameters!X.Value) as lines of text, and each tablix as a grid
 * (column headers from its header row, hidden columns left out, one row per row of its data set). The toolbar's Export writes the same
 * to a UTF-8 CSV file (default name: LocalReport.DisplayName).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode { Normal, PrintLayout }

    public enum ZoomMode { FullPage, PageWidth, Percent }

    public interface IReportViewerMessages
    {
        string ExportButtonToolTip { get; }
        string RefreshButtonToolTip { get; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values.Add(value);
        }

        public string Name { get; set; }
        public List<string> Values { get; } = new List<string>();
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    /// <summary>
    /// Only BearerToken is here; nothing renders from it and the viewer has no ProcessingMode, so
    /// it always shows LocalReport, unlike the real control.
    /// </summary>
    public class ServerReport
    {
        public string BearerToken { get; set; }
    }

    public class LocalReport
    {
        private XDocument definition;
        private string reportPath;
        internal readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public string DisplayName { get; set; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public string ReportPath
        {
            get { return reportPath; }
            set { reportPath = value; definition = null; }
        }

        public void LoadReportDefinition(Stream report)
        {
            definition = XDocument.Load(report);
        }

        internal XDocument Definition
        {
            get
            {
                if (definition == null)
                {
                    if (string.IsNullOrEmpty(reportPath) || !File.Exists(reportPath))
                        throw new FileNotFoundException("The report definition for report '" + reportPath + "' has not been specified", reportPath);
                    definition = XDocument.Load(reportPath);
                }
                return definition;
            }
        }

        internal static IEnumerable<XElement> All(XContainer x, string name)
        {
            return x.Descendants().Where(e => e.Name.LocalName == name);
        }

        internal static XElement One(XContainer x, string name)
        {
            return x.Elements().FirstOrDefault(e => e.Name.LocalName == name);
        }

        public void SetParameters(ReportParameter parameter)
        {
            SetParameters(new[] { parameter });
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            var defined = All(Definition, "ReportParameter").Select(p => (string)p.Attribute("Name")).ToList();
            foreach (ReportParameter p in parameters)
            {
                if (!defined.Contains(p.Name))
                    throw new InvalidOperationException("An attempt was made to set a report parameter '" + p.Name + "' that is not defined in this report.");
                // Only the first value is kept, so a multi-value parameter loses the others, while
                // the real LocalReport keeps them all.
                this.parameters[p.Name] = p.Values.FirstOrDefault();
            }
        }

        /// <summary>
        /// An expression's value: =Parameters!X.Value, =Fields!X.Value (from row), or the text itself
        /// </summary>
        internal string Eval(string expr, Dictionary<string, string> fields, DataRow row)
        {
            if (string.IsNullOrEmpty(expr) || !expr.StartsWith("=")) return expr ?? "";
            Match m = Regex.Match(expr, @"^=\s*(Parameters|Fields)!(\w+)\.Value\s*$");
            // Any other expression, such as =Sum(Fields!Qty.Value), gives an empty string here,
            // while the real viewer evaluates it.
            if (!m.Success) return "";
            string name = m.Groups[2].Value;
            if (m.Groups[1].Value == "Parameters") return parameters.TryGetValue(name, out string v) ? v : "";
            string column = fields != null && fields.TryGetValue(name, out string c) ? c : name;
            return row != null && row.Table.Columns.Contains(column) ? Convert.ToString(row[column]) : "";
        }

        internal static string Value(XElement textbox)
        {
            return string.Concat(All(textbox, "Value").Select(v => v.Value));
        }

        /// <summary>
        /// The report as text lines and one table per tablix
        /// </summary>
        internal void Render(List<string> lines, List<DataTable> tables)
        {
            var tablixes = All(Definition, "Tablix").ToList();
            foreach (XElement tb in All(Definition, "Textbox").Where(t => !t.Ancestors().Any(a => a.Name.LocalName == "Tablix")))
            {
                string text = Eval(Value(tb), null, null);
                if (!string.IsNullOrWhiteSpace(text)) lines.Add(text);
            }
            foreach (XElement tablix in tablixes)
            {
                string dataSetName = (string)One(tablix, "DataSetName");
                XElement dataSet = All(Definition, "DataSet").FirstOrDefault(d => (string)d.Attribute("Name") == dataSetName);
                var fields = dataSet == null ? new Dictionary<string, string>() : All(dataSet, "Field").ToDictionary(f => (string)f.Attribute("Name"), f => (string)One(f, "DataField") ?? (string)f.Attribute("Name"));
                ReportDataSource source = DataSources.FirstOrDefault(s => s.Name == dataSetName);
                if (source == null)
                    throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + dataSetName + "'.");
                // Only a DataTable or DataView gives rows; a list of objects gives an empty table,
                // though the real ReportDataSource accepts enumerables.
                DataTable data = source.Value as DataTable ?? (source.Value as DataView)?.ToTable() ?? new DataTable();
                var rows = All(tablix, "TablixRow").Select(r => All(r, "Textbox").Where(t => t.Ancestors().First(a => a.Name.LocalName == "Tablix") == tablix).ToList()).ToList();
                // Only rows above the first row with Fields! become headers, and only that row
                // repeats per data row; later rows such as totals are dropped, unlike the real
                // renderer.
                int detail = rows.FindIndex(r => r.Any(t => Value(t).Contains("Fields!")));
                var table = new DataTable(dataSetName);
                List<XElement> cells = detail >= 0 ? rows[detail] : new List<XElement>();
                // columns whose TablixMember is hidden (Visibility/Hidden = true) are not shown
                var members = All(tablix, "TablixColumnHierarchy").SelectMany(h => All(h, "TablixMember")).ToList();
                // A column is hidden only when Hidden holds the literal text true; an expression
                // there is not evaluated and the column shows, unlike the real viewer.
                var shown = Enumerable.Range(0, cells.Count).Where(i => i >= members.Count || !All(members[i], "Hidden").Any(h => h.Value.Trim() == "true")).ToList();
                foreach (int i in shown)
                {
                    string header = string.Join(" ", rows.Take(detail).Where(r => i < r.Count).Select(r => Eval(Value(r[i]), null, null)).Where(s => s != ""));
                    string name = header == "" ? (string)cells[i].Attribute("Name") : header;
                    while (table.Columns.Contains(name)) name += " ";
                    table.Columns.Add(name);
                }
                foreach (DataRow row in data.Rows)
                    table.Rows.Add(shown.Select(i => (object)Eval(Value(cells[i]), fields, row)).ToArray());
                tables.Add(table);
            }
        }
    }

    public class ReportViewer : UserControl
    {
        private readonly ToolStrip toolStrip = new ToolStrip { Dock = DockStyle.Top };
        private readonly ToolStripButton btnExport = new ToolStripButton("Export") { Name = "btnExport" };
        private readonly ToolStripButton btnRefresh = new ToolStripButton("Refresh") { Name = "btnRefresh" };
        private readonly TextBox txtReport = new TextBox { Name = "txtReport", Dock = DockStyle.Top, Multiline = true, ReadOnly = true, Height = 80 };
        private readonly FlowLayoutPanel panel = new FlowLayoutPanel { Name = "pnlTables", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private IReportViewerMessages messages;

        public ReportViewer()
        {
            toolStrip.Items.AddRange(new ToolStripItem[] { btnRefresh, btnExport });
            Controls.Add(panel);
            Controls.Add(txtReport);
            Controls.Add(toolStrip);
            btnRefresh.Click += (s, e) => RefreshReport();
            btnExport.Click += (s, e) =>
            {
                using (var dlg = new SaveFileDialog { Filter = "CSV|*.csv", FileName = (LocalReport.DisplayName ?? "Report") + ".csv" })
                    if (dlg.ShowDialog(this) == DialogResult.OK) Export(dlg.FileName);
            };
        }

        public LocalReport LocalReport { get; } = new LocalReport();
        public ServerReport ServerReport { get; } = new ServerReport();
        public DisplayMode DisplayMode { get; private set; } = DisplayMode.Normal;
        public ZoomMode ZoomMode { get; set; } = ZoomMode.Percent;
        public int ZoomPercent { get; set; } = 100;

        public IReportViewerMessages Messages
        {
            get { return messages; }
            set
            {
                messages = value;
                if (value == null) return;
                btnExport.ToolTipText = value.ExportButtonToolTip;
                btnRefresh.ToolTipText = value.RefreshButtonToolTip;
            }
        }

        /// <summary>
        /// The report's text lines and tables as last shown
        /// </summary>
        public List<string> ReportLines { get; } = new List<string>();
        public List<DataTable> ReportTables { get; } = new List<DataTable>();

        /// <summary>
        /// The mode is only recorded and the view stays the same, where the real viewer switches to
        /// a paged print preview.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
        }

        public void RefreshReport()
        {
            ReportLines.Clear();
            ReportTables.Clear();
            panel.Controls.Clear();
            try
            {
                // Rendering runs synchronously on the calling thread with no RenderingComplete
                // event, whereas the real RefreshReport renders in the background and raises that
                // event.
                LocalReport.Render(ReportLines, ReportTables);
            }
            catch (Exception ex)
            {
                ReportLines.Add(ex.Message);
            }
            txtReport.Lines = ReportLines.ToArray();
            foreach (DataTable t in ReportTables)
                panel.Controls.Add(new DataGridView { DataSource = t, ReadOnly = true, AllowUserToAddRows = false, Width = Math.Max(panel.ClientSize.Width - 25, 300), Height = 300 });
        }

        /// <summary>
        /// Writes the report as shown: its text lines, then each table as CSV
        /// </summary>
        public void Export(string fileName)
        {
            var sb = new StringBuilder();
            ReportLines.ForEach(l => sb.AppendLine(Csv(l)));
            foreach (DataTable t in ReportTables)
            {
                sb.AppendLine(string.Join(",", t.Columns.Cast<DataColumn>().Select(c => Csv(c.ColumnName))));
                foreach (DataRow r in t.Rows) sb.AppendLine(string.Join(",", r.ItemArray.Select(v => Csv(Convert.ToString(v)))));
            }
            File.WriteAllText(fileName, sb.ToString(), new UTF8Encoding(true));
        }

        private static string Csv(string s)
        {
            return s.IndexOfAny(new[] { ',', '"', '\n' }) >= 0 ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
        }
    }
}
