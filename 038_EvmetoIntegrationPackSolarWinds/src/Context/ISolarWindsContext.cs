/*
 * Gives commands the service client and a metadata service. For a named object, it also returns
 * that object's field list and a tables string.
 */
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Service;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public interface ISolarWindsContext
    {
        ISolarWindsService Service { get; }

        IMetadataService Metadata { get; }

        IList<FieldInfo> GetFields(string objectName);

        string GetTables(string objectName);
    }
}
