/*
 * A node in a tree of script commands, with a parent, children and a position in the script text.
 * Running a node against an ITerminal returns a string. Nodes can look up variables and values by
 * name and share a string repository.
 */
using System;
using System.Collections.Generic;

namespace NetworkManagement.Terminal.Scripting {
    public interface ICommand {
        string Name { get; set; }
        string Text { get; set; }
        bool ReturnsValue { get; }
        bool IsExecutable { get; }
        int Index { get; }
        int Length { get; }
        int GetOuterIndex();
        string Execute(ITerminal terminal);
        List<ICommand> Children { get; }
        ICommand Parent { get; set; }
        string Value { get; set; }
        RootCommand GetRoot();
        ICommand FindVariable(string name);
        string FindValue(string name);
        Dictionary<string, string> Repository { get; set; }
    }
}
