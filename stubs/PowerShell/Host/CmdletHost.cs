// Stand-in for Windows PowerShell's command processor: finds a cmdlet by Verb-Noun, binds named parameters
// as its [Parameter] attributes and parameter sets declare, and runs Begin/Process/EndProcessing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Reflection;
using System.Security;

namespace PowerShell.Host
{
    /// <summary>What a cmdlet wrote.</summary>
    public class CommandResult : ICommandRuntime
    {
        public List<object> Output { get; } = new List<object>();
        public List<ErrorRecord> Errors { get; } = new List<ErrorRecord>();
        public List<string> Warnings { get; } = new List<string>();

        public void WriteObject(object sendToPipeline, bool enumerateCollection)
        {
            if (enumerateCollection && sendToPipeline is IEnumerable many && !(sendToPipeline is string))
                Output.AddRange(many.Cast<object>());
            else
                Output.Add(sendToPipeline);
        }

        public void WriteError(ErrorRecord errorRecord) => Errors.Add(errorRecord);
        public void WriteWarning(string text) => Warnings.Add(text);
        // Verbose and debug text is not shown, as PowerShell's defaults have it.
        public void WriteVerbose(string text) { }
        public void WriteDebug(string text) { }
    }

    public static class CmdletHost
    {
        public static Type Find(Assembly module, string name) =>
            module.GetTypes().FirstOrDefault(t => !t.IsAbstract && t.GetCustomAttribute<CmdletAttribute>() is CmdletAttribute c
                && string.Equals($"{c.VerbName}-{c.NounName}", name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException($"The module has no cmdlet named '{name}'.");

        /// <summary>Creates the cmdlet, binds the parameters and runs it; a terminating error is thrown.</summary>
        public static CommandResult Invoke(Type cmdletType, IDictionary<string, object> parameters)
        {
            var cmdlet = (Cmdlet)Activator.CreateInstance(cmdletType);
            var result = new CommandResult();
            cmdlet.CommandRuntime = result;
            var bound = Bind(cmdlet, parameters);
            cmdlet.MyInvocation = new InvocationInfo(cmdletType.GetCustomAttribute<CmdletAttribute>().VerbName + "-" + cmdletType.GetCustomAttribute<CmdletAttribute>().NounName, bound);
            try
            {
                cmdlet.Invoke();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return result;
        }

        private static Dictionary<string, object> Bind(Cmdlet cmdlet, IDictionary<string, object> parameters)
        {
            var declared = cmdlet.GetType().GetProperties()
                .Select(p => new { Property = p, Attributes = p.GetCustomAttributes<ParameterAttribute>().ToList(), Aliases = p.GetCustomAttributes<AliasAttribute>().SelectMany(a => a.AliasNames) })
                .Where(p => p.Attributes.Any()).ToList();
            var bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var given in parameters)
            {
                var match = declared.Where(d => d.Property.Name.StartsWith(given.Key, StringComparison.OrdinalIgnoreCase)
                                               || d.Aliases.Contains(given.Key, StringComparer.OrdinalIgnoreCase)).ToList();
                var exact = match.FirstOrDefault(d => string.Equals(d.Property.Name, given.Key, StringComparison.OrdinalIgnoreCase) || d.Aliases.Contains(given.Key, StringComparer.OrdinalIgnoreCase));
                if (exact == null && match.Count != 1)
                    throw new ParameterBindingException(match.Count == 0 ? $"A parameter cannot be found that matches parameter name '{given.Key}'." : $"Parameter name '{given.Key}' is ambiguous.");
                var parameter = exact ?? match[0];
                var value = ConvertTo(given.Value, parameter.Property.PropertyType);
                foreach (var check in parameter.Property.GetCustomAttributes<ValidateArgumentsAttribute>())
                    check.Validate(parameter.Property.Name, value);
                parameter.Property.SetValue(cmdlet, value);
                bound[parameter.Property.Name] = value;
            }

            var sets = declared.SelectMany(d => d.Attributes.Select(a => a.ParameterSetName)).Where(s => s != ParameterAttribute.AllParameterSets).Distinct().ToList();
            bool InSet(string set, string name) => declared.Single(d => d.Property.Name == name).Attributes.Any(a => a.ParameterSetName == set || a.ParameterSetName == ParameterAttribute.AllParameterSets);
            var candidates = sets.Where(s => bound.Keys.All(k => InSet(s, k))).ToList();
            var defaultSet = cmdlet.GetType().GetCustomAttribute<CmdletAttribute>().DefaultParameterSetName;
            string chosen;
            if (!sets.Any()) chosen = ParameterAttribute.AllParameterSets;
            else if (candidates.Count == 1) chosen = candidates[0];
            // The default set may be one that no parameter names: it takes what all sets share.
            else if (defaultSet != null && bound.Keys.All(k => InSet(defaultSet, k))) chosen = defaultSet;
            else
            {
                var complete = candidates.Where(s => Missing(declared.Select(d => (d.Property.Name, d.Attributes)), s, bound).Count == 0).ToList();
                chosen = complete.Count == 1 ? complete[0]
                    : throw new ParameterBindingException("Parameter set cannot be resolved using the specified named parameters.");
            }
            cmdlet.ParameterSetName = chosen;
            var missing = Missing(declared.Select(d => (d.Property.Name, d.Attributes)), chosen, bound);
            if (missing.Any())
                throw new ParameterBindingException($"Missing mandatory parameter(s): {string.Join(", ", missing)}.");
            return bound;
        }

        private static List<string> Missing(IEnumerable<(string Name, List<ParameterAttribute> Attributes)> declared, string set, Dictionary<string, object> bound) =>
            declared.Where(d => d.Attributes.Any(a => a.Mandatory && (a.ParameterSetName == set || a.ParameterSetName == ParameterAttribute.AllParameterSets)) && !bound.ContainsKey(d.Name))
                    .Select(d => d.Name).ToList();

        /// <summary>Converts a value given on the command line (text, or an object from a caller) to a parameter's type.</summary>
        public static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(SwitchParameter)) return new SwitchParameter(value is bool b ? b : !string.Equals(value.ToString(), "false", StringComparison.OrdinalIgnoreCase));
            if (target == typeof(PSObject) && value is string custom && custom.StartsWith("[pscustomobject]", StringComparison.OrdinalIgnoreCase))
            {
                var properties = new PSObject();
                foreach (DictionaryEntry entry in ParseHashtable(custom.Substring("[pscustomobject]".Length)))
                    properties.Properties.Add(new PSNoteProperty((string)entry.Key, entry.Value));
                return properties;
            }
            if (target == typeof(PSObject)) return PSObject.AsPSObject(value);
            var text = value as string;
            if (text == null) return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            if (target == typeof(Hashtable) || target == typeof(IDictionary)) return ParseHashtable(text);
            if (target.IsArray) return ToArray(SplitList(text).Select(i => ConvertTo(Unquote(i), target.GetElementType())), target.GetElementType());
            if (target == typeof(SecureString)) return ToSecure(text);
            if (target == typeof(PSCredential))
            {
                var parts = text.Split(new[] { ':' }, 2);
                return new PSCredential(parts[0], ToSecure(parts.Length > 1 ? parts[1] : string.Empty));
            }
            if (target.IsEnum) return Enum.Parse(target, text, true);
            if (target == typeof(Guid)) return Guid.Parse(text);
            if (target == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture);
            if (target == typeof(object)) return text;
            if (typeof(IConvertible).IsAssignableFrom(target)) return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
            return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(text);
        }

