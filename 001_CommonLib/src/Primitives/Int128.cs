using System;
using System.Globalization;

namespace CommonLib.Primitives
{
    /// <summary>
    /// An unsigned 128 bit value, ordered numerically. Used for MD5 hashes and IPv4/IPv6 addresses.
    /// </summary>
    public struct Int128 : IComparable<Int128>
    {
        private readonly ulong high;
        private readonly ulong low;

        /// <summary>
        /// Creates the value from up to 16 little-endian bytes; missing high bytes are zero.
        /// </summary>
        public Int128(byte[] bytes)
        {
            var buffer = new byte[16];
            Array.Copy(bytes, buffer, System.Math.Min(bytes.Length, 16));
            low = BitConverter.ToUInt64(buffer, 0);
            high = BitConverter.ToUInt64(buffer, 8);
        }

        private Int128(ulong high, ulong low)
        {
            this.high = high;
            this.low = low;
        }

        /// <summary>
        /// Parses 32 hex digits, most significant first.
        /// </summary>
        public static bool TryParseHex(string hex, out Int128 value)
        {
            value = new Int128();
            ulong high, low;
            if (hex == null || hex.Length != 32 ||
                !ulong.TryParse(hex.Substring(0, 16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out high) ||
                !ulong.TryParse(hex.Substring(16), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out low))
                return false;
            value = new Int128(high, low);
            return true;
        }

        /// <summary>
        /// The 16 little-endian bytes of the value; the constructor reads them back.
        /// </summary>
        public byte[] ToByteArray()
        {
            var bytes = new byte[16];
            BitConverter.GetBytes(low).CopyTo(bytes, 0);
            BitConverter.GetBytes(high).CopyTo(bytes, 8);
            return bytes;
        }

        public int CompareTo(Int128 other)
        {
            return high != other.high ? high.CompareTo(other.high) : low.CompareTo(other.low);
        }

        public override string ToString()
        {
            return high.ToString("x16") + low.ToString("x16");
        }

        public static bool operator <=(Int128 a, Int128 b) { return a.CompareTo(b) <= 0; }
        public static bool operator >=(Int128 a, Int128 b) { return a.CompareTo(b) >= 0; }
    }
}
