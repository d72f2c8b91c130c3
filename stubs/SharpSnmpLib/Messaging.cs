// Stand-in for Lextm.SharpSnmpLib.Messaging (written from NetworkManagement's SNMPAgent calls): SNMP v1/v2c
// and v3 (USM) messages over UDP: get, walk (GetNext), bulk walk (GetBulk), engine discovery and reports.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lextm.SharpSnmpLib.Security;

namespace Lextm.SharpSnmpLib.Messaging
{
    public enum WalkMode
    {
        Default,
        WithinSubtree
    }

    public sealed class SnmpPdu
    {
        internal SnmpPdu(SnmpType type, int requestId, int errorStatus, int errorIndex, IList<Variable> variables)
        {
            TypeCode = type;
            RequestId = requestId;
            ErrorStatus = new Integer32(errorStatus);
            ErrorIndex = new Integer32(errorIndex);
            Variables = variables;
        }

        internal SnmpType TypeCode { get; private set; }

        internal int RequestId { get; private set; }

        /// <summary>For GetBulk: non-repeaters.</summary>
        public Integer32 ErrorStatus { get; private set; }

        /// <summary>For GetBulk: max-repetitions.</summary>
        internal Integer32 ErrorIndex { get; private set; }

        public IList<Variable> Variables { get; private set; }

        internal Sequence ToSequence()
        {
            var bindings = Variables.Select(v => (ISnmpData)Ber.Seq(v.Id, v.Data)).ToArray();
            return new Sequence(TypeCode, new ISnmpData[] { new Integer32(RequestId), ErrorStatus, ErrorIndex, Ber.Seq(bindings) });
        }

        internal static SnmpPdu From(Sequence pdu)
        {
            var bindings = ((Sequence)pdu[3]).Items.Cast<Sequence>().Select(b => new Variable((ObjectIdentifier)b[0], b[1])).ToList();
            return new SnmpPdu(pdu.TypeCode, ((Integer32)pdu[0]).ToInt32(), ((Integer32)pdu[1]).ToInt32(), ((Integer32)pdu[2]).ToInt32(), bindings);
        }
    }

    public interface ISnmpMessage
    {
        /// <summary>
        /// In this stub Pdu() returns the concrete SnmpPdu class, while SharpSnmpLib's
        /// ISnmpMessage.Pdu() returns the ISnmpPdu interface.
        /// </summary>
        SnmpPdu Pdu();
    }

    /// <summary>
    /// A message of any version. v1/v2c carry a community; v3 a user, the authoritative engine's id,
    /// boots and time (taken from a report) and the privacy provider (whose authentication provider
    /// signs). The v3 level follows the providers: no authentication provider means noAuthNoPriv, and a
    /// privacy provider with an empty phrase means authNoPriv.
    /// </summary>
    public abstract class SnmpMessage : ISnmpMessage
    {
        internal VersionCode Version;
        internal int MessageId;
        internal int MaxSize = Messenger.MaxMessageSize;
        internal OctetString Name;
        internal byte[] EngineId = new byte[0];
        internal int Boots;
        internal int Time;
        internal DateTime Received;
        internal IPrivacyProvider Privacy;
        internal SnmpPdu Body;

        public SnmpPdu Pdu()
        {
            return Body;
        }

        /// <summary>The id a reply carries back: the message id in v3, the request id before.</summary>
        internal int Id { get { return Version == VersionCode.V3 ? MessageId : Body.RequestId; } }

        /// <summary>Takes the engine id, boots and time from a report, moving the time on by the seconds since it came.</summary>
        internal void UseEngine(ISnmpMessage report)
        {
            var from = (SnmpMessage)report;
            EngineId = from.EngineId;
            Boots = from.Boots;
            Time = from.Time + (int)(DateTime.UtcNow - from.Received).TotalSeconds;
        }

