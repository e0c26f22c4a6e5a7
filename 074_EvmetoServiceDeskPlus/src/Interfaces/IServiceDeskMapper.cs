/*
 * Performs get, insert, update and remove for one resource path and returns records as PowerShell
 * objects.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Interfaces
{
    internal interface IServiceDeskMapper
    {
        IEnumerable<PSObject> Get(SearchInfo searchInfo);
        IEnumerable<PSObject> Get();
        PSObject Get(string resourceId);
        PSObject Insert(IDictionary<string, object> values);
        void Remove(string resourceId);
        PSObject Update(string resourceId, IDictionary<string, object> values);

        /// <summary>
        /// Returns a mapper for a child resource type under the given parent record, so nested
        /// records use the same operations.
        /// </summary>
        IServiceDeskMapper ExtendPath(string parentId, ResourceType resourceType);
    }
}
