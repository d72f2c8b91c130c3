/*
 * Top of a parsed script tree, carrying the script text, the data model and the device that
 * @device lookups reach through GetRoot.
 */
using System.Text;

namespace NetworkManagement.Terminal.Scripting
{
    public class RootCommand : BaseCommand, ICommand
    {
        private string regex;
        private string inputvalue;

        public RootCommand(string script, GhostDBEntities model, Device device) : base(null)
        {
            this.Text = script;
            this.Name = "Root";
            this.Model = model;
            this.CurrentDevice = device;
        }

        public override string Execute(ITerminal terminal)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var command in children)
            {
                // Each top-level command runs in parse order, and its output is followed by a line
                // break.
                builder.AppendLine(command.Execute(terminal));
            }

            return builder.ToString();
        }

        public GhostDBEntities Model { get; set; }
        public Device CurrentDevice { get; set; }
    }
}