        internal byte[] ToBytes()
        {
            if (Version != VersionCode.V3)
                return Ber.Seq(new Integer32((int)Version), Name, Body.ToSequence()).ToBytes();

            byte[] scoped = Ber.Seq(new OctetString(EngineId), new OctetString(new byte[0]), Body.ToSequence()).ToBytes();
            IAuthenticationProvider auth = Privacy == null ? DefaultAuthenticationProvider.Instance : Privacy.AuthenticationProvider;
            byte[] salt = null;
            byte[] encrypted = Privacy == null ? null : Privacy.Encrypt(scoped, EngineId, Boots, Time, out salt);
            bool signed = auth != DefaultAuthenticationProvider.Instance;
            int flags = (int)Levels.Reportable | (signed ? (int)Levels.Authentication : 0) | (encrypted != null ? (int)Levels.Privacy : 0);
            var security = Ber.Seq(new OctetString(EngineId), new Integer32(Boots), new Integer32(Time), Name,
                                   new OctetString(new byte[signed ? 12 : 0]), new OctetString(salt ?? new byte[0]));
            var global = Ber.Seq(new Integer32(MessageId), new Integer32(MaxSize), new OctetString(new[] { (byte)flags }), new Integer32(3));
            ISnmpData data = encrypted != null ? new OctetString(encrypted) : (ISnmpData)new RawBytes(scoped);
            byte[] message = Ber.Seq(new Integer32(3), global, new OctetString(security.ToBytes()), data).ToBytes();
            if (signed)
                Buffer.BlockCopy(auth.ComputeHash(message, EngineId), 0, message, AuthOffset(message), 12);
            return message;
        }

        /// <summary>Where msgAuthenticationParameters' value starts in an encoded v3 message.</summary>
        private static int AuthOffset(byte[] message)
        {
            int p = 0;
            var whole = (Sequence)Ber.Decode(message, ref p);
            int q = ((OctetString)whole[2]).Offset;
            return ((OctetString)((Sequence)Ber.Decode(message, ref q))[4]).Offset;
        }

        /// <summary>Reads a reply; privacy is the request's provider, used to check and decrypt v3 replies.</summary>
        internal static SnmpMessage Parse(byte[] raw, IPrivacyProvider privacy)
        {
            int p = 0;
            var whole = (Sequence)Ber.Decode(raw, ref p);
            var version = (VersionCode)((Integer32)whole[0]).ToInt32();
            if (version != VersionCode.V3)
                return new Message { Version = version, Name = (OctetString)whole[1], Body = SnmpPdu.From((Sequence)whole[2]) };

            var global = (Sequence)whole[1];
            int flags = ((OctetString)global[2]).GetRaw()[0];
            int q = ((OctetString)whole[2]).Offset;
            var security = (Sequence)Ber.Decode(raw, ref q);
            byte[] engine = ((OctetString)security[0]).GetRaw();
            int boots = ((Integer32)security[1]).ToInt32();
            int time = ((Integer32)security[2]).ToInt32();
            if ((flags & (int)Levels.Authentication) != 0)
            {
                var digest = (OctetString)security[4];
                byte[] zeroed = (byte[])raw.Clone();
                Array.Clear(zeroed, digest.Offset, 12);
                if (!privacy.AuthenticationProvider.ComputeHash(zeroed, engine).SequenceEqual(digest.GetRaw()))
                    throw new SnmpException("The reply's authentication digest is wrong.");
            }

            ISnmpData data = whole[3];
            if ((flags & (int)Levels.Privacy) != 0)
            {
                int r = 0;
                data = Ber.Decode(privacy.Decrypt(((OctetString)data).GetRaw(), engine, boots, time, ((OctetString)security[5]).GetRaw()), ref r);
            }

            SnmpPdu pdu = SnmpPdu.From((Sequence)((Sequence)data)[2]);
            SnmpMessage message = pdu.TypeCode == SnmpType.ReportPdu ? (SnmpMessage)new ReportMessage() : new Message();
            message.Version = version;
            message.MessageId = ((Integer32)global[0]).ToInt32();
            message.EngineId = engine;
            message.Boots = boots;
            message.Time = time;
            message.Received = DateTime.UtcNow;
            message.Name = (OctetString)security[3];
            message.Privacy = privacy;
            message.Body = pdu;
            return message;
        }

        /// <summary>Already encoded bytes (a plain scoped PDU).</summary>
        private sealed class RawBytes : ISnmpData
        {
            private readonly byte[] bytes;

            internal RawBytes(byte[] bytes)
            {
                this.bytes = bytes;
            }

            public SnmpType TypeCode { get { return SnmpType.Sequence; } }

            public byte[] ToBytes()
            {
                return bytes;
            }
        }
    }

