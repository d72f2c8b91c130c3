using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using Strings = CommonLib.Extensions.Strings;

namespace CommonLib.IO
{
    public class CSVQuery
    {
        /// <summary>
        /// Runs a query such as "SELECT a, SUM(b) AS total FROM file.csv GROUP BY a ORDER BY total DESC"
        /// over a CSV file whose first line holds the column names, and returns the result table.
        /// </summary>
        public DataTable ExecuteQuery(String query)
        {
            return new Query(query).Execute();
        }

        protected class Query
        {
            protected List<Field> Fields;
            protected DataTable Results;

            protected bool IsDistinct;
            protected bool IsGroupBy;
            protected bool IsOrderBy;
            protected List<Field> OrderByFields = new List<Field>();
            protected String Path;

            /// <summary>
            /// Constructor that takes a query. Builds the query object which will be used to execute against.
            /// </summary>
            /// <param name="query"></param>
            public Query(String query)
            {
                Fields = new List<Field>();
                Results = new DataTable();

                //parse the query string into the main components
                Match match = Regex.Match(query, @"^SELECT( +DISTINCT)? +([\s\S]+?)( FROM (""[^""]+""|\S+))( +AS +(""[^""]+""|\S+))?", RegexOptions.IgnoreCase);
                if (!match.Success)
                {
                    throw new Exception("Invalid query");
                }

                IsDistinct = match.Groups[1].Success;

                //populate the selected fields
                Fields = Field.ParseFields(match.Groups[2].Value);

                //verify the file to query exists
                var path = match.Groups[4].Value.Trim('"');
                if (!System.IO.File.Exists(path))
                {
                    throw new Exception(String.Format("The file '{0}' referenced in the query does not exist.", path));
                }
                string tablename = "table";
                if (match.Groups[6].Success)
                {
                    tablename = match.Groups[6].Value.Trim('"');
                }

                //looking a group by clause
                Match groupBy = Regex.Match(query, @" Group By ([\s\S]+?) *(\z|Order By)", RegexOptions.IgnoreCase);
                if (groupBy.Success)
                {
                    foreach (Field f in Field.ParseFields(groupBy.Groups[1].Value))
                    {
                        // GROUP BY names are matched case-insensitively against select aliases,
                        // not source column names.
                        Field field = Fields.FirstOrDefault(x => x.Alias.ToLower() == f.Name.ToLower());
                        if (field == null)
                        {
                            throw new Exception(String.Format("Field in group by clauses references a field named '{0}', which is not found in the select clause.", f.Name));
                        }
                        else
                        {
                            field.GroupBy = true;
                        }
                    }
                   
                    IsGroupBy = true;
                }

                //looking a order by clause
                Match orderBy = Regex.Match(query, @" Order By ([\s\S]+?) *(\z|Group By)", RegexOptions.IgnoreCase);
                if (orderBy.Success)
                {
                    // Commas inside square brackets are not treated as separators, so bracketed
                    // names may contain commas.
                    foreach(string clause in Strings.Split(orderBy.Groups[1].Value,',',"[", "]"))
                    {
                        Match orderbyM = Regex.Match(clause, @"(\[[^\]]+\]|\S+)( +(DESC|ASC))?", RegexOptions.IgnoreCase);
                        if (!orderbyM.Success)
                        {
                            throw new Exception(String.Format("Invalid value in Order By Clause: '{0}'", clause));
                        }

                        /** match the referenced field in the order by to the fields in the select clause */
                        Field field = Fields.FirstOrDefault(x => x.Alias.ToLower() == orderbyM.Groups[1].Value.Trim('[', ']').ToLower());
                        if (field == null)
                        {
                            throw new Exception(String.Format("Field in order by clauses references a field named '{0}', which is not found in the select clause.", orderbyM.Groups[1].Value));
                        }
                        // Any clause without DESC sorts ascending; NONE stays only on fields not
                        // listed.
                        field.OrderBy = (orderbyM.Groups[3].Success && orderbyM.Groups[3].Value.ToLower() == "desc") ? OrderByType.DESC : OrderByType.ASC;
                        OrderByFields.Add(field);
                    }

                    IsOrderBy = true;
                }

                //read the headers of the csv file
                Path = path;
                Results = new DataTable(tablename);
                using (TextReader tr = new StreamReader(path))
                {
                    //this is the header
                    var csvHeader = tr.ReadLine().Split(',');
                    foreach (Field field in Fields)
                    {
                        field.Bind(csvHeader.Select(x => x.Trim().Trim('"')).ToList());
                        // COUNT gives int, SUM and AVG decimal, GROUP_CONCAT text; other fields are text
                        // unless CONVERT makes them int
                        Type type = field.FieldType == FieldTypes.INT ? typeof(int) : typeof(string);
                        if (field.IsAggregateFunction && field.Function != FunctionTypes.GROUP_CONCAT)
                        {
                            type = field.Function == FunctionTypes.COUNT ? typeof(int) : typeof(decimal);
                        }
                        Results.Columns.Add(field.Alias, type);
                    }
                    if (IsGroupBy)
                    {
                        // Every selected field must be either grouped (and not a scalar function)
                        // or an aggregate; e.g. "a, SUM(b) ... GROUP BY a" gives 1 + 1 = 2 fields
                        // and passes.
                        var col = ((Fields.Where(x => x.GroupBy && !x.IsFunction).Count()) + (Fields.Where(x => x.IsAggregateFunction).Count()));
                        if (col != Fields.Count())
                        {
                            throw new Exception("When using GROUP BY, you must include any field in the Select clause that is not inside an aggregate function.");
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the rows of the file, groups and aggregates them, then applies DISTINCT and ORDER BY.
            /// </summary>
            public DataTable Execute()
            {
                var rows = File.ReadLines(Path).Skip(1).Where(x => x.Trim().Length > 0)
                    .Select(x => Strings.Split(x, ',', "\"", "\"").Select(v => v.Trim('"')).ToArray()).ToList();

                if (Fields.Any(x => x.IsAggregateFunction))
                {
                    // rows are grouped on the GROUP BY fields; without GROUP BY all rows form one group
                    var groups = rows.GroupBy(r => String.Join("\0", Fields.Where(f => f.GroupBy).Select(f => f.Value(r))));
                    foreach (var group in groups)
                    {
                        Results.Rows.Add(Fields.Select(f => f.Aggregate(group.ToList())).ToArray());
                    }
                }
                else
                {
                    foreach (var row in rows)
                    {
                        Results.Rows.Add(Fields.Select(f => f.Value(row)).ToArray());
                    }
                }

                var view = Results.DefaultView;
                if (IsOrderBy)
                {
                    view.Sort = String.Join(", ", OrderByFields.Select(f => String.Format("[{0}] {1}", f.Alias, f.OrderBy)));
                }
                var table = view.ToTable(Results.TableName, IsDistinct, Fields.Select(f => f.Alias).ToArray());
                return table;
            }

        }

        protected class Field
        {
            public String Name;
            public String Alias;

            public bool IsFunction;
            public bool IsAggregateFunction;
            public bool GroupBy;

            public bool IsLiteral;
            public OrderByType OrderBy;
            
            public FunctionTypes Function;
            public List<Field> FunctionFields;
            public FieldTypes FieldType;

            public int DestinationIndex;
            public int SourceIndex;

            /// <summary>
            /// Constructor that creates the field.
            /// </summary>
            /// <param name="field"></param>
            /// <param name="index"></param>
            public Field(String field, int index)
            {
                //test for field wrapped in a function
                Match funcMatch = Regex.Match(field, @"(\w+)\(([^\)]+)\)( +AS +(""[^""]+""|\S+))?", RegexOptions.IgnoreCase);
                // Plain fields are either a bracketed name or one non-space token, again with an
                // optional alias.
                Match match = Regex.Match(field, @"(\[([^\]]+\])|\S+)( +AS +(""[^""]+""|\S+))?", RegexOptions.IgnoreCase);

                FieldType = FieldTypes.STRING;
                DestinationIndex = index;

                if (funcMatch.Success)
                {
                    Name =  funcMatch.Groups[1].Value;
                    // Without an alias a function field is named after the function and its
                    // position, e.g. "sum_1" for SUM at index 1.
                    Alias = funcMatch.Groups[3].Success ? funcMatch.Groups[4].Value.Replace("\"", "") : String.Format("{0}_{1}", Name, index);
                    FunctionFields = Field.ParseFields(funcMatch.Groups[2].Value);

                    //how many parameters are required
                    int paramcnt = 1;

                    // An unknown function name falls through with default settings and still
                    // requires one argument.
                    switch (Name.ToLower())
                    {
                        case "sum":
                            Function = FunctionTypes.SUM;
                            IsAggregateFunction = true;
                            break;
                        case "avg":
                            Function = FunctionTypes.AVG;
                            IsAggregateFunction = true;
                            break;
                        case "count":
                            Function = FunctionTypes.COUNT;
                            IsAggregateFunction = true;
                            break;
                        case "group_concat":
                            Function = FunctionTypes.GROUP_CONCAT;
                            IsAggregateFunction = true;
                            break;
                        case "convert":
                            Function = FunctionTypes.CONVERT;
                            IsFunction = true;
                            paramcnt = 2;
                            break;
                        default:
                            break;
                    }

                    // Argument count must match exactly: one for aggregates, two for CONVERT.
                    if (paramcnt != FunctionFields.Count)
                    {
                        throw new Exception(String.Format("The {0} Function requireds {1} fields.", Name, paramcnt));
                    }

                    if (Function == FunctionTypes.CONVERT)
                    {
                        // The first CONVERT argument names the target type; only "int" is
                        // accepted.
                        switch (FunctionFields[0].Name.ToLower())
                        {
                            case "int":
                                FieldType = FieldTypes.INT;
                                break;
                            default:
                                 throw new Exception(String.Format("Proper format for convert function is CONVERT(datatype, fieldname)"));
                        }
                    }
                }
                else if (match.Success)
                {
                    // Brackets are stripped so "[my col]" is stored as "my col"; a plain alias
                    // keeps any quotes it was written with.
                    Name = match.Groups[1].Value.Replace("[", "").Replace("]","");
                    Alias = match.Groups[3].Success ? match.Groups[4].Value : Name;
                }
                else
                {
                    throw new Exception(String.Format("Invalid field in select clause: {0}", field));
                }
            }

            /// <summary>
            /// Finds the column of the file that the field reads.
            /// </summary>
            public void Bind(List<String> header)
            {
                if (FunctionFields != null)
                {
                    // CONVERT reads its second argument; COUNT(*) reads no column
                    foreach (Field f in FunctionFields.Skip(Function == FunctionTypes.CONVERT ? 1 : 0).Where(x => x.Name != "*"))
                    {
                        f.Bind(header);
                    }
                    return;
                }
                SourceIndex = header.FindIndex(x => x.ToLower() == Name.ToLower());
                if (SourceIndex < 0)
                {
                    throw new Exception(String.Format("The field '{0}' is not a column of the file.", Name));
                }
            }

            /// <summary>
            /// The value of the field for one row of the file.
            /// </summary>
            public object Value(String[] row)
            {
                if (IsFunction)
                {
                    return int.Parse(FunctionFields[1].Value(row).ToString(), CultureInfo.InvariantCulture);
                }
                return SourceIndex < row.Length ? row[SourceIndex] : "";
            }

            /// <summary>
            /// The value of the field for a group of rows: aggregates combine the rows, other fields take the first.
            /// </summary>
            public object Aggregate(List<String[]> rows)
            {
                if (!IsAggregateFunction)
                {
                    return Value(rows[0]);
                }
                if (Function == FunctionTypes.COUNT)
                {
                    return rows.Count;
                }
                var values = rows.Select(r => FunctionFields[0].Value(r).ToString());
                if (Function == FunctionTypes.GROUP_CONCAT)
                {
                    return String.Join(",", values);
                }
                var numbers = values.Select(v => decimal.Parse(v, CultureInfo.InvariantCulture));
                return Function == FunctionTypes.SUM ? numbers.Sum() : numbers.Average();
            }

            /// <summary>
            /// Helper method to parse the fields in the query string.
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static List<Field> ParseFields(String value)
            {
                List<Field> fields = new List<Field>();
                // Commas inside parentheses or brackets stay within one clause, so "CONVERT(int,
                // x), y" yields two fields.
                foreach (string clause in Strings.Split(value, ',', "([", ")]"))
                {
                    // The running count gives each field its position in the select list.
                    fields.Add(new Field(clause, fields.Count));
                }
                return fields;
            }
        }

        /// <summary>
        /// Order by enums
        /// </summary>
        public enum OrderByType
        {
            NONE,
            ASC,
            DESC
        }

        /// <summary>
        /// The field types supported in the select statement
        /// </summary>
        public enum FieldTypes
        {
            STRING,
            INT
        }

        /// <summary>
        /// The functions supported in the select statement
        /// </summary>
        public enum FunctionTypes
        {
            SUM,
            AVG,
            COUNT,
            GROUP_CONCAT,
            CONVERT
        }
    }
}
