/*
 * Represents an @name in a script. With children it is an assignment whose value is the
 * concatenated output of those children; without children it is a reference that reads the nearest
 * assigned Variable in scope.
 */
using System;
using System.Linq;
using System.Text;

namespace NetworkManagement.Terminal.Scripting
{
    public class Variable : BaseCommand, ICommand
    {
        /// <summary>
        /// A list of words that are associated with a special meaning and can't be used a variable name.
        /// </summary>
        public static string[] ReservedWords = new string[]
        {
            "@parent",
            "@device",
            "@application",                       
        };

        public Variable(ICommand command, string name) : base(command) 
        {
            // Only exact names are refused, compared in lower case: "@Device" throws, but
            // "@device.hostname" does not.
            if (ReservedWords.Contains(name.ToLower()))
            {
                throw new Exception(name + " is a reserved variable name, you can not use it for a variable.");
            }

            // Set the name.
            this.Name = name;
            this.Text = name;
            // Binding happens at construction, so a re-assignment links to an earlier assignment
            // already in scope, and Value then reads and writes through it.
            this.Reference = command.FindVariable(name) as Variable;
        }

        public override string Execute(ITerminal terminal)
        {
            if (children.Count == 0)
            {
                // The search starts at the parent and gives an empty string when nothing is found.
                var p = parent.FindVariable(Name);
                if (p != null)
                {
                    return p.Value;
                }

                return "";
            }
            else
            {
                var builder = new StringBuilder();
                foreach (var command in Children)
                {
                    builder.Append(command.Execute(terminal));
                }

                Value = builder.ToString();
                Console.WriteLine("{0} = \"{1}\"", Name, Value);
                
                return Value;
            }
        }

        public Variable Reference { get; set; }
    }
}
