/*
 * Base class for the script engine's command tree, plus the parser that builds it. CommandFactory
 * walks the script text, hands each statement or block header to ParseCommand, and attaches the
 * resulting nodes to a root, recursing for braced blocks. Every node keeps its parent, its
 * children and a string Repository. FindVariable, FindValue and GetRoot climb the parent chain, so
 * a node needs its parent set before it looks anything up, which Variable does in its constructor.
 * Derived classes supply Execute.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NetworkManagement.Terminal.Scripting
{
    public abstract class BaseCommand : ICommand
    {
        private string name;
        private string _text;
        protected bool returnsValue;
        protected bool isExecutable;
        protected List<ICommand> children;
        protected int index;
        protected int length;
        protected ICommand parent;
        private string value;

        public abstract string Execute(ITerminal terminal);

        public BaseCommand(ICommand parent)
        {
            this.parent = parent;
            this.returnsValue = true;
            this.isExecutable = true;
            this._text = "";            
            this.children = new List<ICommand>();
            // Starts empty; Matches replaces it with group0, group1 and so on for each match, and
            // FindValue and @parent lookups read it.
            this.Repository = new Dictionary<string, string>();
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        public bool ReturnsValue
        {
            get
            {
                return this.returnsValue;
            }
        }

        public bool IsExecutable
        {
            get
            {
                return this.isExecutable;
            }
        }

        public List<ICommand> Children
        {
            get
            {
                return this.children;
            }
        }

        public Dictionary<string, string> Repository { get; set; }

        /// <summary>
        /// Index in the script where the command is found.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// Length of the command text.
        /// </summary>
        public int Length
        {
            get
            {
                return this.length;
            }
        }

        public ICommand Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// The value of this command.
        /// </summary>
        public string Value
        {
            get
            {
                // A Variable that re-assigns a name already assigned in scope forwards reads to
                // that earlier Variable, so every use of the name sees the latest assigned string.
                if (this is Variable && ((Variable)this).Reference != null)
                {
                    return ((Variable)this).Reference.Value;
                }

                return this.value;
            }
            set
            {
                // Writes go to the referenced Variable and also to this node's own field, keeping
                // both in step.
                if (this is Variable && ((Variable)this).Reference != null)
                {
                    ((Variable)this).Reference.Value = value;
                }

                this.value = value;
            }
        }

        public ICommand FindVariable(string name)
        {
            // @parent.<key> reads the key from the parent's Repository with brackets removed, so
            // "@parent.[group1]" looks up "group1" and yields a temporary Variable holding its
            // value. A name without a dot returns null. A key the parent lacks falls through to
            // the search below, which passes the same name upward so the next level checks its own
            // parent's Repository.
            if (name.ToLower().StartsWith("@parent"))
            {
                if (!name.Contains("."))
                {
                    return null;
                }

                string key = name.Split('.')[1].Replace("[", "").Replace("]", ""); //treat as literal value, don't evaluate                
                if (this.parent != null && this.parent.Repository.ContainsKey(key))
                {
                    return new Variable(this, "") { Value = this.parent.Repository[key] };
                }               
            }
            else if (name.ToLower().StartsWith("@device"))
            {
                // @device.hostname and @device.ipaddress read the root's CurrentDevice; any other
                // field gives an empty string, and no root or no dot gives null.
                var root = GetRoot();
                if (root != null && name.Contains("."))
                {
                    string value = "";
                    switch (name.Split('.')[1].ToLower())
                    {
                        case "hostname":
                            value = root.CurrentDevice.dvcHostname;
                            break;
                        case "ipaddress":
                            value = root.CurrentDevice.dvcIPAddress;
                            break;
                        default:
                            value = "";
                            break;
                    }
                    return new Variable(this, "") { Value = value, };
                }

                // Invalid request so return null.
                return null;
            }

            foreach (var command in this.Children)
            {
                // Only child Variables that have children count, meaning assignments rather than
                // bare references. Names compare case-insensitively, and the first hit in child
                // order wins before the search moves to the parent.
                if (command is Variable && command.Name.ToLower() == name.ToLower() && command.Children.Count > 0)
                {
                    return command;
                }
            }

            if (this.parent != null)
            {
                return this.parent.FindVariable(name);
            }

            return null;
        }

        public string FindValue(string name)
        {
            // Checks this node's Repository and then each ancestor's by exact key, returning an
            // empty string when no level has it.
            if (Repository.ContainsKey(name))
            {
                return Repository[name];
            }

            if (parent != null)
            {
                return parent.FindValue(name);
            }

            return "";
        }

        public RootCommand GetRoot()
        {
            // Climbs parents until a RootCommand is found; a tree without one gives null.
            if (this is RootCommand)
            {
                return this as RootCommand;
            }
            else if (parent != null)
            {
                return parent.GetRoot();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the absolute position of this command in the script.
        /// </summary>
        /// <returns></returns>
        public int GetOuterIndex()
        {
            // The absolute position is the sum of index over this node and every ancestor.
            if (this.parent == null)
            {
                return this.index;
            }
            else
            {
                return this.index + parent.GetOuterIndex();
            }
        }

        /// <summary>
        /// Factory method creates a single instance of a command derrived from the command string.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static ICommand ParseCommand(string command, ICommand parent)
        {
            // Checked in order: a leading '@' makes a Variable, text wrapped in single quotes
            // makes a LiteralValue, and anything else must have the form name(args). For
            // "send('show ver')" the regex yields "send" and "'show ver'"; the greedy group runs
            // to the last ')', and empty parentheses or an unknown name end in "Invalid command".
            command = command.Trim();
            if (command.StartsWith("@"))
            {
                return new Variable(parent, command);
            }
            else if ((command.StartsWith("'") && command.EndsWith("'")))
            {
                return new LiteralValue(parent, command);
            }
            else
            {
                // Parse commads.
                var match = Regex.Match(command, @"(\w+)\(([\s\S]+)\)");
                if (match.Success)
                {
                    switch (match.Groups[1].Value.ToLower())
                    {
                        case "send":
                            return new Send(parent, match.Groups[2].Value);                            
                        case "ifmatch":
                            return new IfMatch(parent, match.Groups[2].Value);
                        case "match":
                            return new Match(parent, match.Groups[2].Value);
                        case "matches":
                            return new Matches(parent, match.Groups[2].Value);
                    }
                }

                throw new Exception("Invalid command: " + command);
            }
        }

        /// <summary>
        /// Parses a script into an object tree that can be executed.
        /// </summary>
        /// <param name="script"></param>
        /// <returns></returns>
        public static ICommand CommandFactory(string script, ref ICommand root)
        {
            try
            {
                // Characters collect in text until ';' closes a statement or '{' opens a block;
                // text left after the last ';' or block is dropped when the loop ends.
                var text = new StringBuilder();
                for (int index = 0; index < script.Length; index++)
                {
                    var c = script[index];

                    // Ends an assignment statement
                    if (c == ';')
                    {
                        // parts[0] is the target. With exactly two parts, the right side is split
                        // on '+' and each piece becomes a child of the target, so "@v = 'a' + @w;"
                        // gives @v with a LiteralValue child and a Variable child. A statement
                        // without '=' is added with no children.
                        var parts = CommonLib.Extensions.Strings.Split(text.ToString(), '=', @"'(", @"')");
                        var cmd = ParseCommand(parts[0], root);
                        if (parts.Length == 2)
                        {
                            foreach (string part in CommonLib.Extensions.Strings.Split(parts[1], '+', @"'", @"'")) //split on concat, but ignore stuff between quotes                    
                            {
                                (cmd as ICommand).Children.Add(BaseCommand.ParseCommand(part, cmd));
                            }
                        }

                        root.Children.Add(cmd);
                        text.Clear();
                    }

                    // Nested commands...
                    else if (c == '{')
                    {
                        // GetStanza returns the block starting at this brace, braces included. The
                        // text before '{' becomes the block's node, the inside is parsed
                        // recursively with that node as root, and index moves onto the closing
                        // brace so the loop's increment resumes just after it.
                        var nested = CommonLib.Extensions.Strings.GetStanza(script.Substring(index), '{', '}', '\\');
                        if (string.IsNullOrEmpty(nested))
                        {
                            // An empty stanza means the brace is never closed.
                            throw new Exception("Open '{' bracket at index " + index + " without closing '}'.");
                        }

                        var node = BaseCommand.ParseCommand(text.ToString(), (ICommand)root);
                        var cmd = CommandFactory(nested.Substring(1, nested.Length - 2).Trim(), ref node);
                        root.Children.Add(cmd);
                        index += nested.Length - 1;
                        text.Clear();
                    }
                    else
                    {
                        text.Append(c);
                    }
                }

                return root;
            }
            catch (Exception ex)
            {
                // Blocks are parsed by recursive calls that each wrap errors, so a failure inside
                // two nested blocks reaches the caller with this prefix three times.
                throw new Exception("Failed to parse script: " + ex.Message, ex);
            }
        }
    }
}
