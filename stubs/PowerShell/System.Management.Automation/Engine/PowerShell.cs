// Stand-in for Windows PowerShell's engine: the PowerShell API that builds statements of commands and scripts
// and runs them in a runspace. Each command runs through CommandRegistry; output flows from one pipeline
// element to the next. A script is no script language here: its statements (split at ';' and line breaks) are
// either an assignment to a variable of a literal ($ErrorActionPreference = 'Stop') or of what a command writes
// ($group = Get-Thing -Id 1), or a registered command with literal, $variable, -Named or positional arguments.
// A script that is one filter definition defines a function in the runspace instead (see ScriptFilter).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Text;

namespace System.Management.Automation
{
    public class PSDataCollection<T> : Collection<T>
    {
    }

    public sealed class PSDataStreams
    {
        public PSDataCollection<ErrorRecord> Error { get; } = new PSDataCollection<ErrorRecord>();
        public PSDataCollection<WarningRecord> Warning { get; } = new PSDataCollection<WarningRecord>();
    }

    public sealed class PowerShell : IDisposable
    {
        private sealed class Element
        {
            public string Text;
            public bool IsScript;
            public Dictionary<string, object> Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        private struct Token
        {
            public string Text;
            public bool Quoted;
        }

        /// <summary>Carries the exception Invoke ends with past the error handling of statements.</summary>
        private sealed class Terminating : Exception
        {
            public Terminating(Exception error) { Error = error; }
            public Exception Error { get; }
        }

        private readonly List<List<Element>> statements = new List<List<Element>> { new List<Element>() };
        private Runspace runspace;

        private PowerShell() { }

        public static PowerShell Create() => new PowerShell();

        public Runspace Runspace { get; set; }

        public PSDataStreams Streams { get; } = new PSDataStreams();

        public PowerShell AddCommand(string cmdlet) => Add(new Element { Text = cmdlet });

        public PowerShell AddScript(string script) => Add(new Element { Text = script, IsScript = true });

        /// <summary>Binds to the command or script added last; a script sees its parameters as variables.</summary>
        public PowerShell AddParameter(string parameterName, object value)
        {
            var last = statements.Last().LastOrDefault() ?? throw new InvalidOperationException("A command is required to add a parameter. A command must be added to the PowerShell instance before adding a parameter.");
            last.Parameters[parameterName] = value;
            return this;
        }

        public PowerShell AddParameters(IDictionary parameters)
        {
            foreach (DictionaryEntry parameter in parameters)
                AddParameter((string)parameter.Key, parameter.Value);
            return this;
        }

        public PowerShell AddStatement()
        {
            statements.Add(new List<Element>());
            return this;
        }

        /// <summary>
        /// Runs the statements in order. A failing statement writes an error record and the next one runs;
        /// with $ErrorActionPreference 'Stop' the first error ends Invoke instead. An added command that is not
        /// registered ends Invoke with CommandNotFoundException. On a remote runspace Invoke ends in RemoteException.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            runspace = Runspace;
            if (runspace == null)
            {
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();
            }
            if (!runspace.IsOpen)
                throw new InvalidRunspaceStateException("Cannot perform operation because the runspace is not in the 'Opened' state.");

            var output = new Collection<PSObject>();
            try
            {
                foreach (var statement in statements.Where(s => s.Count > 0))
                {
                    var missing = statement.FirstOrDefault(e => !e.IsScript && CommandRegistry.Find(e.Text) == null && !runspace.Functions.ContainsKey(e.Text));
                    if (missing != null)
                        throw new Terminating(new CommandNotFoundException(missing.Text));
                    try
                    {
                        foreach (var item in RunPipeline(statement))
                            output.Add(item == null ? null : PSObject.AsPSObject(item));
                    }
                    catch (Exception ex) when (!(ex is Terminating))
                    {
                        WriteError(ToErrorRecord(ex, statement[0].Text));
                    }
                }
            }
            catch (Terminating stop)
            {
                if (runspace.ConnectionInfo == null)
                    throw stop.Error;
                var record = (stop.Error as RuntimeException)?.ErrorRecord ?? ToErrorRecord(stop.Error, null);
                throw new RemoteException(stop.Error.Message, stop.Error, record);
            }
            return output;
        }

