using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    /// <summary>
    /// Lazy load the object definitions in the configuration file.
    ///
    /// This object provides accessor to the ObjectDefinition type defined by Service Desk
    /// and what the expected Json and PowerShell types will be.
    /// </summary>
    public class ModuleConfig
    {
        /// <summary>
        /// The file is looked for in the folder of the executing assembly, under exactly this name.
        /// </summary>
        private const string ConfigFileName = "Evmeto.SolarWinds.ServiceDesk-Configuration.json";

        [JsonProperty("ServiceDeskLists")]
        public List<ListDef> ServiceDeskLists { get; set; }

        [JsonProperty("ServiceDeskObjects")]
        public List<ObjectDef> ServiceDeskObjects { get; set; }

        /// <summary>
        /// Create an instance of the module configuration from the Solar Winds Service Desk service.
        /// </summary>
        /// <param name="solarWindsService">Instance of the Service Desk service.</param>
        /// <returns>New instance of the module configuration.</returns>
        public static ModuleConfig Create(ISolarWindsService solarWindsService)
        {
            // Throws InvalidOperationException if the file is missing, before the service is
            // called.
            var path = GetModuleConfigFilePath();
            return Create(solarWindsService, path);
        }

        public static ModuleConfig Create(ISolarWindsService solarWindsService, string configFilePath)
        {
            // Every Create rereads and reparses the file and queries the service again.
            var text = File.ReadAllText(configFilePath, Encoding.UTF8);

            // An empty file deserializes to null, and the next call then throws
            // NullReferenceException.
            var deserialized = JsonConvert.DeserializeObject<ModuleConfig>(text);

            deserialized.AddSolarWindsLists(solarWindsService);

            return deserialized;
        }

        private void AddSolarWindsLists(ISolarWindsService service)
        {
            // The file must contain a "ServiceDeskLists" array, otherwise this Add hits null. The
            // live list is appended last, so a "ChangeType" list in the file would be the one
            // GetListDef returns.
            ServiceDeskLists.Add(GetChangeTypes(service));
        }

        private static ListDef GetChangeTypes(ISolarWindsService service)
        {
            var results = service.GetRecords("ChangeType");
            // For each ChangeType record, "value" becomes the list value's Name and "id" its Id.
            IList<ListValueDef> changeTypes = results.Select(ct => new ListValueDef {Name = (string) ct["value"], Id = ct["id"]?.ToString()}).ToList();
            var changeTypeListDef = new ListDef { Name = "ChangeType", Values = changeTypes };
            return changeTypeListDef;
        }

        /// <summary>
        /// The module configuration file location depends on where we are running. :(
        /// </summary>
        private static string GetModuleConfigFilePath()
        {
            var configFilePath = Path.Combine(GetAssemblyFolder(), ConfigFileName);

            if (File.Exists(configFilePath))
            {
                return configFilePath;
            }
            throw new InvalidOperationException($"Cannot locate configuration file {configFilePath}.");
        }

        private static string GetAssemblyFolder()
        {
            // CodeBase is a file URI, so the path is taken from it and unescaped. For example,
            // "%20" in a folder name becomes a space.
            var uriBuilder = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string unescapedPath = Uri.UnescapeDataString(uriBuilder.Path);
            // GetDirectoryName returns null for a root path, which is reported as an exception
            // here.
            return Path.GetDirectoryName(unescapedPath) ?? throw new InvalidOperationException($"Could not locate assembly path {unescapedPath}");
        }

        public ObjectDef GetObjectDef(string recordType)
        {
            if (string.IsNullOrEmpty(recordType))
            {
                throw new ArgumentNullException(nameof(recordType));
            }

            // Either the RecordType or the DisplayName shown in the designers is accepted,
            // case-sensitively, and the first match in file order wins.
            var objDef = ServiceDeskObjects.FirstOrDefault(sdo => sdo.RecordType == recordType || sdo.DisplayName == recordType);
            if( objDef == null )
            {
                // Programming error or definition is configured incorrectly.
                throw new ModuleConfigException($"Cannot locate Service Desk object definition for: {recordType}.");
            }

            return objDef;
        }

        public ListDef GetListDef(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Exact, case-sensitive match; with duplicate names the file entry comes before the
            // live ChangeType list.
            var listDef = ServiceDeskLists.FirstOrDefault(l => l.Name == name);
            if (listDef== null)
            {
                // Error in config file with unknown list.
                throw new ModuleConfigException($"Cannot locate Service Desk list: {name}.");
            }

            return listDef;
        }
    }
}
