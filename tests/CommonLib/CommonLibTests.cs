/*
 * Tests CommonLib's argument parser, CSV query engine, file logger, time-series store, hash
 * library, background process and string, table, bit and math extensions by asserting observable
 * results. xUnit builds a new instance of the class for each test. Each instance therefore works
 * in its own temporary directory, made by the constructor and deleted with its contents by
 * Dispose, so tests never see each other's files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using CommonLib.CommandLine;
using CommonLib.Extensions;
using CommonLib.IO;
using CommonLib.Multithreading;
using CommonLib.Security;
using Xunit;

namespace Ghost.Tests.CommonLib
{
    public class CommonLibTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, which gives each test instance
        /// a directory name that no other instance uses.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "commonlib-" + Guid.NewGuid().ToString("N"));

        public CommonLibTests() { Directory.CreateDirectory(dir); }
        /// <summary>
        /// The delete is recursive so that logs, CSV files and databases a test leaves behind go
        /// with the directory; a file still held open would make it throw.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void Arguments_ReadSwitchesValuesAndFlags()
        {
            // The switch forms are "-" followed by a separate value, "--" with no value, "/" with
            // a colon, and "-" with "=". "stray" follows no switch and is expected to produce no
            // key.
            var args = new Arguments(new[] { "-file", "a.txt", "--debug", "/mode:\"x:y\"", "-level=3", "stray" });
            Assert.Equal("a.txt", args["file"]);
            // A switch with no value that follows is expected to read as the string "true".
            Assert.Equal("true", args["debug"]);
            // The quotes are stripped and only the first colon splits name from value, so the
            // value keeps its inner colon.
            Assert.Equal("x:y", args["mode"]);
            Assert.Equal("3", args["level"]);
            Assert.Null(args["stray"]);
            // A value holding a drive colon and backslashes must come back whole, not be read as a
            // switch.
            Assert.Equal(@"C:\logs\a.txt", new Arguments(new[] { "-path", @"C:\logs\a.txt" })["path"]);
        }

        /// <summary>
        /// Every call writes the same data.csv, so a test that calls it twice keeps only the last
        /// text.
        /// </summary>
        private string Csv(string text)
        {
            var file = Path.Combine(dir, "data.csv");
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void CSVQuery_GroupsSumsAndOrders()
        {
            var file = Csv("name,size,kind\nb,2,x\na,5,y\nb,3,x\nc,10,y\n");
            var table = new CSVQuery().ExecuteQuery("SELECT name, SUM(size) AS total, COUNT(size) AS n FROM " + file + " GROUP BY name ORDER BY total DESC");
            Assert.Equal(new[] { "name", "total", "n" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Sums are b 2+3=5 over 2 rows, a 5 over 1 row and c 10 over 1 row. Sorted by total
            // descending, c comes first. The tie at 5 is expected as b then a, the order in which
            // their first rows appear in the file.
            Assert.Equal(new[] { "c:10:1", "b:5:2", "a:5:1" }, table.Rows.Cast<DataRow>().Select(r => string.Format("{0}:{1}:{2}", r[0], r[1], r[2])));
            var spaced = Path.Combine(dir, "my data.csv");
            File.WriteAllText(spaced, "my col,size\na,1\nb,2\n");
            // Covers a column name with a space in brackets and a quoted path with a space, both
            // in the select list and in ORDER BY.
            var ordered = new CSVQuery().ExecuteQuery("SELECT [my col], size FROM \"" + spaced + "\" ORDER BY [my col] DESC");
            Assert.Equal(new object[] { "b", "a" }, ordered.Rows.Cast<DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void CSVQuery_DistinctConvertConcatAndAverage()
        {
            var file = Csv("name,size,kind\nb,2,x\na,5,y\nb,3,x\nc,10,y\n");
            var q = new CSVQuery();
            // DISTINCT over kind gives x and y, and the table alias after the path must be
            // accepted.
            Assert.Equal(new object[] { "x", "y" }, q.ExecuteQuery("SELECT DISTINCT kind FROM " + file + " AS t ORDER BY kind").Rows.Cast<DataRow>().Select(r => r[0]));
            var converted = q.ExecuteQuery("SELECT CONVERT(int, size) AS s FROM " + file + " ORDER BY s");
            Assert.Equal(typeof(int), converted.Columns[0].DataType);
            // The ints must sort as numbers, giving 2,3,5,10; sorting as text would give 10,2,3,5.
            Assert.Equal(new object[] { 2, 3, 5, 10 }, converted.Rows.Cast<DataRow>().Select(r => r[0]));
            var grouped = q.ExecuteQuery("SELECT kind, GROUP_CONCAT(name) AS names, AVG(size) AS mean FROM " + file + " GROUP BY kind ORDER BY kind");
            Assert.Equal("b,b", grouped.Rows[0]["names"]);
            // Kind x has names b and b. Kind y has sizes 5 and 10, so the mean is (5+10)/2 = 7.5,
            // expected as a decimal.
            Assert.Equal(7.5m, grouped.Rows[1]["mean"]);
        }

        [Fact]
        public void CSVQuery_RejectsBadQueries()
        {
            var file = Csv("name,size\na,1\n");
            var q = new CSVQuery();
            // Assert.Throws in xUnit requires the exact type Exception, not a subclass. The
            // rejected cases are: a statement that is not a SELECT, a column neither grouped nor
            // aggregated, ORDER BY on a column not selected, an unknown column and a missing file.
            Assert.Throws<Exception>(() => q.ExecuteQuery("DELETE FROM " + file));
            Assert.Throws<Exception>(() => q.ExecuteQuery("SELECT name, size FROM " + file + " GROUP BY name"));
            Assert.Throws<Exception>(() => q.ExecuteQuery("SELECT name FROM " + file + " ORDER BY size"));
            Assert.Throws<Exception>(() => q.ExecuteQuery("SELECT missing FROM " + file));
            Assert.Throws<Exception>(() => q.ExecuteQuery("SELECT name FROM " + Path.Combine(dir, "none.csv")));
        }

        [Fact]
        public void FileLogger_WritesHeaderRowsAndRollsOver()
        {
            using (var logger = new FileLogger(dir, "app", 1, 2, 0))
            {
                logger.SetHeader(new[] { "a", "b" });
                logger.Log(new object[] { 1, "x" });
                // The tab inside the message is expected to become a space. The line starts with
                // level, source and message, separated by tabs, and later fields are not checked.
                logger.Log("hello\tworld", "Test", "INFO");
                logger.ClearBuffer();
                // A row with one value against a two-column header is expected to throw.
                Assert.Throws<Exception>(() => logger.Log(new object[] { 1 }));
                logger.Log(new object[] { new string('z', 1000001), "" });
                logger.ClearBuffer();
            }
            var files = Directory.GetFiles(dir).Select(Path.GetFileName).ToList();
            // After the oversized row, exactly one file whose name starts with app_ is expected.
            // It holds the header, the first row and the log line, in that order.
            var rolled = files.Single(f => f.StartsWith("app_"));
            var lines = File.ReadAllLines(Path.Combine(dir, rolled));
            Assert.Equal("a,b", lines[0]);
            Assert.Equal("1,x", lines[1]);
            Assert.StartsWith("INFO\tTest\thello world\t", lines[2]);
            Assert.Throws<Exception>(() => new FileLogger(Path.Combine(dir, "missing"), "app", 1, 2));
            Thread.Sleep(1100);
            using (var logger = new FileLogger(dir, "app", 1, 1, 0))
                logger.Log(new object[] { new string('z', 1000001) });
            // A second logger under the same name, after a wait of over a second, must still leave
            // just one app_ file.
            Assert.Single(Directory.GetFiles(dir, "app_*"));
        }

        [Fact]
        public void TimeSeriesDatabase_KeepsFixedSizeCircularSeries()
        {
            var file = Path.Combine(dir, "series.tsd");
            var id = Guid.NewGuid();
            using (var db = TimeSeriesDatabase.Create(file, 3, 8))
            {
                db.AddSeries(id);
                Assert.Throws<Exception>(() => db.AddSeries(id));
                Assert.Throws<Exception>(() => db.AddRecord(Guid.NewGuid(), new byte[8]));
                for (long i = 1; i <= 4; i++)
                    db.AddRecord(id, BitConverter.GetBytes(i));
                Thread.Sleep(2500);
            }
            Thread.Sleep(1200);
            var bytes = File.ReadAllBytes(file);
            // Expected length is 12 + 24 + 3 * 16 = 84 bytes. The test reads each of the 3 slots
            // as 16 bytes, with the 8-byte record value at offset 8 inside the slot.
            Assert.Equal(12 + 24 + 3 * 16, bytes.Length);
            Func<int, long> data = slot => BitConverter.ToInt64(bytes, 12 + 24 + slot * 16 + 8);
            // Four records go into three slots, so the fourth overwrites slot 0: 4, 2, 3.
            Assert.Equal(new long[] { 4, 2, 3 }, new[] { data(0), data(1), data(2) });
            Assert.Equal(1, BitConverter.ToInt64(bytes, 12 + 16));
            // Opening the existing file must find the series added before it was closed.
            using (var reopened = new TimeSeriesDatabase(file))
                Assert.True(reopened.ContainsSeries(id));
            using (var db = TimeSeriesDatabase.Create(file, 3, 8))
            {
                db.AddSeries(id);
                db.AddRecord(id, BitConverter.GetBytes(7L));
            }
            // Create over an existing file is expected to start over, so the first record of the
            // new database lands in slot 0 again.
            Assert.Equal(7, BitConverter.ToInt64(File.ReadAllBytes(file), 12 + 24 + 8));
        }

        [Fact]
        public void FileHashLibrary_ImportsSavesLoadsAndFinds()
        {
            var good = "0123456789abcdef0123456789abcdef";
            var bad = "ffffffffffffffffffffffffffffff00";
            // The file mixes a hash with a file name, a line too short to be a hash and a bare
            // 32-digit hash.
            File.WriteAllText(Path.Combine(dir, "good.csv"), good + ",image.bin\nshort,x\n00000000000000000000000000000001\n");
            File.WriteAllText(Path.Combine(dir, "bad.csv"), bad + "\n");
            var library = new FileHashLibrary();
            library.Update(Path.Combine(dir, "good.csv"), FileHashLibrary.HashResult.KNOWNGOOD);
            library.Update(Path.Combine(dir, "bad.csv"), FileHashLibrary.HashResult.KNOWNBAD);
            library.Save(Path.Combine(dir, "defs.bin"));

            var loaded = new FileHashLibrary();
            loaded.Load(Path.Combine(dir, "defs.bin"));
            // The lookup uses the good hash in 8-4-4-4-12 GUID form and must still match the
            // 32-digit form imported from the file.
            Assert.Equal(FileHashLibrary.HashResult.KNOWNGOOD, loaded.Find("01234567-89ab-cdef-0123-456789abcdef"));
            Assert.Equal(FileHashLibrary.HashResult.KNOWNBAD, loaded.Find(bad));
            Assert.NotEqual(FileHashLibrary.HashResult.KNOWNGOOD, loaded.Find("11111111111111111111111111111111"));
            Assert.Throws<Exception>(() => library.Update(Path.Combine(dir, "none.csv"), FileHashLibrary.HashResult.KNOWNGOOD));
            File.WriteAllBytes(Path.Combine(dir, "broken.bin"), new byte[7]);
            // A 7-byte file is expected to be refused on load.
            Assert.Throws<Exception>(() => loaded.Load(Path.Combine(dir, "broken.bin")));
        }

        /// <summary>
        /// Sets TotalIterations to 4 and calls UpdateIteration four times on the inherited
        /// BackgroundWorker, so progress should reach 100 percent.
        /// </summary>
        private class CountingProcess : BackgroundProcess
        {
            protected override void StartProcess()
            {
                TotalIterations = 4;
                bw.DoWork += (s, e) => { for (int i = 0; i < 4; i++) UpdateIteration(); };
                bw.RunWorkerAsync();
            }
        }

        [Fact]
        public void BackgroundProcess_ReportsProgressAndCompletes()
        {
            var process = new CountingProcess();
            var done = new ManualResetEvent(false);
            var percents = new List<int>();
            // The list is locked because UpdateIteration runs inside DoWork on a thread-pool
            // thread, so this handler can run there while the test thread later reads the list.
            process.PropertyChanged += (s, e) => { if (e.PropertyName == "PercentComplete") lock (percents) percents.Add(process.PercentComplete); };
            process.ProcessComplete += (s, e) => done.Set();
            process.Start();
            // Waits at most 10 seconds for ProcessComplete; a timeout fails the test instead of
            // hanging it.
            Assert.True(done.WaitOne(10000));
            Assert.Equal(4, process.CurrentIteration);
            Assert.Equal("Complete", process.Status);
            Assert.False(process.IsRunning);
            Assert.Contains(100, percents);
        }

        [Fact]
        public void Strings_SplitKeepsStanzasAndHashes()
        {
            // Commas inside () and [] do not split, the leading space before f is trimmed, and the
            // trailing comma yields a final empty string.
            Assert.Equal(new[] { "a", "f(b, c)", "[d,e]", "" }, "a, f(b, c),[d,e],".Split(',', "([", ")]"));
            Assert.Equal("(x(y)z)", "pre (x(y)z) post".GetStanza('(', ')'));
            // An opening bracket that is never closed is expected to yield an empty string.
            Assert.Equal("", "(open".GetStanza('(', ')'));
            Assert.Throws<Exception>(() => "a,(b".Split(',', "(", ")"));
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", "hello".MD5Hash());
            // GUIDHash is expected to give the same 32 hex digits as MD5Hash, grouped 8-4-4-4-12.
            Assert.Equal("5d41402a-bc4b-2a76-b971-9d911017c592", "hello".GUIDHash());
            // Two characters outside ASCII are expected to hash differently.
            Assert.NotEqual("\u00e9".MD5Hash(), "\u00e8".MD5Hash());
            var file = Path.Combine(dir, "text.txt");
            "one".WriteFile(file);
            "two".WriteFile(file, true);
            // The second write appends, so the file holds "onetwo". The empty string only serves
            // as the receiver of the extension call.
            Assert.Equal("onetwo", "".OpenFile(file));
        }

        public class Item { public string Name { get; set; } }

        [Fact]
        public void Strings_SerializeRoundTrips()
        {
            var xml = "".Serialize(new Item { Name = "n1" });
            var item = new Item();
            // Deserialize fills the object passed by ref from the XML that Serialize produced.
            xml.Deserialize(ref item);
            Assert.Equal("n1", item.Name);
        }

        [Fact]
        public void DataTableAndEnumerables_JoinRows()
        {
            var table = new DataTable();
            table.Columns.Add("a");
            table.Columns.Add("b");
            table.Rows.Add("1", "2");
            // Header line first, then the row, each joined by the separator and followed by a
            // newline.
            Assert.Equal("a;b" + Environment.NewLine + "1;2" + Environment.NewLine, table.ToString(";", true));
            Assert.Equal("x|y", new[] { "x", "y" }.Join("|"));
        }

        [Fact]
        public void Bitwise_AddsAndSubtracts()
        {
            // A BitArray built from one int has 32 bits, with bit 0 the least significant, so
            // CopyTo gives back the int.
            Func<int, BitArray> bits = v => new BitArray(new[] { v });
            Func<BitArray, int> value = b => { var r = new int[1]; b.CopyTo(r, 0); return r[0]; };
            Assert.Equal(12, value(bits(5).Add(bits(7))));
            Assert.Equal(2, value(bits(7).Subtract(bits(5))));
            Assert.Equal(9, value(bits(12).Subtract(bits(3))));
            var three = new BitArray(new[] { true, true });
            // three is only two bits long (value 3), so these checks cover operands of unequal
            // length: 12+3=15 and 12-3=9.
            Assert.Equal(15, value(bits(12).Add(three)));
            Assert.Equal(9, value(bits(12).Subtract(three)));
            // The shorter operand must come out of both calls unchanged.
            Assert.Equal(new[] { true, true }, three.Cast<bool>());
        }

        [Fact]
        public void MathAndHost_Helpers()
        {
            // global:: is needed because inside Ghost.Tests.CommonLib the name CommonLib binds to
            // this test namespace. The 3-4-5 triangle gives 5, checked to 6 decimal places.
            Assert.Equal(5, global::CommonLib.Math.Algebra.DistanceBetweenPoints(new System.Windows.Point(0, 0), new System.Windows.Point(3, 4)), 6);
            Assert.Equal(Math.PI, global::CommonLib.Math.Algebra.DegreeToRadian(180), 6);
            var addresses = global::CommonLib.Networking.LocalHost.GetIPAddresses();
            Assert.NotEmpty(addresses);
            // Any %zone suffix is cut off before parsing. IPAddress.Parse throws on a string that
            // is not an address, which fails Assert.All.
            Assert.All(addresses, a => System.Net.IPAddress.Parse(a.Split('%')[0]));
        }
    }
}
