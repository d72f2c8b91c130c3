using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CommonLib.Extensions
{
    /// <summary>
    /// Some basic utility methods for dealing with common string transformations.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Open a file and return the contents as a string.
        /// </summary>
        /// <param name="filename">The file to open.</param>
        /// <returns></returns>
        public static string OpenFile(this string value, string filename)
        {
            string output = "";
            using (TextReader tr = new StreamReader(filename))
            {
                output = tr.ReadToEnd();
                tr.Close();
            }
            return output;
        }

        /// <summary>
        /// Write a string to the disk.
        /// </summary>
        /// <param name="filename">Location to save the string to.</param>
        /// <param name="append">Whether or not to append onto the end of the file, or to overwrite.</param>
        public static void WriteFile(this string value, string filename, bool append=false)
        {
            using (TextWriter tw = new StreamWriter(filename, append))
            {
                tw.Write(value);
                tw.Close();
            }
        }

        /// <summary>
        /// Do a string contains operation, but with case insensitivity.
        /// </summary>
        /// <param name="source">The string to search</param>
        /// <param name="toCheck">The string to search for.</param>
        /// <param name="comp">The style of string comparison.</param>
        /// <returns></returns>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// Convert the current object from the serialized form to an object.
        /// </summary>
        /// <param name="value">The serialized object.</param>
        /// <param name="target">The target of the deserialization.</param>
        public static void Deserialize<T>(this string value, ref T target)
        {
            // The runtime type of target picks the serializer, so target must not be null on
            // entry.
            XmlSerializer serializer = new XmlSerializer(target.GetType());
            StringReader sRead = new StringReader(value);
            // A null resolver stops the reader from fetching external entities or DTDs.
            XmlReader reader = new XmlTextReader(sRead) { XmlResolver = null };
            // ChangeType needs the result to be T or IConvertible.
            target = (T)Convert.ChangeType(serializer.Deserialize(reader), typeof(T));
        }

        /// <summary>
        /// Serialize an object into a string.
        /// </summary>
        /// <typeparam name="T">The type of the object being serialized.</typeparam>
        /// <param name="serialize">The object to serialize.</param>
        /// <returns></returns>
        public static string Serialize<T>(this string value, T serialize)
        {
            // The static type T is used, so a derived instance passed as a base T is not expected
            // by this serializer.
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringWriter sw = new StringWriter();
            serializer.Serialize(sw, serialize);
            return sw.ToString();
        }

        /// <summary>
        /// Hash a string into an MD5 hash and return it.
        /// </summary>
        /// <remarks>
        /// Via: http://msdn.microsoft.com/en-us/library/system.security.cryptography.md5.aspx
        /// </remarks>
        /// <param name="input">The input string to hash</param>
        /// <returns>An MD5 hash of a string.</returns>
        public static string MD5Hash(this string input)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            Byte[] data = Encoding.UTF8.GetBytes(input);
            // UTF-8 gives ASCII text the same bytes as ASCII, so its hash stays the same, and
            // gives every other character bytes of its own.
            Byte[] hash = md5Hasher.ComputeHash(data);

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so 16 bytes make 32 characters.
                sBuilder.Append(hash[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
       }

        /// <summary>
        /// Hash a string into an MD5 hash, then convert the hash into a GUID and return it.
        /// </summary>
        /// <remarks>
        /// Via: http://msdn.microsoft.com/en-us/library/system.security.cryptography.md5.aspx
        /// </remarks>
        /// <param name="input">The input string to hash</param>
        /// <returns>A GUID hash of a string.</returns>
        public static string GUIDHash(this string input)
        {
            // hash the input in md5
            string md5 = MD5Hash(input);
            // create a GUID from the md5string
            return string.Format("{0}-{1}-{2}-{3}-{4}", md5.Substring(0, 8), md5.Substring(8, 4),
                md5.Substring(12, 4), md5.Substring(16, 4), md5.Substring(20, 12));
        }

        /// <summary>
        /// An overload of string.Split() to deal with stanzas that would otherwise be incorrectly separated by a delimiter.
        /// </summary>
        /// <param name="value">The string value to split.</param>
        /// <param name="delimiter">The character to split on.</param>
        /// <param name="openStanzaChars">The characters that open a stanza.</param>
        /// <param name="closeStanzaChars">The characters that close a matching stanza.</param>
        /// <returns>An array of split strings.</returns>
        public static string[] Split(this string value, char delimiter, string openStanzaChars, string closeStanzaChars)
        {
            // Open and close characters pair up by position, so "([" goes with ")]".
            if (openStanzaChars.Length != closeStanzaChars.Length) throw new Exception("Split failed, there must be the same number of characters in the open and close stanza values.");

            var output = new List<string>();
            var openStanza = openStanzaChars.ToCharArray();
            var closeStanza = closeStanzaChars.ToCharArray();

            StringBuilder current = new StringBuilder();
            for (int i = 0; i < value.Length; ++i)
            {
                // Ordinary characters are added to the current piece as they are read.
                if (value[i] != delimiter && !openStanzaChars.Contains(value[i]))
                    current.Append(value[i]);
                else if (openStanzaChars.Contains(value[i]))
                {
                    char openChar = value[i];
                    char closeChar = closeStanzaChars[openStanzaChars.IndexOf(value[i])];

                    // Delimiters inside the stanza are kept; the stanza includes its open and
                    // close characters.
                    var stanza = value.Substring(i).GetStanza(openChar, closeChar, '\\');
                    // An unclosed stanza throws, and the message shows a slice of text starting up
                    // to 10 characters before it.
                    if (string.IsNullOrEmpty(stanza)) throw new Exception(string.Format("{0} found without closing stanza: {1}", value.Substring(i, 1), value.Substring(System.Math.Max(0, i - 10), System.Math.Min(20, value.Length - System.Math.Max(0, i - 10)))));
                    current.Append(stanza);
                    // The loop's ++i then steps past the closing character.
                    i += stanza.Length - 1;
                }
                else if (value[i] == delimiter)
                {
                    // Pieces are trimmed, and empty pieces are kept, so "a,,b" gives three parts.
                    output.Add(current.ToString().Trim());
                    current.Clear();
                }
            }
            // add the rest
            output.Add(current.ToString().Trim());

            return output.ToArray();
        }

        /// <summary>
        /// Gets a stanza from a string.
        /// </summary>
        /// <param name="value">The string value to search.</param>
        /// <param name="openChar">The opening character for the stanza.</param>
        /// <param name="closeChar">The closing character for the stanza.</param>
        /// <param name="escape">The character that escapes the stanza contents.</param>
        /// <returns>An extracted stanza.</returns>
        public static string GetStanza(this string value, char openChar, char closeChar, char escape='\\')
        {
            int i = 0;
            var prev = new char();
            int opens = 0, closes = 0;
            StringBuilder stanza = new StringBuilder();
            // find the first occurrence of the open character
            while (i < value.Length)
            {
                // When open and close are the same, as with quotes, the first hit opens and the
                // next one closes, and escapes are not checked.
                if (openChar != closeChar && value[i] == openChar && prev != escape || value[i] == closeChar && openChar == closeChar && opens == 0)
                    opens++;
                else if (openChar != closeChar && value[i] == closeChar && prev != escape || value[i] == closeChar && openChar == closeChar && closes == 0)
                    closes++;
                // Text before the first open character is skipped, and nesting counts up opens
                // against closes.
                if (opens > 0)
                    stanza.Append(value[i]);
                if (opens > 0 && opens == closes)
                    return stanza.ToString();
                prev = value[i];
                i++;
            }
            // An empty result means there was no balanced stanza.
            return "";
        }
    }
}
