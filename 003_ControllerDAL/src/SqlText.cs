/*
 * Doubles single quotes so that a value can sit inside a SQL string literal. A null value stays
 * null.
 */
namespace ControllerDAL
{
    internal static class SqlText
    {
        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        public static string Escape(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
