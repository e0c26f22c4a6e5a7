// Stand-in for Windows PowerShell's engine: the commands a session can run. A system's stand-in (or a test)
// registers each command by name with a handler that takes the bound parameters and returns the objects
// written; a WarningRecord or ErrorRecord among them goes to the warning or error stream.
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management.Automation
{
    public static class CommandRegistry
    {
        private sealed class Entry
        {
            public Func<IDictionary<string, object>, IEnumerable<object>> Handler;
            public string Module;
        }

        private static readonly ConcurrentDictionary<string, Entry> commands =
            new ConcurrentDictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);

        static CommandRegistry()
        {
            Register("Add-PSSnapIn", p => Load(p, name => new ArgumentException($"The Windows PowerShell snap-in '{name}' is not installed on this computer.")));
            Register("Import-Module", p => Load(p, name => new FileNotFoundException($"The specified module '{name}' was not loaded because no valid module file was found in any module directory.")));
        }

        /// <summary>Registers (or replaces) a command; module names the snap-in or module it belongs to.</summary>
        public static void Register(string name, Func<IDictionary<string, object>, IEnumerable<object>> handler, string module = null) =>
            commands[name] = new Entry { Handler = handler, Module = module };

        public static void Unregister(string name) => commands.TryRemove(name, out _);

        internal static Func<IDictionary<string, object>, IEnumerable<object>> Find(string name) =>
            commands.TryGetValue(name, out var entry) ? entry.Handler : null;

        /// <summary>Add-PSSnapIn and Import-Module: each name (wildcards allowed) must match a module some command was registered under.</summary>
        private static IEnumerable<object> Load(IDictionary<string, object> parameters, Func<string, Exception> notFound)
        {
            if (!parameters.TryGetValue("Name", out var value) && !parameters.TryGetValue("0", out value))
                throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Name.");
            var names = value is string single ? new[] { single } : ((IEnumerable)value).Cast<object>().Select(Convert.ToString);
            foreach (var name in names)
            {
                var pattern = new Regex("^" + Regex.Escape(name).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
                if (!commands.Values.Any(c => c.Module != null && pattern.IsMatch(c.Module)))
                    throw notFound(name);
            }
            return Enumerable.Empty<object>();
        }
    }
}
