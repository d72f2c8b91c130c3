/*
 * Checks that DatabaseUpdater.Update builds the schema and seed rows in an empty SQL Server
 * Compact file, and that calling it again on the same connection adds nothing.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using NetworkManagement.Model;
using Xunit;

namespace Ghost.Tests.Model
{
    public class DatabaseUpdaterTests
    {
        [Fact]
        public void CreatesSchemaAndFirstDataOnce()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sdf");
            try
            {
                using (var connection = new SqlCeConnection("Data Source=" + file))
                {
                    // Both calls return 1, the first creating the database and the second finding
                    // it already current.
                    Assert.Equal(1, DatabaseUpdater.Update(connection));
                    Assert.Equal(1, DatabaseUpdater.Update(connection));

                    var rules = new DataTable();
                    new SqlCeDataAdapter("SELECT v.venName, r.vcpName FROM VendorCommandingParsings r JOIN Vendors v ON v.venID = r.vcpVendorID", connection).Fill(rules);
                    Assert.Contains(rules.Select(), r => (string)r[0] == "Cisco_IOS" && (string)r[1] == "ParsePrompt");
                    var types = new DataTable();
                    new SqlCeDataAdapter("SELECT crtID FROM CredentialTypes", connection).Fill(types);
                    // Still five rows after two Update calls, so the seed rows are inserted once.
                    Assert.Equal(5, types.Rows.Count);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