        /// <summary>
        /// Does nothing in this stub, while PowerShell's Dispose releases the instance, and later
        /// calls on it throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }

        private PowerShell Add(Element element)
        {
            statements.Last().Add(element);
            return this;
        }

        /// <summary>The first element runs once; a command after it runs once per object piped in, a script once.</summary>
        private List<object> RunPipeline(List<Element> pipeline)
        {
            List<object> input = null;
            // A command after the first runs once for each object piped in, so it does not run at
            // all when the element before it writes nothing. PowerShell still runs such a
            // command's begin and end blocks once.
            foreach (var element in pipeline)
            {
                var results = new List<object>();
                // A script here ignores the objects piped into it, while PowerShell passes them to
                // the script as $input.
                if (element.IsScript)
                    results.AddRange(RunScript(element));
                else if (input == null)
                    results.AddRange(RunCommand(element.Text, element.Parameters));
                else
                    foreach (var item in input)
                        results.AddRange(RunCommand(element.Text, new Dictionary<string, object>(element.Parameters, StringComparer.OrdinalIgnoreCase) { ["InputObject"] = item }));
                input = results;
            }
            return input;
        }

        private IEnumerable<object> RunCommand(string name, IDictionary<string, object> parameters)
        {
            if (runspace.Functions.TryGetValue(name, out var filter))
            {
                parameters.TryGetValue("InputObject", out var item);
                return filter(item) ? new[] { item } : new object[0];
            }
            var handler = CommandRegistry.Find(name) ?? throw new CommandNotFoundException(name);
            var output = new List<object>();
            foreach (var item in handler(parameters) ?? Enumerable.Empty<object>())
            {
                if (item is WarningRecord warning)
                    Streams.Warning.Add(warning);
                else if (item is ErrorRecord error)
                    WriteError(error);
                else
                    output.Add(item);
            }
            return output;
        }

        private List<object> RunScript(Element script)
        {
            var locals = script.Parameters;
            var output = new List<object>();
            // A leading [CmdletBinding()] param(...) block only declares the parameters that AddParameter binds.
            var text = ParamBlock.Replace(script.Text, string.Empty);
            if (ScriptFilter.TryDefine(text, out var name, out var filter))
            {
                runspace.Functions[name] = filter;
                return output;
            }
            foreach (var tokens in Statements(text))
            {
                try
                {
                    var assigns = tokens.Count >= 3 && !tokens[0].Quoted && tokens[0].Text.StartsWith("$") && tokens[1].Text == "=";
                    if (assigns && tokens.Count == 3 && (tokens[2].Quoted || CommandRegistry.Find(tokens[2].Text) == null))
                    {
                        runspace.Variables[tokens[0].Text.Substring(1)] = Value(tokens[2], locals);
                        continue;
                    }
                    // Commands joined by | run as a pipeline: each after the first once per object piped in.
                    List<object> input = null;
                    foreach (var command in Split(assigns ? tokens.GetRange(2, tokens.Count - 2) : tokens))
                    {
                        var parameters = Bind(command, locals);
                        input = input == null
                            ? RunCommand(command[0].Text, parameters).ToList()
                            : input.SelectMany(item => RunCommand(command[0].Text, new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase) { ["InputObject"] = item })).ToList();
                    }
                    if (assigns)
                        runspace.Variables[tokens[0].Text.Substring(1)] = input.Count > 1 ? input.ToArray() : input.FirstOrDefault();
                    else
                        output.AddRange(input);
                }
                catch (Exception ex) when (!(ex is Terminating))
                {
                    WriteError(ToErrorRecord(ex, tokens[0].Text));
                }
            }
            return output;
        }

