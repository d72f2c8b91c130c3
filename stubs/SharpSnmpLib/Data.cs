// Stand-in for Lextm.SharpSnmpLib's data types (written from NetworkManagement's SNMPAgent calls):
// the SNMP values, object identifiers and variable bindings with their BER encoding and decoding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Lextm.SharpSnmpLib
{
    /// <summary>BER tags of the SNMP types and PDUs.</summary>
    public enum SnmpType
    {
        /// <summary>
        /// Only the tags this code uses are defined here, while SharpSnmpLib's SnmpType also has
        /// other members, such as SetRequestPdu and the trap PDU tags.
        /// </summary>
        Integer32 = 0x02,
        OctetString = 0x04,
        Null = 0x05,
        ObjectIdentifier = 0x06,
        Sequence = 0x30,
        IPAddress = 0x40,
        Counter32 = 0x41,
        Gauge32 = 0x42,
        TimeTicks = 0x43,
        Opaque = 0x44,
        Counter64 = 0x46,
        NoSuchObject = 0x80,
        NoSuchInstance = 0x81,
        EndOfMibView = 0x82,
        GetRequestPdu = 0xA0,
        GetNextRequestPdu = 0xA1,
        ResponsePdu = 0xA2,
        GetBulkRequestPdu = 0xA5,
        ReportPdu = 0xA8
    }

    public enum VersionCode
    {
        V1 = 0,
        V2 = 1,
        V3 = 3
    }

    public class SnmpException : Exception
    {
        public SnmpException(string message) : base(message)
        {
        }
    }

    /// <summary>A value as it travels on the wire; ToBytes gives its tag, length and value.</summary>
    public interface ISnmpData
    {
        SnmpType TypeCode { get; }

        byte[] ToBytes();
    }

    public sealed class Integer32 : ISnmpData
    {
        private readonly int value;

        /// <summary>
        /// This constructor is internal in this stub, while SharpSnmpLib's Integer32(int)
        /// constructor is public.
        /// </summary>
        internal Integer32(int value)
        {
            this.value = value;
        }

        public SnmpType TypeCode { get { return SnmpType.Integer32; } }

        public int ToInt32()
        {
            return value;
        }

        public byte[] ToBytes()
        {
            // shortest two's complement form
            var bytes = BitConverter.GetBytes(value).Reverse().ToList();
            while (bytes.Count > 1 && ((bytes[0] == 0 && bytes[1] < 0x80) || (bytes[0] == 0xFF && bytes[1] >= 0x80)))
                bytes.RemoveAt(0);
            return Ber.Encode(SnmpType.Integer32, bytes.ToArray());
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    public sealed class OctetString : ISnmpData
    {
        private readonly byte[] raw;

        /// <summary>Where the value starts in the buffer it was decoded from.</summary>
        internal int Offset;

        public OctetString(string text)
            : this(Encoding.UTF8.GetBytes(text ?? string.Empty))
        {
        }

        internal OctetString(byte[] raw)
        {
            this.raw = raw;
        }

        public SnmpType TypeCode { get { return SnmpType.OctetString; } }

        internal byte[] GetRaw()
        {
            return raw;
        }

        public byte[] ToBytes()
        {
            return Ber.Encode(SnmpType.OctetString, raw);
        }

        public override string ToString()
        {
            return Encoding.UTF8.GetString(raw);
        }
    }

    public sealed class ObjectIdentifier : ISnmpData
    {
        private readonly uint[] numbers;

        /// <summary>Dotted text, with or without a leading dot.</summary>
        public ObjectIdentifier(string text)
            : this(text.TrimStart('.').Split('.').Select(uint.Parse).ToArray())
        {
        }

        private ObjectIdentifier(uint[] numbers)
        {
            this.numbers = numbers;
        }

        public SnmpType TypeCode { get { return SnmpType.ObjectIdentifier; } }

        /// <summary>True when this identifier lies strictly below root.</summary>
        internal bool IsUnder(ObjectIdentifier root)
        {
            return numbers.Length > root.numbers.Length && root.numbers.SequenceEqual(numbers.Take(root.numbers.Length));
        }

        public byte[] ToBytes()
        {
            var value = new List<byte>();
            var subs = new[] { numbers[0] * 40 + (numbers.Length > 1 ? numbers[1] : 0) }.Concat(numbers.Skip(2));
            foreach (uint sub in subs)
            {
                var part = new List<byte> { (byte)(sub & 0x7F) };
                for (uint rest = sub >> 7; rest != 0; rest >>= 7)
                    part.Insert(0, (byte)(0x80 | (rest & 0x7F)));
                value.AddRange(part);
            }

            return Ber.Encode(SnmpType.ObjectIdentifier, value.ToArray());
        }

        internal static ObjectIdentifier Decode(byte[] value)
        {
            var subs = new List<uint>();
            uint current = 0;
            foreach (byte b in value)
            {
                current = (current << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    subs.Add(current);
                    current = 0;
                }
            }

            uint first = Math.Min(subs[0] / 40, 2);
            subs.Insert(1, subs[0] - first * 40);
            subs[0] = first;
            return new ObjectIdentifier(subs.ToArray());
        }

        public override bool Equals(object obj)
        {
            var other = obj as ObjectIdentifier;
            return other != null && numbers.SequenceEqual(other.numbers);
        }

        public override int GetHashCode()
        {
            return numbers.Aggregate(17, (h, n) => h * 31 + (int)n);
        }

        public override string ToString()
        {
            return string.Join(".", numbers);
        }
    }

    /// <summary>A variable binding: an identifier and its value (Null in a request).</summary>
    public sealed class Variable
    {
        public Variable(ObjectIdentifier id)
            : this(id, new RawData(SnmpType.Null, new byte[0]))
        {
        }

        /// <summary>
        /// This constructor is internal in this stub, while SharpSnmpLib's
        /// Variable(ObjectIdentifier, ISnmpData) constructor is public.
        /// </summary>
        internal Variable(ObjectIdentifier id, ISnmpData data)
        {
            Id = id;
            Data = data;
        }

        public ObjectIdentifier Id { get; private set; }

        public ISnmpData Data { get; private set; }
    }

    /// <summary>The other value types, kept as their raw value bytes.</summary>
    internal sealed class RawData : ISnmpData
    {
        private readonly byte[] value;

        internal RawData(SnmpType type, byte[] value)
        {
            TypeCode = type;
            this.value = value;
        }

        public SnmpType TypeCode { get; private set; }

        public byte[] ToBytes()
        {
            return Ber.Encode(TypeCode, value);
        }

        public override string ToString()
        {
            ulong number = value.Aggregate(0UL, (n, b) => (n << 8) | b);
            switch (TypeCode)
            {
                case SnmpType.IPAddress:
                    return string.Join(".", value);
                case SnmpType.Counter32:
                case SnmpType.Gauge32:
                case SnmpType.Counter64:
                    return number.ToString();
                case SnmpType.TimeTicks:
                    return TimeSpan.FromMilliseconds(number * 10.0).ToString();
                case SnmpType.Opaque:
                    return BitConverter.ToString(value).Replace('-', ' ');
                default:
                    return TypeCode.ToString();
            }
        }
    }

    /// <summary>A constructed value: a SEQUENCE or a PDU.</summary>
    internal sealed class Sequence : ISnmpData
    {
        internal readonly List<ISnmpData> Items;

        internal Sequence(SnmpType type, IEnumerable<ISnmpData> items)
        {
            TypeCode = type;
            Items = items.ToList();
        }

        internal ISnmpData this[int index] { get { return Items[index]; } }

        public SnmpType TypeCode { get; private set; }

        public byte[] ToBytes()
        {
            return Ber.Encode(TypeCode, Items.SelectMany(i => i.ToBytes()).ToArray());
        }
    }

    internal static class Ber
    {
        internal static byte[] Encode(SnmpType type, byte[] value)
        {
            var stream = new MemoryStream();
            stream.WriteByte((byte)type);
            if (value.Length < 0x80)
                stream.WriteByte((byte)value.Length);
            else
            {
                byte[] length = BitConverter.GetBytes(value.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                stream.WriteByte((byte)(0x80 | length.Length));
                stream.Write(length, 0, length.Length);
            }

            stream.Write(value, 0, value.Length);
            return stream.ToArray();
        }

        internal static Sequence Seq(params ISnmpData[] items)
        {
            return new Sequence(SnmpType.Sequence, items);
        }

        /// <summary>Reads the value whose tag is at pos and moves pos past it.</summary>
        internal static ISnmpData Decode(byte[] buffer, ref int pos)
        {
            var type = (SnmpType)buffer[pos++];
            int length = buffer[pos++];
            if (length >= 0x80)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | buffer[pos++];
            }

            int start = pos;
            pos += length;
            byte[] value = new byte[length];
            Buffer.BlockCopy(buffer, start, value, 0, length);
            switch (type)
            {
                case SnmpType.Integer32:
                    return new Integer32(value.Aggregate(value.Length > 0 && value[0] >= 0x80 ? -1 : 0, (n, b) => (n << 8) | b));
                case SnmpType.OctetString:
                    return new OctetString(value) { Offset = start };
                case SnmpType.ObjectIdentifier:
                    return ObjectIdentifier.Decode(value);
            }

            if (type != SnmpType.Sequence && ((int)type & 0xE0) != 0xA0)
                return new RawData(type, value);
            var items = new List<ISnmpData>();
            for (int p = start; p < pos; )
                items.Add(Decode(buffer, ref p));
            return new Sequence(type, items);
        }
    }
}
