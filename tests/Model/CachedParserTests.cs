/*
 * Integration test that builds a fresh SQL Server Compact database file, runs captured router and
 * switch command output through the cached parser twice, and checks the rows it writes. Rule
 * builds a parsing rule for one table column and can nest child rules. The static rules array
 * pairs one rule set with each command output by index. Run feeds every device's outputs through
 * those rules and finalises the parser, and Rows flattens query results into space-joined strings.
 * The order matters: schema update, context wiring, device rows, a first run, a second run with
 * one interface removed, then a separate parser writing a table created mid-test.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.Objects;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Data.Sqlite;
using NetworkManagement;
using NetworkManagement.Model;
using NetworkManagement.Parsing;
using Xunit;
using Path = System.IO.Path;

namespace Ghost.Tests.Model
{
    public class CachedParserTests
    {
        private const string ShowVersion1 = "Cisco IOS Software, C2900 Software (C2900-UNIVERSALK9-M), Version 15.1(4)M4, RELEASE SOFTWARE (fc1)\n" +
            "r1 uptime is 2 weeks, 3 days\ncisco CISCO2911/K9 (revision 1.0) with 479232K/45056K bytes of memory.\nProcessor board ID FTX1234ABCD\n";
        /// <summary>
        /// No "Processor board ID" line here, so this device's dvcSerialNumber stays null and reads
        /// back as "-" through IFNULL.
        /// </summary>
        private const string ShowVersion2 = "Cisco IOS Software, C3750 Software (C3750-IPSERVICESK9-M), Version 12.2(55)SE5, RELEASE SOFTWARE (fc1)\n" +
            "sw2 uptime is 1 day\ncisco WS-C3750-24TS (PowerPC405) processor (revision H0) with 131072K bytes of memory.\n";
        /// <summary>
        /// Each interface block starts at column zero with "&lt;name&gt; is" and goes on over
        /// indented lines, which is how the iterator rule splits it. GigabitEthernet0/1 has no
        /// Internet address line, so it gets no IPAddresses row.
        /// </summary>
        private const string Interfaces1 = "GigabitEthernet0/0 is up, line protocol is up\n  Hardware is CN Gigabit Ethernet, address is 0011.2233.4455\n  Internet address is 10.1.1.1/24\n" +
            "GigabitEthernet0/1 is administratively down, line protocol is down\n  Hardware is CN Gigabit Ethernet, address is 0011.2233.4456\n";
        /// <summary>
        /// Appended to Interfaces1 on the first run only, so the second run can check that a
        /// vanished interface and its address are removed.
        /// </summary>
        private const string Loopback = "Loopback0 is up, line protocol is up\n  Internet address is 192.168.0.1/32\n";
        private const string Interfaces2 = "Vlan1 is up, line protocol is up\n  Internet address is 10.1.1.2/24\nFastEthernet0/1 is up, line protocol is up\n";

        /// <summary>
        /// Rules as the parsing editor makes them: an iterator is a key, so its rows keep their keys
        /// from run to run.
        /// </summary>
        private static JobParsing Rule(string table, string column, string regex, bool iterator = false, int pass = 1, params JobParsing[] children)
        {
            JobParsing rule = JobParsing.CreateJobParsing(Guid.NewGuid(), iterator, 1, pass, iterator, column, "dbo");
            rule.jpTableName = table;
            rule.jpColumnName = column;
            rule.jpRegex = regex;
            // Children run inside their parent; in the interface rule the address child gives one
            // IPAddresses row per interface block with an address, linked through ipInterfaceID as
            // the join query shows.
            foreach (JobParsing child in children)
                rule.Children.Add(child);
            return rule;
        }

        /// <summary>
        /// rules[i] reads the i-th output in each device's array in Run: index 0 is the version
        /// output, index 1 the interface listing. The dvcUptime rule names a column Devices lacks,
        /// so it logs one error per device. "Version ([^,\s]+)" stops at the comma, so "Version
        /// 15.1(4)M4, RELEASE" gives "15.1(4)M4".
        /// </summary>
        private static readonly JobParsing[][] rules =
        {
            new[] { Rule("Devices", "dvcOS", @"Version ([^,\s]+)"), Rule("Devices", "dvcModel", @"(?m)^cisco (\S+) .*bytes of memory"),
                Rule("Devices", "dvcSerialNumber", @"Processor board ID (\S+)"), Rule("Devices", "dvcUptime", @"uptime is (.+)") },
            new[] { Rule("Interfaces", "intName", @"(?m)^(\S+) is .*(?:\n .*)*", true, 0, Rule("IPAddresses", "ipIPAddress", @"Internet address is ([\d.]+)", true)) }
        };

        /// <summary>
        /// Runs each device's output through its command's rules, as ParsingEditorModel.RunFullParsing
        /// and DiscoveryCommander do, and returns the parser's log.
        /// </summary>
        private static List<string> Run(GhostDBEntities model, Dictionary<Device, string[]> outputs)
        {
            // dbo.Devices is listed in DeleteExclusionTables before any device is parsed;
            // Interfaces and IPAddresses are not, and the second run checks that their unseen rows
            // go.
            SQLCECachedParser parser = new SQLCECachedParser(model);
            parser.DeleteExclusionTables.Add("dbo.Devices");
            foreach (KeyValuePair<Device, string[]> device in outputs)
            {
                // NextDevice comes before that device's rules, so the interface rows it writes
                // carry that device's key in intDeviceID.
                parser.NextDevice(device.Key);
                for (int i = 0; i < rules.Length; i++)
                {
                    foreach (JobParsing parsing in rules[i])
                    {
                        // A fresh table-less primer holding only the command output is the parent
                        // each rule parses. Each device's array needs at least rules.Length
                        // entries.
                        JobParsing pass = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "Primer", "dbo");
                        pass.PassValue = device.Value[i];
                        // The rules are static and shared between runs, so each is initialised
                        // against the current parser before parsing.
                        parsing.Initialize(parser);
                        parsing.Parse(pass, false);
                    }
                }
            }
            parser.Finalize();
            return parser.Logs;
        }

        private static IEnumerable<string> Rows(GhostDBEntities model, string sql)
        {
            // ExecuteQuery yields a DataTable; Select() with no filter returns every row. DBNull
            // turns into an empty field when joined, which is why the queries wrap nullable
            // columns in IFNULL.
            return model.ExecuteQuery(sql).Select().Select(x => String.Join(" ", x.ItemArray));
        }

        [Fact]
        public void ParsedOutputReachesItsTablesAndKeepsItsKeys()
        {
            // A unique temporary file per test run, deleted in the finally block even when an
            // assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sdf");
            try
            {
                using (SqlCeConnection connection = new SqlCeConnection("Data Source=" + file))
                {
                    DatabaseUpdater.Update(connection);
                    // GhostDBEntities(string) needs SQL Server Compact's EF provider, which is not
                    // rebuilt ("The specified store provider cannot be found"), and Mono's
                    // System.Data.Entity could not load the model anyway. So the context is made
                    // without a constructor, over an EntityConnection that holds only the store
                    // connection: that is all its store SQL (RunStoreCommand) reads.
                    EntityConnection entityConnection = (EntityConnection)FormatterServices.GetUninitializedObject(typeof(EntityConnection));
                    typeof(EntityConnection).GetField("_storeConnection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(entityConnection, connection);
                    GhostDBEntities model = (GhostDBEntities)FormatterServices.GetUninitializedObject(typeof(GhostDBEntities));
                    typeof(ObjectContext).GetField("_connection", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, entityConnection);
                    // GetTables goes through the injected store connection, so finding IPAddresses
                    // confirms the wiring before anything is written.
                    Assert.Contains("IPAddresses", model.GetTables());

                    // The devices are in the database before their output is parsed, as discovery
                    // leaves them; their keys are Guid parameters, as the store SQL writes keys.
                    Device r1 = new Device { dvcID = Guid.NewGuid() }, sw2 = new Device { dvcID = Guid.NewGuid() };
                    foreach (Device device in new[] { r1, sw2 })
                        model.ExecuteCommand("INSERT INTO Devices (dvcID, dvcIPAddress, dvcConnectSSH, dvcConnectTelnet, dvcConnectSNMPv2, dvcConnectSNMPv3, dvcEnclaveID, " +
                            "dvcLastSuccessfulTerminalType, dvcMalImageState, devID, devBuilding) VALUES (@id, @ip, 0, 0, 0, 0, randomblob(16), 0, 0, randomblob(16), randomblob(16))",
                            new DbParameter[] { new SqliteParameter("@id", device.dvcID), new SqliteParameter("@ip", device == r1 ? "10.1.1.1" : "10.1.1.2") });

                    List<string> logs = Run(model, new Dictionary<Device, string[]> { { r1, new[] { ShowVersion1, Interfaces1 + Loopback } },
                        { sw2, new[] { ShowVersion2, Interfaces2 } } });
                    // Exactly two: one missing-column error for each device, while the other
                    // Devices columns are still written as the next assertion shows.
                    Assert.Equal(2, logs.Count(x => x.EndsWith("ERROR: Parsing dvcUptime: table Devices has no column dvcUptime.")));
                    Assert.Equal(new[] { "10.1.1.1 15.1(4)M4 CISCO2911/K9 FTX1234ABCD", "10.1.1.2 12.2(55)SE5 WS-C3750-24TS -" },
                        Rows(model, "SELECT dvcIPAddress, dvcOS, dvcModel, IFNULL(dvcSerialNumber, '-') FROM Devices ORDER BY dvcIPAddress"));
                    // Ordering by device address, then interface name, puts Loopback0 after
                    // GigabitEthernet0/1 and FastEthernet0/1 before Vlan1. The hex keys are kept
                    // in each row for the second-run comparison.
                    const string interfaces = "SELECT d.dvcIPAddress, i.intName, IFNULL(a.ipIPAddress, '-'), hex(i.intID), hex(a.ipID) FROM Interfaces i " +
                        "JOIN Devices d ON d.dvcID = i.intDeviceID LEFT JOIN IPAddresses a ON a.ipInterfaceID = i.intID ORDER BY d.dvcIPAddress, i.intName";
                    List<string> first = Rows(model, interfaces).ToList();
                    // Only the first three fields are compared here because the keys are new
                    // random values each time.
                    Assert.Equal(new[] { "10.1.1.1 GigabitEthernet0/0 10.1.1.1", "10.1.1.1 GigabitEthernet0/1 -", "10.1.1.1 Loopback0 192.168.0.1",
                        "10.1.1.2 FastEthernet0/1 -", "10.1.1.2 Vlan1 10.1.1.2" },
                        first.Select(x => String.Join(" ", x.Split(' ').Take(3))));

                    // The loopback is gone on the second run: it and its address are dropped, and the
                    // other rows keep their keys.
                    Run(model, new Dictionary<Device, string[]> { { r1, new[] { ShowVersion1, Interfaces1 } }, { sw2, new[] { ShowVersion2, Interfaces2 } } });
                    // Comparing whole rows, hex keys included, shows each surviving interface and
                    // address kept the same intID and ipID.
                    Assert.Equal(first.Where(x => !x.Contains("Loopback0")), Rows(model, interfaces));
                    Assert.Equal(2, Convert.ToInt32(model.ExecuteQuery("SELECT COUNT(*) FROM IPAddresses").Rows[0][0]));

                    // A peDevices row is written when its parent table has no row in the run.
                    model.ExecuteCommand("CREATE TABLE peDevices (pedID uniqueidentifier PRIMARY KEY, pedInterfaceID uniqueidentifier REFERENCES Interfaces (intID), pedName nvarchar(50))");
                    SQLCECachedParser parser = new SQLCECachedParser(model);
                    parser.NextDevice(r1);
                    // "(\S+) uptime" captures "r1" from "r1 uptime is 2 weeks, 3 days".
                    JobParsing name = Rule("peDevices", "pedName", @"(\S+) uptime"), primer = new JobParsing { PassValue = ShowVersion1 };
                    name.Initialize(parser);
                    name.Parse(primer, false);
                    parser.Finalize();
                    Assert.Equal(new[] { "r1" }, Rows(model, "SELECT pedName FROM peDevices"));
                }
            }
            finally
            {
                // Runs after the using block has disposed the connection, so the file is no longer
                // held open.
                File.Delete(file);
            }
        }
    }
}
