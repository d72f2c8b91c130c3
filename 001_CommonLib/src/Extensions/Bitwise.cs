using System.Collections;
using System.Linq;

namespace CommonLib.Extensions
{
    /// <summary>
    /// Provides bit-bashing methods for dealing with bits.
    /// </summary>
    public static class Bitwise
    {
        /// <summary>
        /// Subtracts one set of bits from another.
        /// </summary>
        /// <param name="valueA">The pattern of bits to start with.</param>
        /// <param name="valueB">The pattern of bits to subtract from A.</param>
        /// <returns>The subtracted BitArray.</returns>
        public static BitArray Subtract(this BitArray valueA, BitArray valueB)
        {
            // The result takes valueA's length, and any extra high bits in valueB are ignored.
            BitArray subtracted = new BitArray(valueA.Length);
            // Padding and Not() work on a copy, so the caller's valueB stays as it was.
            valueB = new BitArray(valueB);
            // make the lengths of the bits the same length by padding.
            if (valueA.Length > valueB.Length) valueB.Length = valueA.Length;
            var flipped = valueB.Not(); // get the inverted BitArray
            // valueA + ~valueB + 1: the first carry in is the +1 of the two's complement.
            var borrow = true;
            for (int i = 0; i < valueA.Length; ++i)
            {
                // Bit 0 is the least significant, so the borrow moves upward with i.
                var sBit = valueA[i]^flipped[i];
                var hold = valueA[i]&flipped[i];
                if (borrow)
                {
                    hold |= sBit;
                    sBit ^= borrow;
                }
                borrow = hold;
                subtracted.Set(i, sBit);
            }

            return subtracted;
        }

        /// <summary>
        /// Adds one set of bits to another.
        /// </summary>
        /// <param name="valueA">The pattern of bits to start with.</param>
        /// <param name="valueB">The pattern of bits to add.</param>
        /// <returns>The added bits.</returns>
        public static BitArray Add(this BitArray valueA, BitArray valueB)
        {
            // The result takes valueA's length; a carry out of the top bit is lost, so the sum
            // wraps.
            BitArray added = new BitArray(valueA.Length);
            valueB = new BitArray(valueB);
            // make the lengths of the bits the same length by padding.
            if (valueA.Length > valueB.Length) valueB.Length = valueA.Length;
            var carry = false;
            for (int i = 0; i < valueA.Length; ++i)
            {
                var sBit = valueA[i] ^ valueB[i];
                var hold = valueA[i] & valueB[i];
                if (carry)
                {
                    // With a carry in, the carry out is a&b or a^b, which is full-adder logic.
                    hold |= sBit;
                    sBit ^= carry;
                }
                carry = hold;
                added.Set(i, sBit);
            }
            return added;
        }
    }
}
