/*
 * Creates the library's SolarWindsServiceException for bad object types, missing catalog IDs and
 * unknown catalogs. The methods return the exception instead of throwing it, so callers write
 * throw ExceptionFactory.X(...) and the compiler sees the throw.
 */
using System;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    class ExceptionFactory
    {
        public static Exception InvalidObjectType(string objectType)
        {
            return new SolarWindsServiceException("Invalid object type: " + objectType);
        }

        public static Exception CatalogIdRequired(string objectType)
        {
            return new SolarWindsServiceException("Catalog ID must be provided for " + objectType + ".");
        }

        public static Exception CannotFindServiceRequestCatalog(object catalogName)
        {
            return new SolarWindsServiceException($"Could not find service request catalog '{catalogName}'.");
        }
    }
}