    /// <summary>A v3 Get request, secured with the engine data of a report.</summary>
    public sealed class GetRequestMessage : SnmpMessage
    {
        public GetRequestMessage(VersionCode version, int messageId, int requestId, OctetString userName, IList<Variable> variables,
                                 IPrivacyProvider privacy, int maxMessageSize, ISnmpMessage report)
        {
            Version = version;
            MessageId = messageId;
            MaxSize = maxMessageSize;
            Name = userName;
            Privacy = privacy;
            Body = new SnmpPdu(SnmpType.GetRequestPdu, requestId, 0, 0, variables);
            UseEngine(report);
        }
    }

    /// <summary>A Report PDU reply: discovery answers and USM errors (the first variable names the usmStats counter).</summary>
    public sealed class ReportMessage : SnmpMessage
    {
        internal ReportMessage()
        {
        }
    }

    /// <summary>Any other message: the requests this library sends and the replies that are not reports.</summary>
    internal sealed class Message : SnmpMessage
    {
    }

    public static class SnmpMessageExtension
    {
        /// <summary>Sends the message to receiver over UDP and waits up to timeout ms for the reply with the same id.</summary>
        public static ISnmpMessage GetResponse(this ISnmpMessage request, int timeout, IPEndPoint receiver)
        {
            var message = (SnmpMessage)request;
            using (var socket = new Socket(receiver.AddressFamily, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.SendTo(message.ToBytes(), receiver);
                DateTime deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                byte[] buffer = new byte[65536];
                while (true)
                {
                    int left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0 || !socket.Poll(left * 1000, SelectMode.SelectRead))
                        throw new SnmpException(string.Format("Request to {0} timed out after {1} ms.", receiver, timeout));
                    EndPoint from = new IPEndPoint(receiver.AddressFamily == AddressFamily.InterNetworkV6 ? IPAddress.IPv6Any : IPAddress.Any, 0);
                    int count = socket.ReceiveFrom(buffer, ref from);
                    SnmpMessage reply = SnmpMessage.Parse(buffer.Take(count).ToArray(), message.Privacy);
                    if (reply.Id == message.Id)
                        return reply;
                }
            }
        }
    }

    /// <summary>An unauthenticated v3 request with no engine id, answered by a report carrying the agent's engine id, boots and time.</summary>
    public sealed class Discovery
    {
        private readonly Message request;

        internal Discovery(SnmpType type)
        {
            request = new Message
            {
                Version = VersionCode.V3,
                MessageId = Messenger.NextMessageId,
                Name = new OctetString(new byte[0]),
                Body = new SnmpPdu(type, Messenger.NextRequestId, 0, 0, new List<Variable>())
            };
        }

        public ReportMessage GetResponse(int timeout, IPEndPoint receiver)
        {
            var report = request.GetResponse(timeout, receiver) as ReportMessage;
            if (report == null)
                throw new SnmpException("The discovery was not answered with a report.");
            return report;
        }
    }

    public sealed class ErrorException : SnmpException
    {
        private static readonly string[] Names =
        {
            "noError", "tooBig", "noSuchName", "badValue", "readOnly", "genErr", "noAccess", "wrongType", "wrongLength",
            "wrongEncoding", "wrongValue", "noCreation", "inconsistentValue", "resourceUnavailable", "commitFailed",
            "undoFailed", "authorizationError", "notWritable", "inconsistentName"
        };

        private ErrorException(string message) : base(message)
        {
        }

        public static ErrorException Create(string message, IPAddress agent, ISnmpMessage body)
        {
            int status = body.Pdu().ErrorStatus.ToInt32();
            return new ErrorException(string.Format("{0}: {1} at index {2} from {3}", message,
                status >= 0 && status < Names.Length ? Names[status] : status.ToString(), body.Pdu().ErrorIndex.ToInt32(), agent));
        }
    }

    public static class Messenger
    {
        private static int messageId = new Random().Next(1, 1 << 30);
        private static int requestId = new Random().Next(1, 1 << 30);

        /// <summary>The largest UDP payload.</summary>
        public const int MaxMessageSize = 65507;

        /// <summary>usmStatsNotInTimeWindows.0</summary>
        public static readonly ObjectIdentifier NotInTimeWindow = new ObjectIdentifier("1.3.6.1.6.3.15.1.1.2.0");

        public static int NextMessageId { get { return Interlocked.Increment(ref messageId); } }

