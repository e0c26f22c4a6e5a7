/*
 * Service contract for entity metadata lookup and record create, read, update, delete and count,
 * plus access to incident requests and configuration. Implementations are disposable, so callers
 * release them when done.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public interface IDynamicsService : IDisposable
    {
        ICollection<IEntityInfo> GetAllEntities();
        IEntityInfo GetEntityDetails(string entity);

        Guid CreateRecord(IEntityInfo entity, IDictionary<string, object> attributes);
        void DeleteRecord(string entity, string id);
        int GetRecordCount(string entity, string attribute);

        EntityOutputRec GetRecord(IEntityInfo entity, string id, IList<string> attributes);
        /// <summary>
        /// Yields records wrapped with the given entity's metadata.
        /// </summary>
        IEnumerable<EntityOutputRec> GetRecords(Query query, IEntityInfo entity);
        /// <summary>
        /// Untyped overload that yields each record as raw name-value pairs with no metadata.
        /// </summary>
        IEnumerable<IEnumerable<KeyValuePair<string,object>>> GetRecords(Query query);

        void UpdateRecord(IEntityInfo entity, IDictionary<string, object> attributes);
        void UpdateRecord(string entity, IDictionary<string, object> attributes);

        IRequestService RequestService { get; }

		DynamicsServiceConfig Config { get; }
	}
}
