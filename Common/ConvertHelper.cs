/*
 * Maps each DataTable row to a new T by matching property names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// DataTable 转成实体列表: 列名与属性名相同的列才赋值, 空值跳过
    /// </summary>
    public class ConvertHelper<T> where T : new()
    {
        public List<T> ConvertToList(DataTable dt)
        {
            var list = new List<T>();
            // A null table gives an empty list instead of an error.
            if (dt == null)
            {
                return list;
            }
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (DataRow row in dt.Rows)
            {
                var t = new T();
                foreach (PropertyInfo p in properties)
                {
                    // Read-only properties, properties with no same-named column and DBNull cells
                    // are skipped, so the property keeps its default.
                    if (!p.CanWrite || !dt.Columns.Contains(p.Name) || row[p.Name] == DBNull.Value)
                    {
                        continue;
                    }
                    // A Nullable<X> property converts to X, so an int column fills an int?
                    // property; Convert.ChangeType throws when a value cannot convert.
                    Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(t, System.Convert.ChangeType(row[p.Name], type), null);
                }
                list.Add(t);
            }
            return list;
        }
    }
}