        public static int NextRequestId { get { return Interlocked.Increment(ref requestId); } }

        /// <summary>What a report's usmStats counter means.</summary>
        public static string GetErrorMessage(ObjectIdentifier id)
        {
            switch (id.ToString())
            {
                case "1.3.6.1.6.3.15.1.1.1.0": return "unsupported security level";
                case "1.3.6.1.6.3.15.1.1.2.0": return "not in time window";
                case "1.3.6.1.6.3.15.1.1.3.0": return "unknown user name";
                case "1.3.6.1.6.3.15.1.1.4.0": return "unknown engine ID";
                case "1.3.6.1.6.3.15.1.1.5.0": return "wrong digest (authentication failure)";
                case "1.3.6.1.6.3.15.1.1.6.0": return "decryption error";
                default: return "unknown report " + id;
            }
        }

        public static Discovery GetNextDiscovery(SnmpType type)
        {
            return new Discovery(type);
        }

        public static IList<Variable> Get(VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout)
        {
            return Check(Request(version, SnmpType.GetRequestPdu, community, variables, 0, null, null).GetResponse(timeout, endpoint), endpoint).Variables;
        }

        /// <summary>Walks with GetNext from table; returns the number of variables added.</summary>
        public static int Walk(VersionCode version, IPEndPoint endpoint, OctetString community, ObjectIdentifier table, IList<Variable> list, int timeout, WalkMode mode)
        {
            return Follow(table, list, mode, seed => Request(version, SnmpType.GetNextRequestPdu, community, new List<Variable> { new Variable(seed) }, 0, null, null), timeout, endpoint);
        }

        /// <summary>Walks with GetBulk from table (v3: community is the user name, report the discovery report); returns the number of variables added.</summary>
        public static int BulkWalk(VersionCode version, IPEndPoint endpoint, OctetString community, ObjectIdentifier table, IList<Variable> list, int timeout,
                                   int maxRepetitions, WalkMode mode, IPrivacyProvider privacy, ISnmpMessage report)
        {
            return Follow(table, list, mode, seed => Request(version, SnmpType.GetBulkRequestPdu, community, new List<Variable> { new Variable(seed) }, maxRepetitions, privacy, report), timeout, endpoint);
        }

        private static int Follow(ObjectIdentifier table, IList<Variable> list, WalkMode mode, Func<ObjectIdentifier, SnmpMessage> next, int timeout, IPEndPoint endpoint)
        {
            int start = list.Count;
            ObjectIdentifier seed = table;
            while (true)
            {
                SnmpMessage request = next(seed);
                var reply = request.GetResponse(timeout, endpoint);
                // v1 ends a GetNext walk at the end of the MIB with noSuchName
                if (request.Version == VersionCode.V1 && reply.Pdu().ErrorStatus.ToInt32() == 2)
                    return list.Count - start;
                IList<Variable> variables = Check(reply, endpoint).Variables;
                foreach (Variable v in variables)
                {
                    if (v.Data.TypeCode == SnmpType.EndOfMibView || (mode == WalkMode.WithinSubtree && !v.Id.IsUnder(table)))
                        return list.Count - start;
                    list.Add(v);
                    seed = v.Id;
                }

                if (variables.Count == 0)
                    return list.Count - start;
            }
        }

        private static SnmpMessage Request(VersionCode version, SnmpType type, OctetString name, IList<Variable> variables, int maxRepetitions, IPrivacyProvider privacy, ISnmpMessage report)
        {
            var request = new Message
            {
                Version = version,
                MessageId = NextMessageId,
                Name = name,
                Privacy = privacy,
                Body = new SnmpPdu(type, NextRequestId, 0, maxRepetitions, variables)
            };
            if (version == VersionCode.V3)
                request.UseEngine(report);
            return request;
        }

        /// <summary>A report or an error status becomes an exception.</summary>
        private static SnmpPdu Check(ISnmpMessage reply, IPEndPoint endpoint)
        {
            if (reply is ReportMessage)
                throw new SnmpException(reply.Pdu().Variables.Count == 0 ? "empty report received" : GetErrorMessage(reply.Pdu().Variables[0].Id));
            if (reply.Pdu().ErrorStatus.ToInt32() != 0)
                throw ErrorException.Create("error in response", endpoint.Address, reply);
            return reply.Pdu();
        }
    }
}
