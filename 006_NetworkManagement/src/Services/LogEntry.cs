/*
 * Holds the fields of one FTP transfer log record and renders them as one space-separated text
 * line.
 */
using System;

namespace NetworkManagement.Services
{
    /// <summary>
    /// One FTP command of a client connection, written as a W3C-style transfer log line.
    /// </summary>
    public class LogEntry
    {
        public DateTime Date { get; set; }
        public string CIP { get; set; }
        public int CPort { get; set; }
        public string CSUsername { get; set; }
        public string CSMethod { get; set; }
        public string CSUriStem { get; set; }
        public string SCStatus { get; set; }
        public long SCBytes { get; set; }
        public long CSBytes { get; set; }

        public override string ToString()
        {
            // The fields go in the order of the format, and an empty username or URI stem is
            // written as "-". This keeps every field in its place on the line.
            return string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3} {4} {5} {6} {7} {8}", Date, CIP, CPort,
                string.IsNullOrEmpty(CSUsername) ? "-" : CSUsername, CSMethod, string.IsNullOrEmpty(CSUriStem) ? "-" : CSUriStem, SCStatus, SCBytes, CSBytes);
        }
    }
}
