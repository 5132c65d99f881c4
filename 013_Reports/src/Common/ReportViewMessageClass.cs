/*
 * Supplies the Chinese tooltip texts for the report viewer toolbar's export and refresh buttons.
 */
using Microsoft.Reporting.WinForms;

namespace Reports.Common
{
    /// <summary>
    /// 报表工具栏的本地语言提示
    /// </summary>
    public class ReportViewMessageClass : IReportViewerMessages
    {
        public string ExportButtonToolTip { get { return "导出"; } }
        public string RefreshButtonToolTip { get { return "刷新"; } }
    }
}
