namespace Formulas.Common
{
    /// <summary>
    /// CSV文件读写 (第一行为列名): 与工单模块同一实现
    /// </summary>
    public class CSVFileHelper : WorkOrders.Common.CSVFileHelper
    {
    }
}
