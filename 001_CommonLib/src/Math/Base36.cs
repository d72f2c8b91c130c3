using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLib.Math
{
    /// <summary>
    /// Functions for encoding an integer as a base36 string
    /// </summary>
    public static class Base36
    {
        private const string CharList = "0123456789abcdefghijklmnopqrstuvwxyz";

        /// <summary>
        /// Encode a long int as a base36 string
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string Encode(long input)
        {
            // Only non-negative values are accepted; digits 0-9 then a-z give 36 symbols.
            if (input < 0)
                throw new ArgumentOutOfRangeException("input", input, "input cannot be negative");

            char[] clistarr = CharList.ToCharArray();
            var result = new Stack<char>();
            // The loop runs at least once, so Encode(0) returns "0".
            do
            {
                // Digits come out least significant first; the stack reverses them, e.g. 71 gives
                // z then 1, read back as "1z".
                result.Push(clistarr[input % 36]);
                input /= 36;
            } while (input != 0);
            return new string(result.ToArray());
        }

        /// <summary>
        /// Decode a base36 encoded string to a long int
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static long Decode(string input)
        {
            // Input is lower-cased so "1Z" and "1z" both decode to 71 (1*36 + 35).
            var reversed = input.ToLower().Reverse();
            long result = 0;
            int pos = 0;
            foreach (char c in reversed)
            {
                // A character outside the symbol list (IndexOf -1) is refused.
                if (CharList.IndexOf(c) < 0)
                    throw new ArgumentException("input contains a character that is not base36", "input");
                result += CharList.IndexOf(c) * (long)System.Math.Pow(36, pos);
                pos++;
            }
            return result;
        }
    }
}
