/*
 * Adapts a DataGridView check box cell by converting its value on read only.
 */
using System.Windows.Forms;

namespace Controller.Forms
{
    /// <summary>
    /// 勾选单元格: 绑定的值是字符串"true"/"false"(Device.Value), 按bool显示和切换;
    /// 存回时仍为字符串(列的ValueType为string). Mono 的勾选单元格只画bool值.
    /// </summary>
    public class StringCheckBoxCell : DataGridViewCheckBoxCell
    {
        protected override object GetValue(int rowIndex)
        {
            object value = base.GetValue(rowIndex);
            bool check;
            // bool.TryParse ignores case and surrounding spaces, so "True" or " false " also
            // convert; null, other strings and non-string values pass through unchanged.
            return value is string && bool.TryParse((string)value, out check) ? check : value;
        }
    }
}
