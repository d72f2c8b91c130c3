/*
 * Holds schema-update and data-update strings together with the current database version number.
 */
using System;

namespace NetworkManagement.Model
{
    public class DatabaseUpdate
    {
        public String SchemaUpdates { get; set; }
        public String DataUpdates { get; set; }
        public int CurrentDBVersion { get; set; }
    }
}
