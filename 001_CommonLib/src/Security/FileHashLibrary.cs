using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CommonLib.Primitives;

namespace CommonLib.Security
{
    /// <summary>
    /// Holds MD5 hashes as 128-bit values in two sorted sets; sorted order fixes the order Save
    /// writes them in.
    /// </summary>
    public class FileHashLibrary
    {
        private SortedSet<Int128> knowngood;
        private SortedSet<Int128> knownbad;

        public enum HashResult
        {
            NOTSET = 0,
            KNOWNGOOD = 1,
            KNOWNBAD = 2,
            UNKOWN = 3,
            ERROR = 4
        }
        
        public FileHashLibrary()
        {
            knowngood = new SortedSet<Int128>();
            knownbad = new SortedSet<Int128>();
        }

        /// <summary>
        /// Checks a hash value against the library. The hash value is a hex string with
        /// or without dashes.
        /// </summary>
        /// <param name="hash"></param>
        public HashResult Find(string hash)
        {
            hash = hash.Replace("-", ""); // remove dashes for hex values.
            Int128 hashvalue = new Int128();
            // Unparseable input throws, so Find never returns ERROR or NOTSET.
            if (!Int128.TryParseHex(hash, out hashvalue))
            {
                throw new Exception("Invalid hash format.");
            }
            // Good is checked first, so a hash present in both sets reports KNOWNGOOD.
            if (knowngood.Contains(hashvalue))
            {
                return HashResult.KNOWNGOOD;
            }
            else if (knownbad.Contains(hashvalue))
            {
                return HashResult.KNOWNBAD;
            }
            return HashResult.UNKOWN;
        }

        /// <summary>
        /// Updates the hash library using a comma deliminated text file containing the MD5 hash value as a
        /// contiguous hex string, 32 characters long (4 bits per character), as the first value of each line.
        /// Lines whose first value is not 32 characters long are skipped. All hashes in the file are added
        /// to the list given by the definition type; UNKOWN throws an exception.
        /// </summary>
        /// <param name="filename"></param>
        public void Update(string filename, HashResult DefnitionType)
        {
            string hash;

            if (File.Exists(filename))
            {
                // Checked only once the file is found, so a missing file reports not-found even
                // for UNKOWN; NOTSET and ERROR read the file but import nothing.
                if (DefnitionType == HashResult.UNKOWN)
                {
                    throw new Exception(string.Format("Defnition file type '{0}' is not supported.", HashResult.UNKOWN));
                }
                using (TextReader reader = new StreamReader(filename))
                {
                    hash = "";
                    while ((hash = reader.ReadLine()) != null)
                    {
                        // Only the first comma field counts, trimmed; a blank line becomes empty
                        // and is skipped below.
                        hash = hash.Split(',')[0].Trim();
                        // 32 hex characters times 4 bits gives 128 bits, exactly one Int128.
                        if (hash.Length != 32) // MD5 hash * 4 bits/char
                        {
                            Console.WriteLine("Hash skipped '{0}', not valid", hash);
                            continue;
                        }
                        Int128 hashvalue = new Int128();
                        // A 32-character non-hex value aborts the import; hashes from earlier
                        // lines stay added.
                        if (!Int128.TryParseHex(hash, out hashvalue))
                        {
                            throw new Exception("Unable to parse hash value");
                        }
                        if (DefnitionType == HashResult.KNOWNGOOD)
                        {
                            if (!knowngood.Contains(hashvalue))
                            {
                                knowngood.Add(hashvalue);
                            }
                        }
                        else if (DefnitionType == HashResult.KNOWNBAD)
                        {
                            if (!knownbad.Contains(hashvalue))
                            {
                                knownbad.Add(hashvalue);
                            }
                        }
                    }
                }
                if (knowngood.Count > 0)
                {
                    Console.WriteLine("First {0}", knowngood.First().ToString());
                    Console.WriteLine("Last {0}", knowngood.Last().ToString());
                }
            }
            else
            {
                throw new Exception("Definition file not found.");
            }
        }

        /// <summary>
        /// Saves the current hash library to a file.
        /// </summary>
        /// <param name="filename"></param>
        public void Save(string filename)
        {
            // Layout: Int32 offset, then 16-byte good hashes, then 16-byte bad hashes.
            // FileMode.Create overwrites an existing file.
            using (BinaryWriter writer = new BinaryWriter(File.Open(filename, FileMode.Create)))
            {
                // Offset is the byte position where the bad block starts, header included: 3 good
                // hashes give 4 + 48 = 52.
                int index = sizeof(Int32); // 'good' hash and 'bad' hash are combined
                index += knowngood.Count * 16;
                writer.Write(index);
                foreach (Int128 item in knowngood)
                {
                    writer.Write(item.ToByteArray());
                }
                foreach (Int128 item in knownbad)
                {
                    writer.Write(item.ToByteArray());
                }
            }
        }

        /// <summary>
        /// Loads a file containing hash definitions.
        /// </summary>
        /// <param name="filename"></param>
        public void Load(string filename)
        {
            if (File.Exists(filename))
            {
                // Existing hashes are dropped before the file is checked, so a rejected file
                // leaves the library empty.
                knowngood = new SortedSet<Int128>();
                knownbad = new SortedSet<Int128>();
                using (BinaryReader reader = new BinaryReader(File.OpenRead(filename)))
                {
                    int index = 0;
                    int totalbytes = (int)reader.BaseStream.Length;
                    // The file must be the header plus whole 16-byte records.
                    if (totalbytes < sizeof(Int32) || (totalbytes- sizeof(Int32)) % 16 != 0)
                    {
                        throw new Exception("Invalid definition file.");
                    }
                    int secondindex = reader.ReadInt32();
                    index += sizeof(Int32); // first long
                    while (index < totalbytes)
                    {
                        Int128 hashvalue = new Int128(reader.ReadBytes(16));
                        index += 16;
                        // index is the end of the record just read. With offset 52, records ending
                        // at 20, 36 and 52 are good; 68 onward are bad.
                        if (index > secondindex) 
                        { // lets us store both good and bad together
                            knownbad.Add(hashvalue);
                        }
                        else
                        {
                            knowngood.Add(hashvalue);
                        }
                    }
                }
                if (knowngood.Count > 0)
                {
                    Console.WriteLine("First {0}", knowngood.First().ToString());
                    Console.WriteLine("Last {0}", knowngood.Last().ToString());
                }
            }
            else
            {
                throw new Exception(string.Format("Definition file '{0}' not found", filename));
            }
        }
    }
}
