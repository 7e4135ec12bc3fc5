/*
 * Maps DataTable rows onto new instances of a type, made with its parameterless constructor, by
 * matching column names to public property names through reflection. AsSingle keeps the first
 * mapped row and AsEnumerable keeps every row. Both build the column and property lists once and
 * then fill each instance from those lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace TMS.Dto
{
    public static class DataUtilities
    {
        /// <summary>
        /// Select is lazy, so FirstOrDefault maps only the first row. An empty table returns
        /// default(T), which is null for class types.
        /// </summary>
        public static T AsSingle<T>(DataTable dataTable)
        {
            var columnNames = dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            PropertyInfo[] properties = typeof(T).GetProperties();
            return dataTable.Select().Select(row =>
            {
                var obj = Activator.CreateInstance<T>();
                foreach (var p in properties)
                {
                    // Matching is exact and case-sensitive: a column named shipmentno does not
                    // fill ShipmentNo. Properties with no matching column keep their constructor
                    // values.
                    if (columnNames.Contains(p.Name))
                    {
                        // Values are assigned as read, with no explicit conversion. A DBNull cell
                        // becomes null, so a row whose ShipmentNo is DBNull leaves that property
                        // null.
                        p.SetValue(obj, row[p.Name] == DBNull.Value ? null : row[p.Name]);
                    }
                }
                return obj;
            }).FirstOrDefault();
        }

        public static List<T> AsEnumerable<T>(DataTable dataTable)
        {
            var columnNames = dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            PropertyInfo[] properties = typeof(T).GetProperties();
            return dataTable.Select().Select(row =>
            {
                var obj = Activator.CreateInstance<T>();
                foreach (var p in properties)
                {
                    if (columnNames.Contains(p.Name))
                    {
                        p.SetValue(obj, row[p.Name] == DBNull.Value ? null : row[p.Name]);
                    }
                }
                return obj;
            }).ToList();
        }
    }
}
