/*
 * Parses one raw syslog line into its parts and keeps them as fields behind properties that raise
 * PropertyChanged when set. The constructor tries three patterns in turn (a percent-tagged form, a
 * form with a timestamp then words, and a program[pid]: form) and falls back to keeping the whole
 * line as the message. Every path leaves the bracketed priority in facility, which the
 * constructor's last steps divide down. ToString and ToTabDelimitedString write the same eight
 * fields in the same order with different separators.
 */
using System;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Timers;
using System.ComponentModel;

namespace SyslogPlugin
{
    public class Log : INotifyPropertyChanged
    {
        public Log(string logtext, string ipsource)
        {
            //pri = 370  facility = 46 severity = 2
            Match rx = Regex.Match(logtext, @"\<(\d+)\>([^%]*)%([^\s-]+)(-([^\s-]+))?-(\d+)-([^\s-]+)( .+)?");
            // The first pattern wants "<n>" then a header, then "%SOURCE[-SUB]-digits-NAME" and an
            // optional message, so lines with no '%' fall through to the next pattern.
            if (rx.Success)
            {
                Int16.TryParse(rx.Groups[1].Value, out facility);
                message_source = rx.Groups[3].Value;
                sub_message_source = rx.Groups[5].Value;
                // Here severity comes from the number in the tag, not from the priority:
                // "%LINK-3-UPDOWN: ..." gives source LINK, an empty sub source, severity 3 and
                // category UPDOWN.
                Int16.TryParse(rx.Groups[6].Value, out severity);
                mneumonic = rx.Groups[7].Value;
                message = rx.Groups[8].Value.Replace("%", "");
                // The date is searched for inside the header text, so a header with no matching
                // date leaves logdate as an empty string.
                logdate = Regex.Match(rx.Groups[2].Value, @"((\d{4}) )?\w{3} +\d{1,2} +\d\d:\d\d:\d\d(\.\d+)?").Value;
            }
            else
            {  //parse ubiquiti logs
                rx = Regex.Match(logtext, @"\<(\d+)\>(((\d{4}) )?\w{3} +\d{1,2} +\d\d:\d\d:\d\d(\.\d+)?) (\w+) (\w+:)?(.+)");
                if (rx.Success)
                {
                    Int16.TryParse(rx.Groups[1].Value, out facility);
                    message_source = rx.Groups[7].Value;
                    Int16.TryParse(Regex.Match(logtext, @"\<(\d+)\>").Groups[1].Value, out facility);
                    // Severity is the priority mod 8: "<189>" gives severity 5 here, and facility
                    // becomes 23 after the division below.
                    severity = Convert.ToInt16(facility % 8);
                    message = rx.Groups[8].Value.Replace(":", "");
                    logdate = Regex.Match(rx.Groups[2].Value, @"((\d{4}) )?\w{3} +\d{1,2} +\d\d:\d\d:\d\d(\.\d+)?").Value;
                }
                else
                { //parse linux logs
                    // Matches "program[pid]:" lines; the program name becomes the source and the
                    // pid the sub source.
                    rx = Regex.Match(logtext, @"\<(\d+)\>([^\[]*)\s+(\w+)\[(\d+)\]:\s+(\w+:)?(.+)");
                    if (rx.Success)
                    {
                        Int16.TryParse(rx.Groups[1].Value, out facility);
                        message_source = rx.Groups[3].Value;
                        sub_message_source = rx.Groups[4].Value;
                        Int16.TryParse(Regex.Match(logtext, @"\<(\d+)\>").Groups[1].Value, out facility);
                        severity = Convert.ToInt16(facility % 8);
                        mneumonic = rx.Groups[5].Value;
                        message = rx.Groups[6].Value.Replace(":", "");
                        logdate = Regex.Match(rx.Groups[2].Value, @"((\d{4}) )?\w{3} +\d{1,2} +\d\d:\d\d:\d\d(\.\d+)?").Value;
                    }
                    else
                    { //not a standard log
                        // If the line has no "<digits>" or the number does not fit a short,
                        // TryParse yields 0, so both facility and severity end up 0.
                        Int16.TryParse(Regex.Match(logtext, @"\<(\d+)\>").Groups[1].Value, out facility);
                        severity = Convert.ToInt16(facility % 8);
                        message = logtext.Replace("%", "");
                        // Set through the property, but no handler can be attached yet inside the
                        // constructor, so no event is raised.
                        Category = "UNKOWN";
                    }
                }
            }
            // The bracketed number is the priority, facility * 8 + severity; keep the facility.
            facility /= 8;
            sourceip = ipsource;
            // The receive time is the local clock when the object is built, separate from logdate,
            // which is the text taken from the message itself.
            serverdate = DateTime.Now;
        }

        short severity = new short();
        short facility = new short();
        string message;
        string mneumonic;
        string sourceip;
        string message_source;
        string sub_message_source;
        string logdate;
        DateTime serverdate = new System.DateTime();

        /// <summary>
        /// Each setter stores the value and then raises PropertyChanged with the property's own
        /// name, not the field's name.
        /// </summary>
        public string Device { get { return sourceip; } set { sourceip = value; propertyChanged("Device"); } }
        public string Message { get { return message; } set { message = value; propertyChanged("Message"); } }
        public string Source { get { return message_source; } set { message_source = value; propertyChanged("Source"); } }
        public string LogDate { get { return logdate; } set { logdate = value; propertyChanged("LogDate"); } }
        public DateTime ServerDate { get { return serverdate; } set { serverdate = value; propertyChanged("ServerDate"); } }
        public string Category { get { return mneumonic; } set { mneumonic = value; propertyChanged("Category"); } }
        public string SubSource { get { return sub_message_source; } set { sub_message_source = value; propertyChanged("SubSource"); } }
        public short Severity { get { return severity; } set { severity = value; propertyChanged("Severity"); } }
        public short Facility { get { return facility; } set { facility = value; propertyChanged("Facility"); } }

        public override string ToString()
        {
            // The sub source is not written out; the other fields appear in the order device,
            // facility, receive time (round-trip format), log date, severity, source, category,
            // message.
            return string.Format("{0}%{1}%{2}%{3}%{4}%{5}%{6}%{7}", sourceip, facility, serverdate.ToString("O"), logdate, severity, message_source, mneumonic, message);
        }
        public string ToTabDelimitedString()
        {
            return string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}", sourceip, facility, serverdate.ToString("O"), logdate, severity, message_source, mneumonic, message);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is read twice, so the null check and the call can see different subscribers.
        /// </summary>
        public void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