        private static Array ToArray(IEnumerable<object> items, Type elementType)
        {
            var list = items.ToList();
            var array = Array.CreateInstance(elementType, list.Count);
            for (var i = 0; i < list.Count; i++) array.SetValue(list[i], i);
            return array;
        }

        private static SecureString ToSecure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text) secure.AppendChar(c);
            return secure;
        }

        /// <summary>Reads PowerShell's @{Name=Value; Other='text'} form; values stay text.</summary>
        public static Hashtable ParseHashtable(string text)
        {
            var body = text.Trim();
            if (body.StartsWith("@{") && body.EndsWith("}")) body = body.Substring(2, body.Length - 3);
            var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in SplitList(body, ';'))
            {
                var at = entry.IndexOf('=');
                if (at < 0) throw new ParameterBindingException($"'{entry}' is not a Name=Value pair.");
                table[Unquote(entry.Substring(0, at))] = Unquote(entry.Substring(at + 1));
            }
            return table;
        }

        /// <summary>Splits on a separator outside quotes.</summary>
        private static IEnumerable<string> SplitList(string text, char separator = ',')
        {
            var current = new System.Text.StringBuilder();
            char quote = '\0';
            foreach (var c in text)
            {
                if (quote == '\0' && (c == '\'' || c == '"')) quote = c;
                else if (c == quote) quote = '\0';
                if (c == separator && quote == '\0')
                {
                    if (current.ToString().Trim().Length > 0) yield return current.ToString().Trim();
                    current.Clear();
                }
                else current.Append(c);
            }
            if (current.ToString().Trim().Length > 0) yield return current.ToString().Trim();
        }

        private static string Unquote(string text)
        {
            text = text.Trim();
            // A doubled quote inside the text stays doubled here, whereas PowerShell reads ''
            // inside single quotes as one quote.
            return text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0]
                ? text.Substring(1, text.Length - 2) : text;
        }
    }
}
