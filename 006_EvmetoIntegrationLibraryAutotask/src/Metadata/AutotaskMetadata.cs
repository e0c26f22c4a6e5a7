using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Evmeto.IntegrationLibrary.Autotask.Service;

namespace Evmeto.IntegrationLibrary.Autotask.Metadata
{
    /// <summary>
    /// The entities listed in the pack's configuration file, each completed with its fields and
    /// user-defined fields from the server when it is asked for.
    /// </summary>
    public class AutotaskMetadata
    {
        private IAutotaskService _service;

        public List<Entity> Entities { get; set; } = new List<Entity>();

        public static AutotaskMetadata Instance(IAutotaskService service, string configFilePath)
        {
            // The path is checked first, so an empty or missing path raises
            // AutotaskServiceException rather than a file-system exception.
            if (string.IsNullOrEmpty(configFilePath) || !File.Exists(configFilePath))
            {
                throw new AutotaskServiceException($"Could not locate configuration file {configFilePath}.");
            }

            // Keys are matched without regard to case, so "entities" and "Entities" both fill
            // Entities.
            var metadata = JsonSerializer.Deserialize<AutotaskMetadata>(File.ReadAllText(configFilePath),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            // The service is not part of the file, so it is set after deserializing; GetEntity
            // calls it.
            metadata._service = service;
            return metadata;
        }

        public IList<string> GetDisplayNamesForCreate() => Entities.Where(e => e.CanCreate).Select(e => e.DisplayName).ToList();
        public IList<string> GetDisplayNamesForUpdate() => Entities.Where(e => e.CanUpdate).Select(e => e.DisplayName).ToList();
        public IList<string> GetDisplayNamesForGet() => Entities.Where(e => e.CanGet).Select(e => e.DisplayName).ToList();
        public IList<string> GetDisplayNamesForDelete() => Entities.Where(e => e.CanDelete).Select(e => e.DisplayName).ToList();

        /// <summary>
        /// Finds the entity by display name or name and reads its fields from the server.
        /// </summary>
        public Entity GetEntity(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // A name may match either the display name or the name; the first match in file order
            // wins.
            var entity = Entities.FirstOrDefault(e => e.DisplayName == name || e.Name == name);
            if (entity == null)
            {
                throw new AutotaskServiceException("Could not locate entity: " + name);
            }

            var apiEntity = _service.GetEntity(entity.Endpoint);
            // Standard fields come first, then user-defined ones; a null list of user-defined
            // fields counts as none. Fields is replaced on every call, so the entity kept in
            // Entities holds the latest read.
            entity.Fields = apiEntity.ApiFields.Cast<IField>()
                .Concat(apiEntity.ApiUserDefinedFields ?? new List<ApiUserDefinedField>()).ToList();
            return entity;
        }
    }
}
