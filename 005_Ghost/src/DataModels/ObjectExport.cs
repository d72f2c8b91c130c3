/*
 * Carries reports and jobs for export as two encrypted strings, along with the database version
 * they came from. SetReports and SetTasks serialize a list to text and then AES-encrypt it with
 * the given key. GetReports and GetTasks reverse those steps, so the same key must be used for
 * both. Either getter returns an empty list if its string was never set.
 */
using CommonLib.Extensions;
using CommonLib.Security;
using NetworkManagement;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ghost.DataModels
{
    public class ObjectExport
    {
        public ObjectExport() { }
        public ObjectExport(int databaseVersion)
        {
            this.DatabaseVersion = databaseVersion;
        }
        public int DatabaseVersion { get; set; }

        public string EncryptedReports { get; set; }
        public string EncryptedTasks { get; set; }

        public void SetReports(List<Report> reports, string key)
        {
            // The list is serialized first and the text is then encrypted, so GetReports must
            // decrypt before it deserializes.
            EncryptedReports = Strings.Serialize(EncryptedReports, reports);
            EncryptedReports = Crypto.EncryptStringAES(EncryptedReports, key);
        }

        public List<Report> GetReports(string key)
        {
            List<Report> returner = new List<Report>();
            // Null or empty returns an empty list without calling decryption at all.
            if (String.IsNullOrEmpty(EncryptedReports))
                return returner;

            string deserialized = Crypto.DecryptStringAES(EncryptedReports, key);
            // Deserialize fills returner through the ref parameter and does not use a return
            // value.
            Strings.Deserialize(deserialized, ref returner);

            return returner;
        }

        public void SetTasks(List<Job> tasks, string key)
        {
            // Same serialize-then-encrypt order as SetReports, read back by GetTasks.
            EncryptedTasks = Strings.Serialize(EncryptedTasks, tasks);
            EncryptedTasks = Crypto.EncryptStringAES(EncryptedTasks, key);
        }

        public List<Job> GetTasks(string key)
        {
            List<Job> returner = new List<Job>();
            if (String.IsNullOrEmpty(EncryptedTasks))
                return returner;

            string deserialized = Crypto.DecryptStringAES(EncryptedTasks, key);
            Strings.Deserialize(deserialized, ref returner);

            return returner;
        }
    }
}
