using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    // Structure of a json configuration file that describes and configures a known Service Desk object
    public class ObjectDef
    {
        [JsonProperty("RecordType")]
        public string RecordType { get; set; }

        [JsonProperty("DisplayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// The capability flags default to false. An object that omits one is left out of the
        /// matching designer's record types, for example CanCreate for new records.
        /// </summary>
        [JsonProperty("CanCreate")]
        public bool CanCreate { get; set; }

        [JsonProperty("CanRetrieve")]
        public bool CanRetrieve { get; set; }

        [JsonProperty("CanRetrieveComments")]
        public bool CanRetrieveComments { get; set; }

        [JsonProperty("CanUpdate")]
        public bool CanUpdate { get; set; }

        [JsonProperty("CanDelete")]
        public bool CanDelete { get; set; }

        [JsonProperty("CanAddComment")]
        public bool CanAddComment { get; set; }

        /// <summary>
        /// Starts empty, so an object without "Fields" makes TryGetFieldDef return null instead of
        /// throwing.
        /// </summary>
        [JsonProperty("Fields")]
        public IList<FieldDef> Fields { get; set; } = new List<FieldDef>();

        /// <summary>
        /// Return the Field definition associated with the name, otherwise return NULL;
        /// </summary>
        public FieldDef TryGetFieldDef(string name)
        {
            // Only an unknown name returns null; a null or empty name throws.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Exact, case-sensitive match; with duplicate names the first entry wins.
            return Fields.FirstOrDefault(f => f.Name == name);
        }

        /// <summary>
        /// Return the Field definition associated with the name and filter data,
        /// otherwise throw an exception.
        /// </summary>
        /// <param name="name">Name of the field</param>
        public FieldDef GetFilterFieldDef(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // A same-named field without a Filter is skipped, so a later entry with that name that
            // has a Filter is still found.
            var fieldDef = Fields.FirstOrDefault(f => f.Name == name && f.Filter != null);
            if (fieldDef == null)
            {
                // Programming error or definition is configured incorrectly.
                throw new ModuleConfigException($"Cannot locate Service Desk Filter for field {name}.");
            }

            return fieldDef;
        }

    }
}
