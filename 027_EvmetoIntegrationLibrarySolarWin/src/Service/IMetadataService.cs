/*
 * Metadata lookups: entity properties by base type or by entity and types, returned as
 * name-to-value rows, and an entity's primary key names.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Exceptions;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service
{
	public interface IMetadataService
	{
		IEnumerable<IDictionary<string, object>> GetPropertiesWithBaseType(string baseType);

		IEnumerable<IDictionary<string, object>> GetProperties(string entity, IEnumerable<string> types);
		
		IList<string> GetPrimaryKeys(string entity);
	}
}
