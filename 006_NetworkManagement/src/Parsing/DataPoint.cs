/*
 * One column value in a buffered row, paired with its column definition.
 */
using System;
using System.Data.SqlClient;
using CommonLib;

namespace NetworkManagement.Parsing
{
    public class DataPoint
    {
        public String Value { get; set; }
        public ColumnDef Column { get; set; }
    }
}
