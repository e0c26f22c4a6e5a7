/*
 * Loads business object and value list definitions from a UTF-8 JSON file and completes them
 * before use. After deserialization, each derived business object receives the fields of its named
 * base that it does not already declare, and is then re-sorted by display name. After that, every
 * field that names a value list gets that list's values. Base fields are merged before lists are
 * attached, so inherited fields get their values as well. Later lookups find business objects by
 * name or by display name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Extensions;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.Ivanti.Metadata
{
    public class IvantiMetadata
    {
        private const string ConfigFileName = "Evmeto.Ivanti.Configuration.json";

        public static IvantiMetadata CreateFromFolder(string configLocationFolder)
        {
            return Create(GetModuleConfigFilePath(configLocationFolder));
        }

        public static IvantiMetadata Create(string configFilePath)
        {
            var config = JsonConvert.DeserializeObject<IvantiMetadata>(File.ReadAllText(configFilePath, System.Text.Encoding.UTF8));
            AddBaseObjectFields(config);
            AddLists(config);
            return config;
        }

        private static void AddBaseObjectFields(IvantiMetadata metadataConfig)
        {
            // Fields are merged in list order and in place, so a base's own inherited fields reach
            // a derived object only if that base was processed earlier.
            foreach (var bo in metadataConfig.BusinessObjects)
            {
                var baseBoName = bo.BaseBusinessObject;
                if (string.IsNullOrEmpty(baseBoName))
                {
                    continue;
                }

                var baseBo = metadataConfig.BusinessObjects.FirstOrDefault(x => x.Name == baseBoName);
                // A base name with no matching business object is skipped without error.
                if (baseBo == null)
                {
                    continue;
                }

                // A field the derived object already declares under the same name wins over the
                // base's field of that name.
                var baseFields = baseBo.Fields.Where(baseField => bo.Fields.All(field => field.Name != baseField.Name));
                bo.Fields.AddRange(baseFields);
                bo.Fields.Sort(new FieldDisplayNameComparer());
            }
        }

        private static void AddLists(IvantiMetadata config)
        {
            foreach (var bo in config.BusinessObjects)
            {
                foreach (var field in bo.Fields)
                {
                    if (field.ValueListName.IsNullOrEmpty())
                    {
                        continue;
                    }

                    var list = config.Lists.FirstOrDefault(l => l.Name.Equals(field.ValueListName, StringComparison.Ordinal));
                    // An unknown list name leaves the field's Values as deserialized.
                    if (list == null)
                    {
                        continue;
                    }

                    field.Values = list.Values;
                }
            }
        }

        private static string GetModuleConfigFilePath(string folder)
        {
            var path = Path.Combine(folder, ConfigFileName);
            if (File.Exists(path))
            {
                return path;
            }

            throw new InvalidOperationException($"Could not locate configuration file {path}.");
        }

        [JsonProperty("BusinessObjects")]
        public IList<BusinessObject> BusinessObjects { get; set; } = null!;

        /// <summary>
        /// Filters on every access and returns a new list each time.
        /// </summary>
        public IList<BusinessObject> BusinessObjectsConcrete => BusinessObjects.Where(bo => !bo.IsAbstract).ToList();

        [JsonProperty("Lists")]
        public IList<ValueList> Lists { get; set; } = null!;

        public BusinessObject GetBusinessObject(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Name and display name are both matched, and the first object in list order wins.
            var businessObject = BusinessObjects.FirstOrDefault(bo => bo.Name == name || bo.DisplayName == name);
            if (businessObject == null)
            {
                throw new ArgumentException("Could not locate business object for: " + name);
            }

            return businessObject;
        }

        /// <summary>
        /// Looked up on each access, so it throws when no business object has the name or display
        /// name Attachment.
        /// </summary>
        public BusinessObject AttachmentBusinessObject => GetBusinessObject("Attachment");
    }

    internal class FieldDisplayNameComparer : IComparer<Field>
    {
        public int Compare(Field? x, Field? y)
        {
            // Ordinal comparison keeps the order independent of culture, and a null display name
            // sorts before any other.
            return string.Compare(x?.DisplayName, y?.DisplayName, CultureInfo.InvariantCulture, CompareOptions.Ordinal);
        }
    }

    public class ValueList
    {
        [JsonProperty("Name")]
        public string Name { get; set; } = null!;

        [JsonProperty("Values")]
        public List<string> Values { get; set; } = null!;
    }
}
