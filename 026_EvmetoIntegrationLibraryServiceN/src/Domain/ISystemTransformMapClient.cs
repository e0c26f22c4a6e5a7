/*
 * Finds the transform maps whose source table is the given import set table.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemTransformMapClient
    {
        IEnumerable<TransformMap> GetTransformMapsForSourceTable(string importSet);
    }
}
