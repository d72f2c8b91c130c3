/*
 * Implements ifmatch(input, pattern). The constructor splits the two arguments and strips quotes
 * from literals. Execute resolves any @variables at run time, tests the pattern case-insensitively
 * against the input, and runs the children only on a match. The children are the commands inside
 * the braced block, attached by CommandFactory.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using CommonLib.Extensions;

namespace NetworkManagement.Terminal.Scripting
{
    public class IfMatch : BaseCommand, ICommand
    {
        private string regex;
        private string inputvalue;

        public IfMatch(ICommand command, string arguments) : base(command)
        {
            // The call passes single quotes as delimiters, the same pattern CommandFactory uses
            // for its quote-aware '+' split.
            var parts = CommonLib.Extensions.Strings.Split(arguments, ',', "'", "'");
            if (parts.Length != 2)
            {
                throw new Exception(string.Format("IfMatch error index {0}: Command requires two arguements.", GetOuterIndex()));
            }

            // The first argument is the input and the second is the pattern; each must start with
            // a quote or '@'.
            regex = parts[1];
            inputvalue = parts[0];

            // regex and input value must be literals or variables.
            if (!regex.StartsWith("'") && !regex.StartsWith("@"))
            {
                throw new Exception("Parameter 1 of IfMatch must be a literal string or variable.");
            }
            else
            {
                //regex & inputvalue was a literal so strip the single quotes surrounding them out.
                if (regex.StartsWith("'") && regex.EndsWith("'"))
                {
                    // Only text wrapped in quotes at both ends is unwrapped, so "'up'" becomes
                    // "up".
                    regex = regex.Substring(1, regex.Length - 2);
                }
            }

            if (!inputvalue.StartsWith("'") && !inputvalue.StartsWith("@"))
            {
                throw new Exception("Parameter 2 of IfMatch must be a literal string or variable.");
            }
            else
            {
                if (inputvalue.StartsWith("'") && inputvalue.EndsWith("'"))
                {
                    inputvalue = inputvalue.Substring(1, inputvalue.Length - 2);
                }
            }
        }

        /// <summary>
        /// Execute the IfMatch command.  If the regular expression matches the inputvalue then the children are added to the return string, otherwise
        /// an empty string is returned.
        /// </summary>
        /// <param name="terminal"></param>
        /// <returns></returns>
        public override string Execute(ITerminal terminal)
        {
            // Variables resolve into locals, so each run reads their current values.
            string regex = this.regex, inputvalue = this.inputvalue;
            // Lookups climb the scope chain through FindVariable; a name with no assigned Variable
            // in scope throws with the command's outer index.
            if (regex.StartsWith("@"))
            {
                var c = FindVariable(regex);
                if (c == null)
                {
                    throw new Exception(string.Format("Error at index {0}: Referenced variable {1} which does not exist wihtin the scope of this command.", GetOuterIndex(), regex));
                }
                regex = c.Value;
            }

            if (inputvalue.StartsWith("@"))
            {
                var c = FindVariable(inputvalue);
                if (c == null)
                {
                    throw new Exception(string.Format("Error at index {0}: Referenced variable {1} which does not exist wihtin the scope of this command.", GetOuterIndex(), inputvalue));
                }
                inputvalue = c.Value;
            }

            var builder = new StringBuilder();

            bool value = false;
            Console.WriteLine("{0}(\"{1}\", \"{2}\")", "ifmatch", inputvalue, regex);
            try
            {
                // A bad pattern throws here and is replaced by a message naming the pattern; the
                // original exception is not attached.
                value = Regex.IsMatch(inputvalue, regex, RegexOptions.IgnoreCase);
            }
            catch (Exception)
            {
                throw new Exception(string.Format("IfMatch at index {1} contained an invalid regular expression that failed execution: {0}.", regex, this.GetOuterIndex()));
            }            

            // Children run in order, and each child's output is followed by a line break.
            if (value)
            {
                foreach (var command in children)
                {
                    builder.AppendLine(command.Execute(terminal));
                }
            } 
            
            // Without a match the result is an empty string and no child runs, so no Send inside
            // the block reaches the terminal.
            return builder.ToString();
        }
    }
}
