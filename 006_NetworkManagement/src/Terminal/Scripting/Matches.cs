using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NetworkManagement.Terminal.Scripting
{
    /// <summary>
    /// Executes children for each instance the regular expression matches the target text.
    /// For each match, a set of named repositories is created with the name group0, group1, group2, ... reflecting the capture groups defined in the regular expression.
    /// </summary>
    public class Matches : BaseCommand, ICommand
    {
        private string regex;
        private string inputvalue;
        private int capturegroup;

        public Matches(ICommand command, string arguments) : base(command) 
        {
            // Same argument form as Match. A third argument must parse as an integer.
            var parts = CommonLib.Extensions.Strings.Split(arguments, ',', "'", "'");
            if (parts.Length != 2 && parts.Length != 3)
            {
                throw new Exception(string.Format("Match error index {0}: Command requires three arguements.", this.GetOuterIndex()));
            }

            if (parts.Length == 3 && !int.TryParse(parts[2], out capturegroup))
            {
                throw new Exception(string.Format("Match error index {0}: Third argument is not an integer.", this.GetOuterIndex()));
            }

            capturegroup = 0;
            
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
        /// The Matches function returns one value for each time the regular expression matches the data provided.
        /// </summary>
        /// <param name="terminal"></param>
        /// <returns></returns>
        public override string Execute(ITerminal terminal)
        {
            // Variables resolve into locals, so each run reads their current values.
            string regex = this.regex, inputvalue = this.inputvalue;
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

            Console.WriteLine("{0}(\"{1}\", \"{2}\")", "matches", inputvalue, regex);            
            try
            {
                StringBuilder builder = new StringBuilder();
                // Matches are processed in order. Zero matches return "".
                foreach (System.Text.RegularExpressions.Match match in Regex.Matches(inputvalue, regex, RegexOptions.IgnoreCase))
                {
                    // A fresh Repository per match holds group0 (the whole match) up to groupN,
                    // which children read as @parent.group1 and so on. After the loop it keeps the
                    // last match's groups.
                    this.Repository = new Dictionary<string, string>();
                    for (int i = 0; i < match.Groups.Count; i++)
	                {
                        // null isn't legal value in repository
                        string value = (match.Groups[i].Value == null) ? "" : match.Groups[i].Value;                        
                        // Add throws on a duplicate key. The keys stay unique because each
                        // dictionary is new and i only increases.
                        this.Repository.Add(string.Format("group{0}", i), value);                        
	                }

                    foreach (var child in Children)
                    {
                        // Child outputs are joined with nothing between them, unlike IfMatch and
                        // RootCommand, which add line breaks.
                        builder.Append(child.Execute(terminal));
                    }
                }

                return builder.ToString();
            }
            catch(Exception)
            {
                // This catch also wraps failures raised by children, so their errors are reported
                // as a regex problem at this position.
                throw new Exception(string.Format("Match at index {1} contained an invalid regular expression or referenced a capture group that doesn't exist: {0}.", regex, this.GetOuterIndex()));
            }
        }
    }
}
