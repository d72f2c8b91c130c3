/*
 * Renders a DataTable as delimited text: an optional header line of column names, then one line
 * per row, all joined with the same delimiter.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace CommonLib.Extensions
{
    public static class DataTableExtensions
    {
        public static string ToString(this DataTable data, string delimiter, bool IncludeHeader)
        {
            StringBuilder result = new StringBuilder();
            if(IncludeHeader)
            {
                foreach(DataColumn column in data.Columns)
                    result.AppendFormat("{0}{1}", column.ColumnName, delimiter);
                // With columns a and b and delimiter ",", the loop builds "a,b,", and this trims
                // it to "a,b".
                result.Remove(result.Length - delimiter.Length, delimiter.Length); // clean off the last delimiter
                result.AppendLine();
            }
            // ItemArray is an object array, so the object overload of Join runs, which removes the
            // delimiter from inside each value.
            foreach(DataRow row in data.Rows)
                result.AppendLine(row.ItemArray.Join(delimiter));

            return result.ToString();
        }
    }
}
