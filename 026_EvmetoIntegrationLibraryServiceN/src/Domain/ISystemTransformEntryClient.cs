/*
 * Returns the TransformEntry records of the transform map with the given sys id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public interface ISystemTransformEntryClient
    {
        IEnumerable<TransformEntry> GetMapEntries(string sysId);
    }
}