        private static readonly System.Text.RegularExpressions.Regex ParamBlock = new System.Text.RegularExpressions.Regex(
            @"^\s*(\[CmdletBinding\(\)\]\s*)?param\s*\(.*?\)[ \t]*(\r?\n|$)", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        private static IEnumerable<List<Token>> Split(List<Token> tokens)
        {
            var command = new List<Token>();
            foreach (var token in tokens)
            {
                if (!token.Quoted && token.Text == "|")
                {
                    yield return command;
                    command = new List<Token>();
                }
                else command.Add(token);
            }
            yield return command;
        }

        private void WriteError(ErrorRecord error)
        {
            var preference = runspace.Variables.TryGetValue("ErrorActionPreference", out var value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
            if (string.Equals(preference, "Stop", StringComparison.OrdinalIgnoreCase))
                throw new Terminating(new RuntimeException(error.Exception?.Message ?? error.FullyQualifiedErrorId, error.Exception, error));
            Streams.Error.Add(error);
        }

        private static ErrorRecord ToErrorRecord(Exception ex, string commandName) =>
            ex is RuntimeException runtime
                ? runtime.ErrorRecord
                : new ErrorRecord(ex, commandName == null ? ex.GetType().Name : ex.GetType().Name + "," + commandName, ErrorCategory.NotSpecified, null);

        private Dictionary<string, object> Bind(List<Token> tokens, IDictionary<string, object> locals)
        {
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var position = 0;
            for (var i = 1; i < tokens.Count; i++)
            {
                if (!IsParameterName(tokens[i]))
                {
                    parameters[(position++).ToString(CultureInfo.InvariantCulture)] = Value(tokens[i], locals);
                    continue;
                }
                var name = tokens[i].Text.Substring(1);
                var colon = name.IndexOf(':');
                if (colon >= 0)
                    parameters[name.Substring(0, colon)] = Value(new Token { Text = name.Substring(colon + 1) }, locals);
                else if (i + 1 < tokens.Count && !IsParameterName(tokens[i + 1]))
                    parameters[name] = Value(tokens[++i], locals);
                else
                    parameters[name] = new SwitchParameter(true);
            }
            return parameters;
        }

        private static bool IsParameterName(Token token) =>
            !token.Quoted && token.Text.Length > 1 && token.Text[0] == '-' && !char.IsDigit(token.Text[1]);

        private object Value(Token token, IDictionary<string, object> locals)
        {
            if (token.Quoted)
                return token.Text;
            if (token.Text.StartsWith("$"))
            {
                var name = token.Text.Substring(1);
                if (name.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
                if (name.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
                if (name.Equals("null", StringComparison.OrdinalIgnoreCase)) return null;
                return locals.TryGetValue(name, out var local) ? local : runspace.Variables.TryGetValue(name, out var global) ? global : null;
            }
            if (int.TryParse(token.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)) return number;
            if (long.TryParse(token.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var large)) return large;
            return token.Text;
        }

        /// <summary>Splits script text into statements of tokens; quotes are 'single' ('' for ') or "double" (` escapes).</summary>
        private static List<List<Token>> Statements(string script)
        {
            var result = new List<List<Token>>();
            var current = new List<Token>();
            var i = 0;
            while (i < script.Length)
            {
                var c = script[i];
                if (c == ';' || c == '\n' || c == '\r')
                {
                    if (current.Count > 0) result.Add(current);
                    current = new List<Token>();
                    i++;
                }
                else if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'' || c == '"')
                {
                    var text = new StringBuilder();
                    for (i++; i < script.Length; i++)
                    {
                        if (script[i] == c && i + 1 < script.Length && script[i + 1] == c) text.Append(script[++i]);
                        else if (script[i] == c) { i++; break; }
                        else if (c == '"' && script[i] == '`' && i + 1 < script.Length) text.Append(script[++i]);
                        else text.Append(script[i]);
                    }
                    current.Add(new Token { Text = text.ToString(), Quoted = true });
                }
                else
                {
                    // A bare word ends only at whitespace or ';', so a|b stays one token and #
                    // starts no comment, unlike in PowerShell.
                    var start = i;
                    while (i < script.Length && !char.IsWhiteSpace(script[i]) && script[i] != ';') i++;
                    current.Add(new Token { Text = script.Substring(start, i - start) });
                }
            }
            if (current.Count > 0) result.Add(current);
            return result;
        }
    }
}
