/*
 * Loads the module's JSON settings with Json.NET into a list of per-activity entries. Each entry
 * carries a name plus the named filter and view choices that GetTicketFormatProvider resolves.
 * Load finds the file beside the assembly and hands its text to Parse.
 */
using System.Collections.Generic;
using System.IO;
using Evmeto.Freshservice.Core.Data;
using Newtonsoft.Json;

namespace Evmeto.Freshservice.Discovery
{
    public class ModuleConfiguration
    {
        public List<ActivityConfiguration> Activities;

        public static ModuleConfiguration Parse(string json)
        {
            // Missing JSON properties leave their members null, and JSON "null" yields a null
            // result.
            var config = JsonConvert.DeserializeObject<ModuleConfiguration>(json);

            return config;
        }

        /// <summary>
        /// Reads Evmeto.Freshservice.Configuration.json from the folder the module was loaded from.
        /// </summary>
        public static ModuleConfiguration Load()
        {
            // CodeBase is a URI string, so it is converted to a local file path before the
            // directory is taken.
            var folder = Path.GetDirectoryName(new System.Uri(typeof(ModuleConfiguration).Assembly.CodeBase).LocalPath);
            return Parse(File.ReadAllText(Path.Combine(folder, "Evmeto.Freshservice.Configuration.json")));
        }

        public class ActivityConfiguration
        {
            public string Name { get; set; }
            public List<Choice> Filters { get; set; }
            public List<Choice> Views { get; set; }
        }
    }
}
