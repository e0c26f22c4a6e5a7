/*
 * Offers record create, update, delete, read and count operations, plus entity metadata and paged
 * queries, on top of the organization service provided by DynamicsServiceBase. Each call goes
 * through OrgSvc, which connects the first time it is used, so the first operation also pays the
 * connection cost. Metadata results become EntityInfo objects that share the reserved output names
 * given at construction. The RequestService exposed here holds this same instance, so its
 * specialised requests use the same connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.ServiceModel;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class DynamicsService : DynamicsServiceBase, IDynamicsService
    {
        private readonly IRequestService _requestService;
        /// <summary>
        /// Passed to every EntityInfo this service builds; the shorter constructors supply an empty
        /// list.
        /// </summary>
        private readonly ICollection<string> _reservedOutputNames;

        public DynamicsService(DynamicsServiceConfig config, ILogger logger, ICollection<string> reservedOutputNames)
                : base(config, logger)
        {
            // Created with this instance so that its requests go through the same OrgSvc
            // connection.
            _requestService = new RequestService(this);
            _reservedOutputNames = reservedOutputNames;
        }

        public DynamicsService(DynamicsServiceConfig config, ILogger logger)
                : this(config, logger, new List<string>())
        { }

        public static IDynamicsService Create(DynamicsServiceConfig config, ILogger logger, ICollection<string> reservedOutputNames)
        {
            return new DynamicsService(config, logger, reservedOutputNames);
        }

        public static IDynamicsService Create(DynamicsServiceConfig config, ILogger logger)
        {
            return Create(config, logger, new List<string>());
        }

        public Guid CreateRecord(IEntityInfo entity, IDictionary<string, object> attributes)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (attributes == null) throw new ArgumentNullException(nameof(attributes));

            var entityInput = new EntityInputRec(entity, attributes);
            // EntityInputRec turns the entity info and attribute dictionary into the record sent
            // to Create; the new record's id is returned.
            return OrgSvc.Create(entityInput);
        }

        public void UpdateRecord(IEntityInfo entity, IDictionary<string, object> attributes)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (attributes == null) throw new ArgumentNullException(nameof(attributes));

            OrgSvc.Update(new EntityInputRec(entity, attributes));
        }

        public void UpdateRecord(string entity, IDictionary<string, object> attributes)
        {
            // Overload taking a logical name instead of metadata; an empty name counts as missing.
            if (entity.IsNullOrEmpty()) throw new ArgumentNullException(nameof(entity));
            if (attributes == null) throw new ArgumentNullException(nameof(attributes));

            OrgSvc.Update(new EntityInputRec(entity, attributes));
        }

        public IRequestService RequestService => _requestService;

        public DynamicsServiceConfig Config => base.Config;

        public void DeleteRecord(string entity, string id)
        {
            if (entity.IsNullOrEmpty()) throw new ArgumentNullException(nameof(entity));
            if (id.IsNullOrEmpty()) throw new ArgumentNullException(nameof(id));
            // A malformed id makes the Guid constructor throw FormatException before any service
            // call.
            OrgSvc.Delete(entity, new Guid(id));
        }

        /// <summary>
        /// Looks up full entity metadata only to learn the primary id attribute, so this overload
        /// costs one extra Execute call.
        /// </summary>
        public int GetRecordCount(string entity)
        {
            var entityInfo = GetEntityDetails(entity);
            return GetRecordCount(entity, entityInfo.PrimaryIdAttrLogicalName);
        }

        public int GetRecordCount(string entity, string attribute)
        {
            // Builds an aggregate FetchXML count; SecurityElement.Escape escapes quotes and angle
            // brackets in the names so they cannot break the XML attributes, e.g. entity "account"
            // with attribute "accountid" counts account rows under the alias record_count.
            var fetchXml = @"
                <fetch distinct='false' mapping='logical' aggregate='true'>
                    <entity name='" + SecurityElement.Escape(entity) + @"'><attribute name='" + SecurityElement.Escape(attribute) + @"' alias='record_count' aggregate='count'/></entity>
                </fetch>";

            // An aggregate query returns a single row; an empty result is reported as an error
            // rather than as zero.
            var result = OrgSvc.RetrieveMultiple(new FetchExpression(fetchXml)).Entities.FirstOrDefault();
            if (result == null) throw new DynamicsServiceException("GetRecordCount error");
            // The count comes back as an AliasedValue whose Value is cast to int.
            return (int)(((AliasedValue)result["record_count"]).Value);
        }


        public ICollection<IEntityInfo> GetAllEntities()
        {
            // Asks only for entity-level metadata, which keeps the response smaller than
            // requesting attributes or relationships.
            var request = new RetrieveAllEntitiesRequest
            {
                EntityFilters = EntityFilters.Entity
            };

            var response = (RetrieveAllEntitiesResponse) OrgSvc.Execute(request);
            // A null metadata array becomes an empty list rather than an error.
            if (response.EntityMetadata == null)
            {
                return new List<IEntityInfo>();
            }

            return response.EntityMetadata.Select(NewEntityInfo).ToList();
        }

        public IEntityInfo GetEntityDetails(string entity)
        {
            var request = new RetrieveEntityRequest
            {
                LogicalName = entity
            };

            return GetEntityDetails(request, entity);
        }

        /// <summary>
        /// Takes the entity as object only so it can appear in the error message.
        /// </summary>
        private IEntityInfo GetEntityDetails(RetrieveEntityRequest request, object entity)
        {
            // Overwrites any filters already set on the request so that attributes, relationships,
            // entity data and privileges are always all fetched.
            request.EntityFilters =
                    EntityFilters.Attributes | EntityFilters.Relationships | EntityFilters.Entity | EntityFilters.Privileges;

            var response = (RetrieveEntityResponse) OrgSvc.Execute(request);
            if (response?.EntityMetadata == null)
            {
                throw new DynamicsServiceException($"Error retrieving entity details for entity: {entity}");
            }

            return NewEntityInfo(response.EntityMetadata);
        }

        private IEntityInfo NewEntityInfo(EntityMetadata entity)
        {
            return new EntityInfo(entity, _reservedOutputNames);
        }

        public EntityOutputRec GetRecord(IEntityInfo entity, string id, IList<string> attributes)
        {
            var columnSet = new ColumnSet();
            // Only the named columns are retrieved; a null list makes ToArray throw
            // ArgumentNullException.
            columnSet.AddColumns(attributes.ToArray());

            var entityOutput = OrgSvc.Retrieve(entity.LogicalName, new Guid(id), columnSet);
            return new EntityOutputRec(entityOutput, entity);
        }

        public IEnumerable<EntityOutputRec> GetRecords(Query query, IEntityInfo entity)
        {
            return GetRecords((QueryExpression)query, entity);
        }

        /// <summary>
        /// Fetches every page eagerly; only the projection into EntityOutputRec is deferred, and
        /// Concat chains the projections in page order.
        /// </summary>
        private IEnumerable<EntityOutputRec> GetRecords(QueryExpression query, IEntityInfo entity)
        {
            IEnumerable<EntityOutputRec> result = null;

            // For example, three pages of results mean three RetrieveMultiple calls and a result
            // that yields page one, then two, then three.
            while (true)
            {
                var entities = OrgSvc.RetrieveMultiple(query);

                var records = entities.Entities.Select(e => new EntityOutputRec(e, entity));

                result = (result == null) ? records : result.Concat(records);

                // Stops on the last page; since the loop runs at least once, result is never null
                // on return.
                if (entities.MoreRecords == false) break;

                // Advancing the page number and copying the paging cookie changes the caller's
                // query object, so reusing it afterwards starts from the last page reached.
                query.PageInfo.PageNumber++;
                query.PageInfo.PagingCookie = entities.PagingCookie;
            }

            return result;
        }

        public IEnumerable<IEnumerable<KeyValuePair<string, object>>> GetRecords(Query query)
        {
            return GetRecords((QueryExpression)query);
        }

        /// <summary>
        /// Same paging loop as above, but yields each record's raw attribute collection instead of
        /// wrapping it.
        /// </summary>
        private IEnumerable<IEnumerable<KeyValuePair<string, object>>> GetRecords(QueryExpression query)
        {
            IEnumerable<IEnumerable<KeyValuePair<string, object>>> result = null;

            while (true)
            {
                var entities = OrgSvc.RetrieveMultiple(query);

                var records = entities.Entities.Select(e => e.Attributes);
                result = result != null ? result.Concat(records) : records;

                if (entities.MoreRecords == false) break;

                query.PageInfo.PageNumber++;
                query.PageInfo.PagingCookie = entities.PagingCookie;
            }

            return result;
        }
    }

}
