/*
 * Loads a ServiceDeskInfo configuration from a JSON file through an injected file service, falling
 * back to the injected builder when the file is missing or reads as null. Load tries the file
 * first; on a miss it builds a configuration, writes it with Save, then returns it, so the next
 * Load reads the saved file. Reading and writing both use Newtonsoft.Json with the same three
 * converters, and failures surface as ServiceDeskPlusException carrying the original message.
 */
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using static EnsureThat.Ensure;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    internal sealed class ConfigurationLoader
    {
        readonly IConfigurationBuilder _builder;
        readonly IFileService _fileService;

        public ConfigurationLoader(string filePath, IFileService fileService, IConfigurationBuilder builder)
        {
            // The path must be non-empty because Save derives the target directory from it and
            // both read and write use it directly.
            FilePath = EnsureThat.Ensure.String.IsNotNullOrEmpty(filePath, nameof(filePath));
            _builder = Any.IsNotNull(builder, nameof(builder));
            _fileService = Any.IsNotNull(fileService, nameof(fileService));
        }

        public string FilePath { get; }

        public ServiceDeskInfo Load()
        {
            // An existing non-empty file always wins. The builder only runs when no usable file
            // is found, so a rebuild needs the file removed first.
            if (TryLoadFromFile(out var loaded))
            {
                return loaded;
            }

            var configuration = ConstructConfiguration();
            Save(configuration);
            return configuration;
        }

        ServiceDeskInfo ConstructConfiguration()
        {
            return _builder.Build();
        }

        public void Save(ServiceDeskInfo serviceDeskInfo)
        {
            try
            {
                // Ignore leaves out members equal to their type defaults, such as false, zero or
                // null, so the saved file lists only values that differ from them.
                var settings = new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                    Formatting = Formatting.Indented,
                    Converters = new List<JsonConverter>
                    {
                        new StringEnumConverter(),
                        new ResourceInfoConverter(),
                        new ServiceDeskInfoConverter()
                    }
                };

                var content = JsonConvert.SerializeObject(serviceDeskInfo, settings);
                // For example, a FilePath of "C:\cfg\sdp.json" gives "C:\cfg", which is created
                // first if it does not exist.
                var directory = Path.GetDirectoryName(FilePath);

                if (!_fileService.DirectoryExists(directory))
                {
                    _fileService.CreateDirectory(directory);
                }

                _fileService.WriteAllText(FilePath, content);
            }
            catch (Exception x)
            {
                // Every failure here, from serialization or the file service, is rewrapped; only
                // the original message text is kept.
                throw new ServiceDeskPlusException($"Failed to save ServiceDesk Plus configuration to '{FilePath}'. {x.Message}");
            }
        }

        bool TryLoadFromFile(out ServiceDeskInfo result)
        {
            try
            {
                if (_fileService.FileExists(FilePath))
                {
                    var settings = new JsonSerializerSettings
                    {
                        Converters = new List<JsonConverter>
                        {
                            new StringEnumConverter(),
                            new ServiceDeskInfoConverter(),
                            new ResourceInfoConverter(),
                        }
                    };


                    var text = _fileService.ReadAllText(FilePath);
                    result = JsonConvert.DeserializeObject<ServiceDeskInfo>(text, settings);
                    // Text that deserializes to null, such as an empty file or the literal null,
                    // counts as no usable file, so Load rebuilds and overwrites it.
                    return result != null;
                }
                result = null;
                return false;
            }
            catch (JsonException x)
            {
                throw new ServiceDeskPlusException($"Failed to deserialize ServiceDesk Plus configuration. {x.Message}");
            }
            catch (IOException x)
            {
                throw new ServiceDeskPlusException($"Failed to load ServiceDesk Plus configuration from '{FilePath}'. {x.Message}");
            }
        }
    }
}
