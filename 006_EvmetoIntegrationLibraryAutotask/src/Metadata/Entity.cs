using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Evmeto.IntegrationLibrary.Autotask.Service;

namespace Evmeto.IntegrationLibrary.Autotask.Metadata
{
    /// <summary>
    /// An entity the pack offers, as the configuration file names it (Name, DisplayName, Endpoint
    /// and the activities it takes part in); its fields come from the server.
    /// </summary>
    public class Entity
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Endpoint { get; set; }
        public bool CanCreate { get; set; } = true;
        public bool CanUpdate { get; set; } = true;
        public bool CanGet { get; set; } = true;
        public bool CanDelete { get; set; } = true;

        [JsonIgnore]
        public List<IField> Fields { get; set; } = new List<IField>();

        public IField IdField
        {
            get
            {
                var idField = Fields.FirstOrDefault(f => f.IsId);
                if (idField == null)
                {
                    throw new AutotaskServiceException($"Could not locate the id field of entity {Name}.");
                }

                return idField;
            }
        }
    }
}
