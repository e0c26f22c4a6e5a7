/*
 * Loads model attribute descriptions from a model type file chosen by name, combined with the host
 * system's model types folder.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using System;
using System.Collections.Generic;
using System.IO;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers
{
    public class ModelTypeAttributeProvider : IListProvider<AttributeInfo>
    {
        public string ModelTypeFileName { get; set; }

        public ModelTypeAttributeProvider(string modelTypeFileName)
        {
            ModelTypeFileName = modelTypeFileName;
        }

        public IEnumerable<Data.AttributeInfo> GetItems()
        {
            // Each GetItems call checks for the file and deserializes it again, so a file changed
            // or removed between calls shows up on the next call.
            var modelTypesFullPath = Path.Combine(HostSystem.GetModelTypesFolderPath, ModelTypeFileName);

            if (!File.Exists(modelTypesFullPath))
            {
                throw new ApplicationException(string.Format("The Model Types file for {0} does not exists: {0}", ModelTypeFileName));
            }

            return ModelTypeSerializer.DeserializeModelTypes(modelTypesFullPath).Attributes;
        }
    }
}
