/*
 * Takes parsed job results and log messages at several levels. It also holds a shared string
 * repository and a list of delete-exclusion tables, and looks up primary key values by schema and
 * table.
 */
using System;
using System.Collections.Generic;
using CommonLib;

namespace NetworkManagement.Parsing {
    public interface IManageParsing {
        void Write(JobParsing parsed);
        void Log(JobParsing parsed, Exception ex);
        void Log(JobParsing parsed, string message, LogLevel level);
        void Log(string message, LogLevel level);
        void Finalize();
        Dictionary<string, string> Repository { get; set; }
        string GetPrimaryKeyValue(string schema, string tablename);
        List<string> DeleteExclusionTables { get; set; }
    }
}
