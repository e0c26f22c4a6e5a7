/*
 * Reads SWIS metadata through the supplied service's Query method, passing the entity name or base
 * type as a bound parameter. Results come back as rows that map column name to value.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.SolarWinds.Data;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
    public class MetadataService : IMetadataService
    {
        private readonly ISolarWindsService _swService;

        public MetadataService(ISolarWindsService swService)
        {
            this._swService = swService;
        }

        public IEnumerable<IDictionary<string, object>> GetPropertiesWithBaseType(string baseType)
        {
            // The subquery picks the entities whose BaseType equals the argument; the outer query
            // lists the properties whose Type is one of those entity names.
            string query = @"SELECT Name, Type, EntityName FROM Metadata.Property WHERE Type in (SELECT FullName FROM Metadata.Entity WHERE BaseType = @baseType)";
            return _swService.Query(query, new Dictionary<string, object> { { "baseType", baseType } });
        }

        public IEnumerable<IDictionary<string, object>> GetProperties(string entity, IEnumerable<string> types)
        {
            // The type list goes into the query text through the Filter's string form, whereas
            // entity stays a bound parameter.
            var typeFilter = new Filter(new FieldInfo("Type", "Type", "string"), "IN", types);
            string query = @"SELECT Name, Type FROM Metadata.Property WHERE EntityName = @entity " +
                $"AND {typeFilter}" +
                $@"AND IsKey = FALSE
                AND IsInherited = FALSE
                AND CanUpdate = TRUE";
            return _swService.Query(query, new Dictionary<string, object> { { "entity", entity } });
        }

        public IList<string> GetPrimaryKeys(string entity)
        {
            string query = @"SELECT Name, Type, EntityName FROM Metadata.Property WHERE EntityName = @entity AND IsKey = TRUE";
            // Takes the Name column of each key row into a list; an entity with no key properties
            // gives an empty list.
            return _swService.Query(query, new Dictionary<string, object> { { "entity", entity } }).Select(r => (string)r["Name"]).ToList();
        }
    }
}
