// Stand-in for Orchestrator's start: the command line that lists, designs and runs a pack's activities.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Orchestrator.Host
{
    public static class Program
    {
        private const string Usage =
            "usage: Orchestrator.Host list PACK.dll\n" +
            "       Orchestrator.Host design PACK.dll \"Activity\" [--settings FILE] [Input=Value ...]\n" +
            "       Orchestrator.Host run PACK.dll \"Activity\" [--settings FILE] [Input=Value ...] [--filter \"Name|Relation|Value\" ...]";

        public static int Main(string[] args)
        {
            if (args.Length < 2) { Console.Error.WriteLine(Usage); return 2; }
            try
            {
                var pack = Assembly.LoadFrom(args[1]);
                if (args[0] == "list")
                {
                    foreach (var activity in ActivityHost.Activities(pack).OrderBy(ActivityHost.NameOf))
                        Console.WriteLine($"{ActivityHost.NameOf(activity)}\t{activity.FullName}");
                    return 0;
                }
                if (args.Length < 3) { Console.Error.WriteLine(Usage); return 2; }
                var type = ActivityHost.Find(pack, args[2]);
                Dictionary<string, string> settings = null;
                var inputs = new Dictionary<string, string>();
                var filters = new List<IFilterCriteria>();
                for (var i = 3; i < args.Length; i++)
                {
                    if (args[i] == "--settings") settings = ActivityHost.ReadSettings(args[++i]);
                    else if (args[i] == "--filter")
                    {
                        var parts = args[++i].Split(new[] { '|' }, 3);
                        // Filters come here from "Name|Relation|Value" text, with the relation
                        // matched by name ignoring case; in Orchestrator they are set on the
                        // activity's Filters tab.
                        filters.Add(new FilterCriteria(parts[0], (Relation)Enum.Parse(typeof(Relation), parts[1], true), parts[2]));
                    }
                    else inputs[args[i].Substring(0, args[i].IndexOf('='))] = args[i].Substring(args[i].IndexOf('=') + 1);
                }
                if (args[0] == "design")
                {
                    foreach (var line in ActivityHost.Design(type, settings, inputs).Lines()) Console.WriteLine(line);
                    return 0;
                }
                if (args[0] != "run") { Console.Error.WriteLine(Usage); return 2; }
                var response = ActivityHost.Run(type, settings, inputs, filters);
                foreach (var line in response.Log) Console.WriteLine(line);
                foreach (var value in response.Published) Console.WriteLine($"{value.Key} = {Format(value.Value)}");
                for (var n = 0; n < response.Items.Count; n++)
                {
                    Console.WriteLine($"item {n + 1}:");
                    foreach (var value in response.Items[n]) Console.WriteLine($"  {value.Key} = {Format(value.Value)}");
                }
                return 0;
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine($"error: {error.GetType().Name}: {error.Message}");
                return 1;
            }
        }

        private static string Format(object value) =>
            value is IEnumerable<object> many && !(value is string) ? string.Join("; ", many.Select(Format))
            : value is DateTime d ? d.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
