using System;
using CommonLib.Extensions;

namespace NetworkManagement.Terminal.Scripting
{
    /// <summary>
    /// Script representation of the send command.
    /// </summary>
    public class Send : BaseCommand, ICommand
    {
        private string cmd;

        public Send(ICommand command, string sendcommand) : base(command)
        {
            cmd = sendcommand.Trim();
            // Quotes are removed once, at parse time. A value starting with @ is kept and looked
            // up on each run.
            if (cmd.StartsWith("'") && cmd.EndsWith("'"))
            {
                cmd = cmd.Substring(1, cmd.Length - 2);
            }
        }

        /// <summary>
        /// The send command represents a send(...) command on a terminal.
        /// </summary>
        /// <param name="terminal"></param>
        /// <returns></returns>
        public override string Execute(ITerminal terminal)
        {
            // The variable resolves into a local, so each run reads its current value.
            string cmd = this.cmd;
            if (cmd.StartsWith("@"))
            {
                var p = FindVariable(cmd);
                if (p == null)
                {
                    throw new Exception(string.Format("Error at index {0}: Referenced variable {1} which does not exist wihtin the scope of this command.", this.GetOuterIndex(), this.cmd));
                }

                cmd = p.Value;
            }

            Console.WriteLine("send(\"{0}\")", cmd);
            // The terminal's reply, prompt included, is this command's value, so "@out =
            // send('show ver');" stores the full output.
            return terminal.Send(cmd);
        }
    }
}
