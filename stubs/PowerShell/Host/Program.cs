// Stand-in for Windows PowerShell's console and the Integration Module designer: the command line that runs
// a module's cmdlet, or designs and finalizes an activity through the module's DiscoveryGateway.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Reflection;

namespace PowerShell.Host
{
    public static class Program
    {
        private const string Usage =
            "usage: PowerShell.Host run MODULE.dll Verb-Noun [-Name value | -Switch ...]\n" +
            "       PowerShell.Host design MODULE.dll \"Activity\" [Property=Value ...] [--changed Property]\n" +
            "       PowerShell.Host finalize MODULE.dll \"Activity\" [Property=Value ...] [--set Parameter ...] [--filter Name ...] [--parameterset Name]";

        public static int Main(string[] args)
        {
            if (args.Length < 3) { Console.Error.WriteLine(Usage); return 2; }
            try
            {
                var module = Assembly.LoadFrom(args[1]);
                switch (args[0])
                {
                    case "run":
                        var result = CmdletHost.Invoke(CmdletHost.Find(module, args[2]), ReadParameters(args.Skip(3).ToList()));
                        foreach (var warning in result.Warnings) Console.WriteLine($"WARNING: {warning}");
                        foreach (var item in result.Output) Print(item);
                        foreach (var error in result.Errors) Console.WriteLine($"error: {error}");
                        return result.Errors.Any() ? 1 : 0;
                    case "design":
                    case "finalize":
                        foreach (var line in Designer.Run(args[0], module, args[2], args.Skip(3).ToList())) Console.WriteLine(line);
                        return 0;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine($"error: {error.GetType().Name}: {error.Message}");
                return 1;
            }
        }

        /// <summary>-Name value pairs; a name followed by another name, or last, is a switch.</summary>
        private static Dictionary<string, object> ReadParameters(List<string> args)
        {
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < args.Count; i++)
            {
                // In this stub any argument not starting with a dash throws, unlike PowerShell,
                // which binds it to a parameter by its Position. Every value is also kept as the
                // raw string, or true for a switch, where PowerShell converts it to the
                // parameter's type.
                if (!args[i].StartsWith("-")) throw new ParameterBindingException($"A positional parameter cannot be found that accepts argument '{args[i]}'.");
                var name = args[i].TrimStart('-').TrimEnd(':');
                if (i + 1 < args.Count && !(args[i + 1].StartsWith("-") && args[i + 1].Length > 1 && char.IsLetter(args[i + 1][1])))
                    parameters[name] = args[++i];
                else
                    parameters[name] = true;
            }
            return parameters;
        }

        private static void Print(object item)
        {
            if (item is PSObject ps && ps.BaseObject is PSCustomObject || item != null && !(item is string) && !item.GetType().IsPrimitive && item.GetType().GetProperties().Any() && !(item is IEnumerable))
            {
                foreach (var property in PSObject.AsPSObject(item).Properties) Console.WriteLine($"{property.Name} : {Format(property.Value)}");
                Console.WriteLine();
            }
            else Console.WriteLine(Format(item));
        }

        private static string Format(object value) =>
            value is IEnumerable many && !(value is string) ? "{" + string.Join(", ", many.Cast<object>().Select(Format)) + "}"
            : value is DateTime d ? d.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
