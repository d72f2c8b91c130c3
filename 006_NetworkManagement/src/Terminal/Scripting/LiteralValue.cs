/*
 * Holds a quoted script constant: Text keeps the trimmed source such as "'abc'", Value holds the
 * unwrapped "abc", and Execute returns Value without touching the terminal.
 */
using System;
using CommonLib.Extensions;

namespace NetworkManagement.Terminal.Scripting
{
    public class LiteralValue : BaseCommand, ICommand
    {
        public LiteralValue(ICommand command, string value) : base(command)
        {
            this.Value = value.Trim();
            this.Text = this.Value;
            if (this.Value.StartsWith("'") && this.Value.EndsWith("'"))
            {
                this.Value = this.Value.Substring(1, this.Value.Length -2);
            }
        }

        public override string Execute(ITerminal terminal)
        {
            return this.Value;
        }
    }
}
