using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

namespace CommonLib.CommandLine
{
    /// <summary>
    /// Parses switches into a case-insensitive lookup; a switch with no value maps to "true", and
    /// the first occurrence of a repeated switch wins.
    /// </summary>
    public class Arguments
    {
        /// <summary>
        /// StringDictionary lowercases keys, so "-Debug" and "-debug" are the same entry.
        /// </summary>
        StringDictionary Parameters;

        [DllImport("shell32.dll", SetLastError = true)]
        static extern IntPtr CommandLineToArgvW(
            [MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

        public static string[] ParseArguments(string arguments)
        {
            int argc;
            // Splits the string with the Windows shell's own quoting rules, so quoted spaces
            // survive as one argument.
            var argv = CommandLineToArgvW(arguments, out argc);
            // A zero pointer means the call failed; Win32Exception picks up the last error because
            // SetLastError is set.
            if (argv == IntPtr.Zero)
                throw new System.ComponentModel.Win32Exception();
            try
            {
                var args = new string[argc];
                for (var i = 0; i < args.Length; i++)
                {
                    // argv is a native array of pointers, so entry i sits at i * pointer size, 4
                    // or 8 bytes.
                    var p = Marshal.ReadIntPtr(argv, i * IntPtr.Size);
                    args[i] = Marshal.PtrToStringUni(p);
                }

                return args;
            }
            finally
            {
                // The block returned by CommandLineToArgvW is released here in every case,
                // including when a read throws.
                Marshal.FreeHGlobal(argv);
            }
        }

        public Arguments(string Args) : this(ParseArguments(Args))
        {
        }

        // Retrieve a parameter value if it exists 
        public string this[string Param]
        {
            get
            {
                return (Parameters[Param]);
            }
        }

        // Constructor
        public Arguments(string[] Args)
        {
            Parameters = new StringDictionary();
            // Splits off a leading "-", "--" or "/" and, after such a switch only, the first "=" or
            // ":"; with a count of 3, "/a:b:c" gives "", "a", "b:c", so later colons stay in the
            // value, and a separate value such as "C:\x" stays whole.
            Regex Splitter = new Regex(@"^-{1,2}|^/|(?<=^[-/][^=:]*)[=:]",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            // Strips one optional quote at each end; the ends need not match, so "'x" also becomes
            // "x".
            Regex Remover = new Regex(@"^['""]?(.*?)['""]?$",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);

            string Parameter = null;
            string[] Parts;

            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value(",'))
            // Examples: 
            // -param1 value1 --param2 /param3:"Test-:-work" 
            //   /param4=happy -param5 '--=nice=--'
            foreach (string Txt in Args)
            {
                // Look for new parameters (-,/ or --) and a
                // possible enclosed value (=,:)
                Parts = Splitter.Split(Txt, 3);

                // One part is a bare value, two is a switch alone, three is a switch with an
                // inline value.
                switch (Parts.Length)
                {
                    // Found a value (for the last parameter 
                    // found (space separator))
                    case 1:
                        // A bare value with no pending switch is dropped.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter))
                            {
                                Parts[0] =
                                    Remover.Replace(Parts[0], "$1");

                                Parameters.Add(Parameter, Parts[0]);
                            }
                            Parameter = null;
                        }
                        // else Error: no parameter waiting for a value (skipped)
                        break;

                    // Found just a parameter
                    case 2:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter)) 
                                Parameters.Add(Parameter, "true");
                        }
                        // The switch is held until the next token shows whether it takes a value.
                        Parameter = Parts[1];
                        break;

                    // Parameter with enclosed value
                    case 3:
                        // The last parameter is still waiting. 
                        // With no value, set it to true.
                        if (Parameter != null)
                        {
                            if (!Parameters.ContainsKey(Parameter)) 
                                Parameters.Add(Parameter, "true");
                        }

                        // Any earlier pending switch was settled above, so this one starts fresh
                        // and is cleared once its value is stored.
                        Parameter = Parts[1];

                        // Remove possible enclosing characters (",')
                        if (!Parameters.ContainsKey(Parameter))
                        {
                            Parts[2] = Remover.Replace(Parts[2], "$1");
                            Parameters.Add(Parameter, Parts[2]);
                        }

                        Parameter = null;
                        break;
                }
            }
            // In case a parameter is still waiting
            if (Parameter != null)
            {
                // A trailing switch with nothing after it is a flag and gets "true".
                if (!Parameters.ContainsKey(Parameter)) 
                    Parameters.Add(Parameter, "true");
            }
        }
    }
}
