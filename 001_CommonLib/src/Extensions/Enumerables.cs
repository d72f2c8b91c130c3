using System.Collections.Generic;

namespace CommonLib.Extensions
{
    /// <summary>
    /// Both Join overloads drop every occurrence of the delimiter inside values, so the output
    /// splits back cleanly but the text changes.
    /// </summary>
    public static class Enumerables
    {
        /// <summary>
        /// concatenates an enumeration 
        /// </summary>
        /// <param name="values"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string Join(this IEnumerable<object> values, string delimiter = ",")
        {
            var sb = new System.Text.StringBuilder();
            foreach(var val in values)
                sb.Append(val.ToString().Replace(delimiter, "")).Append(delimiter);
            // An empty sequence leaves the builder empty, and this Remove then throws.
            sb.Remove(sb.Length - delimiter.Length, delimiter.Length);
            return sb.ToString();
        }

        /// <summary>
        /// Concatenates an enumeration using a specified delimiter, will replace 
        /// the delimiter in the values with "" prior to concatenation.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="delimiter"></param>
        /// <returns></returns>
        public static string Join(this IEnumerable<string> values, string delimiter=",")
        {
            var sb = new System.Text.StringBuilder();
            foreach(var val in values)
                sb.Append(val.Replace(delimiter, "")).Append(delimiter);
            // This guard skips trimming on empty input, and also keeps the lone delimiter when the
            // only value stripped to "".
            if(sb.Length > delimiter.Length)
                sb.Remove(sb.Length - delimiter.Length, delimiter.Length); // remove the extra delimiter
            return sb.ToString();
        }
    }
}
