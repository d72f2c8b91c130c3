/*
 * Drives JobParsing rule trees against sample command output and checks what they write and log. A
 * root rule is built with Rule, given the recording Manager by Initialize, and handed a parent
 * whose PassValue is the text. Each match's pass value then feeds the children, and each write
 * lands in Manager.Written as name=value. Written and Logged build up across Run calls within one
 * test, so tests clear Written between cases. Apply cuts a single rule down to its options, so
 * their effect on one value can be compared directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using NetworkManagement;
using NetworkManagement.Parsing;
using Xunit;

namespace Ghost.Tests.NetworkManagement
{
    public class ParsingTests
    {
        /// <summary>
        /// Records what the parser does: writes and log lines become plain strings. It keeps a real
        /// Repository so the store and retrieve options can share values, and returns null for
        /// every primary key.
        /// </summary>
        private class Manager : IManageParsing
        {
            public readonly List<string> Written = new List<string>();
            public readonly List<string> Logged = new List<string>();
            public void Write(JobParsing parsed) { Written.Add(parsed.jpName + "=" + parsed.WriteValue); }
            public void Log(JobParsing parsed, Exception ex) { Logged.Add(parsed.jpName + ": " + ex.Message); }
            public void Log(JobParsing parsed, string message, LogLevel level) { Logged.Add(parsed.jpName + ": " + message); }
            public void Log(string message, LogLevel level) { Logged.Add(message); }
            void IManageParsing.Finalize() { }
            public Dictionary<string, string> Repository { get; set; } = new Dictionary<string, string>();
            public string GetPrimaryKeyValue(string schema, string tablename) { return null; }
            public List<string> DeleteExclusionTables { get; set; }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with empty Written,
        /// Logged and Repository.
        /// </summary>
        private readonly Manager manager = new Manager();

        /// <summary>
        /// Builds a rule with a fresh ID and the dbo schema. write and pass pick the regex groups
        /// whose text is written and handed to children, where group 0 is the whole match. iterator
        /// makes the rule act on every match instead of only the first.
        /// </summary>
        private static JobParsing Rule(string name, string regex, string options = null, int write = 1, int pass = 1, bool iterator = false, params JobParsing[] children)
        {
            var rule = JobParsing.CreateJobParsing(Guid.NewGuid(), iterator, write, pass, false, name, "dbo");
            rule.jpRegex = regex;
            rule.jpOptions = options;
            foreach (var child in children)
                rule.Children.Add(child);
            return rule;
        }

        /// <summary>
        /// Initialize must come before Parse so the rule tree has its manager. The returned list is
        /// the manager's own Written, not a copy, so it also holds earlier runs.
        /// </summary>
        private List<string> Run(JobParsing root, string output, bool debug = false)
        {
            root.Initialize(manager);
            root.Parse(new JobParsing { PassValue = output }, debug);
            return manager.Written;
        }

        /// <summary>
        /// Group 1 is a catch-all that is both written and passed, so WriteValue and PassValue
        /// start as the whole input and the pair shows only what the options did. For example,
        /// case(a,b) on z gives z|z.
        /// </summary>
        private string Apply(string options, string value)
        {
            var rule = Rule("r", "(.*)", options);
            Run(rule, value);
            return rule.WriteValue + "|" + rule.PassValue;
        }

        [Fact]
        public void Parse_TurnsCommandOutputIntoRows()
        {
            var output = "GigabitEthernet0/1 is up, line protocol is up\n  Internet address is 10.0.0.1/24\n" +
                         "GigabitEthernet0/2 is administratively down, line protocol is down\n  MTU 1500 bytes\n";
            // Each iterator match is one interface block: its first line plus the indented lines
            // after it. The name is written from group 1, and the whole block, group 0, is passed
            // to both children.
            var root = Rule("interface", @"(?m)^(\S+) is .*(?:\n .*)*", null, 1, 0, true,
                Rule("c_address", @"address is ([\d.]+)/\d+", "default(none)"),
                Rule("b_status", @"is (up|down|administratively down),", "case(up,1,down,0,-1)"));
            // The children are added as c_address then b_status, yet b_status is written first, so
            // children run in name order. The second block's status captures administratively
            // down, which matches neither case key and falls to the odd last argument, -1. Its
            // missing address becomes none.
            Assert.Equal(new[] { "interface=GigabitEthernet0/1", "b_status=1", "c_address=10.0.0.1", "interface=GigabitEthernet0/2", "b_status=-1", "c_address=none" }, Run(root, output));
            Assert.Empty(manager.Logged);
        }

        [Fact]
        public void Parse_IteratesOnlyIteratorsAndStopsAtTheFirstMatchInDebug()
        {
            // Write and pass group 2 is the digit, so each of the three matches writes one line.
            Assert.Equal(new[] { "r=1", "r=2", "r=3" }, Run(Rule("r", @"(\w)=(\d)", null, 2, 2, true), "a=1 b=2 c=3"));
            manager.Written.Clear();
            // With debug set, the iterator stops after its first match.
            Assert.Equal(new[] { "r=1" }, Run(Rule("r", @"(\w)=(\d)", null, 2, 2, true), "a=1 b=2 c=3", true));
            manager.Written.Clear();
            // A rule that is not an iterator writes only its first match, here group 1 of a=1.
            Assert.Equal(new[] { "r=a" }, Run(Rule("r", @"(\w)=(\d)"), "a=1 b=2 c=3"));
        }

        [Fact]
        public void Parse_LogsBadGroupsAndPatternsAndSkipsChildrenWithoutAMatch()
        {
            // Group 3 does not exist in a two-group regex, so the rule logs and writes nothing.
            Run(Rule("groups", @"(\w)=(\d)", null, 3), "a=1");
            // A pattern that cannot be parsed is logged, and its child never runs even though a
            // default option would give it a value.
            Run(Rule("broken", "(", null, 1, 1, false, Rule("child", null, "default(x)")), "a=1");
            Assert.Empty(manager.Written);
            Assert.Equal(new[] { "groups: The write group or pass group is beyond the groups of the regular expression.", "broken: The regular expression is invalid." }, manager.Logged);

            // With no match, default(0) still fills the rule's own write, but its child is
            // skipped, so only r=0 appears.
            Assert.Equal(new[] { "r=0" }, Run(Rule("r", @"speed (\d+)", "default(0)", 1, 1, false, Rule("child", "(.+)")), "duplex full"));
        }

        [Fact]
        public void Parse_RuleWithoutPatternPassesOnlyWhatItsOptionsMake()
        {
            // Root writes and passes the whole match, group 0, which holds no newline because the
            // pattern stops at \S+.
            var root = Rule("root", @"hostname (\S+)", null, 0, 0, false,
                Rule("b_key", null, "retrieve(host)", 1, 1, false, Rule("value", "(.+)")),
                Rule("a_store", @"hostname (\S+)", "store(host)", 0),
                Rule("c_empty", null, "lower()", 1, 1, false, Rule("never", "(.*)", "default(x)")));
            // a_store sorts before b_key, so the host is stored before b_key retrieves it. b_key
            // writes nothing itself but passes r1 on to value. c_empty makes no value, so never is
            // not written even though it has a default.
            Assert.Equal(new[] { "root=hostname r1", "a_store=hostname r1", "value=r1" }, Run(root, "hostname r1\n"));
            // The stored text is group 1 of a_store's match, not the whole match it wrote.
            Assert.Equal("r1", manager.Repository["host"]);

            manager.Written.Clear();
            // newguid gives a rule with no pattern a value that it both writes and passes, so copy
            // repeats it.
            var id = Rule("id", null, "newguid()", 1, 1, false, Rule("copy", "(.+)"));
            var written = Run(id, "");
            // Substring drops the id= and copy= prefixes, leaving the two GUID texts.
            Assert.Equal(written[0].Substring(3), written[1].Substring(5));
            // Parsing and printing the value again leaves it unchanged, so it is already in Guid's
            // default lowercase, hyphenated format.
            Assert.Equal(Guid.Parse(id.WriteValue).ToString(), id.WriteValue);
        }

        [Fact]
        public void Options_TransformTheValuesInOrder()
        {
            // Options run left to right over the value. default uses its first argument only when
            // the value is empty.
            Assert.Equal("x|x", Apply("default(x,y)", ""));
            Assert.Equal("abc|abc", Apply("default(x)", "abc"));
            // case checks its pairs in turn against the current value, so a becomes b and then c.
            Assert.Equal("c|c", Apply("case(a,b,b,c)", "a"));
            // With an even argument count and no match, the value stays; an odd last argument is
            // the fallback.
            Assert.Equal("z|z", Apply("case(a,b)", "z"));
            Assert.Equal("other|other", Apply("case(a,b,other)", "z"));
            Assert.Equal("ABC|ABC", Apply("lower() upper()", "AbC"));
            // hash gives 32 lowercase hex digits, and hashguid lays out the same digits as a GUID.
            Assert.Equal("5d41402abc4b2a76b9719d911017c592|5d41402abc4b2a76b9719d911017c592", Apply("hash()", "hello"));
            Assert.Equal("5d41402a-bc4b-2a76-b971-9d911017c592|5d41402a-bc4b-2a76-b971-9d911017c592", Apply("hashguid()", "hello"));
            // Arguments are trimmed, then taken as pairs of search and replacement.
            Assert.Equal("xxyy|xxyy", Apply("replace(a, x ,b,y)", "aabb"));
            // The pattern GI matches gi, so regexreplace ignores case.
            Assert.Equal("Gig0/1|Gig0/1", Apply("regexreplace(GI,Gig)", "gi0/1"));
            // A name with no parentheses, or with no closing one, leaves the value alone and logs
            // nothing, as the empty log at the end shows.
            Assert.Equal("abc|abc", Apply("upper", "abc"));
            Assert.Equal("abc|abc", Apply("lower(", "ABC"));
            // Each newguid run gives a new value.
            Assert.NotEqual(Apply("newguid()", ""), Apply("newguid()", ""));
            Assert.Empty(manager.Logged);
        }

        [Fact]
        public void Options_WarnAboutBadArgumentsAndUnknownNames()
        {
            // An odd argument count, or a wrong count for store and retrieve, logs a warning and
            // leaves the value unchanged.
            Assert.Equal("aa|aa", Apply("replace(a)", "aa"));
            Assert.Equal("aa|aa", Apply("regexreplace(a,b,c)", "aa"));
            Assert.Equal("aa|aa", Apply("store(a,b) retrieve(a,b)", "aa"));
            // Names are checked as written, so Trim is reported as not valid.
            Assert.Equal("aa|aa", Apply("Trim()", "aa"));
            Assert.Equal(new[]
            {
                "r: The option replace requires at least two arguments and there must always be an even number of arguments.",
                "r: The option regexreplace requires at least two arguments and there must always be an even number of arguments.",
                "r: The option store requires one argument.",
                "r: The option retrieve requires one argument.",
                "r: The option Trim is not valid"
            }, manager.Logged);

            manager.Written.Clear();
            // A pattern that does not compile stops the rule. Written was just cleared and stays
            // empty, and one more log line brings the count to six.
            Apply("regexreplace([,x)", "aa");
            Assert.Empty(manager.Written);
            Assert.Equal(6, manager.Logged.Count);
        }
    }
}
