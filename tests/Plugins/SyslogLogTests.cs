/*
 * Checks how the syslog plugin's Log splits a raw message and its sender's address into fields,
 * across several message layouts. The number in angle brackets is the standard priority value,
 * facility times 8 plus severity: 189 = 23*8 + 5, 30 = 3*8 + 6, and 11 = 1*8 + 3.
 */
using SyslogPlugin;
using Xunit;

namespace Ghost.Tests.Plugins
{
    public class SyslogLogTests
    {
        [Fact]
        public void ParsesCiscoMessage()
        {
            var log = new Log("<189>42: *Mar  1 00:01:02.123: %LINEPROTO-5-UPDOWN: Line protocol on Interface Gi0/1, changed state to up", "10.1.1.1");
            Assert.Equal("10.1.1.1", log.Device);
            Assert.Equal("LINEPROTO", log.Source);
            Assert.Equal(5, log.Severity);
            Assert.Equal(23, log.Facility);
            // The category keeps its trailing colon, and the message keeps its leading space.
            Assert.Equal("UPDOWN:", log.Category);
            // The asterisk before the timestamp and the colon after it are dropped.
            Assert.Equal("Mar  1 00:01:02.123", log.LogDate);
            Assert.Equal(" Line protocol on Interface Gi0/1, changed state to up", log.Message);
            // ToString begins with the device and then the facility, each followed by a percent
            // sign.
            Assert.StartsWith("10.1.1.1%23%", log.ToString());
        }

        [Fact]
        public void ParsesSubSourceUbiquitiLinuxAndOtherMessages()
        {
            // Severity 3 in the tag agrees with the priority, 187 = 23*8 + 3.
            var sub = new Log("<187>%SYS-SUB-3-ERR: bad 100% thing", "h");
            Assert.Equal("SYS", sub.Source);
            Assert.Equal("SUB", sub.SubSource);
            // Percent signs are removed from the message text.
            Assert.Equal(" bad 100 thing", sub.Message);

            var ubiquiti = new Log("<190>Jan 12 10:11:12 UAPAC kernel: wlan0: associated", "h");
            // In this layout the source is the word after the host name, with its colon kept, and
            // the colon after wlan0 is dropped from the message.
            Assert.Equal("kernel:", ubiquiti.Source);
            Assert.Equal(6, ubiquiti.Severity);
            Assert.Equal(23, ubiquiti.Facility);
            Assert.Equal("Jan 12 10:11:12", ubiquiti.LogDate);
            Assert.Equal(" wlan0 associated", ubiquiti.Message);

            var linux = new Log("<30>2024 Feb  3 04:05:06 sshd[123]: Accepted: password for root", "h");
            Assert.Equal("sshd", linux.Source);
            // The bracketed number after the program name becomes the sub-source.
            Assert.Equal("123", linux.SubSource);
            Assert.Equal(6, linux.Severity);
            Assert.Equal(3, linux.Facility);
            Assert.Equal("Accepted:", linux.Category);
            Assert.Equal("2024 Feb  3 04:05:06", linux.LogDate);

            var other = new Log("<11>something 50% odd", "h");
            // A layout that matches none of the others keeps the whole text, priority included, as
            // the message, minus its percent sign.
            Assert.Equal("UNKOWN", other.Category);
            Assert.Equal(3, other.Severity);
            Assert.Equal(1, other.Facility);
            Assert.Equal("<11>something 50 odd", other.Message);
        }
    }
}
