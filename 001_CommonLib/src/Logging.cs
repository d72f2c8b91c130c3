/*
 * Declares two logging enums: six LogLevel severities and a two-mode LoggingLevel switch.
 */
using System.Data.SqlClient;
using System.Security.Principal;
using System.Windows;

namespace CommonLib
{
    public enum LogLevel
    {
        /// <summary>
        /// Members take implicit values 0 (DEBUG) through 5 (ERROR).
        /// </summary>
        DEBUG,
        VERBOSE,
        INFORMATIONAL,
        NOTICE,
        WARNING,
        ERROR
    }

    public enum LoggingLevel
    {
        NORMAL,
        VERBOSE
    }

}
