/*
 * Picks the request-body type for creating or updating a record from its object type name and
 * wraps the caller's field values in it. The result is returned as object and passed to the REST
 * client as the JSON body.
 */
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    using Service.Data;

    public class RequestBody
    {
        public static object ForUpdate(string objectType, IDictionary<string, object> values)
        {
            // Updates accept only Change, Incident and Problem; any other name, ServiceRequest
            // included, throws SolarWindsServiceException.
            switch (objectType)
            {
                case "Change":
                    return new RequestBodyUpdateChange(values);

                case "Incident":
                    return new RequestBodyUpdateIncident(values);

                case "Problem":
                    return new RequestBodyUpdateProblem(values);

                default:
                    throw ExceptionFactory.InvalidObjectType(objectType);
            }
        }

        public static object ForCreate(string objectType, IDictionary<string, object> values)
        {
            // Creation also accepts ServiceRequest, which SolarWindsService posts under a catalog
            // item path. Names are matched exactly and case-sensitively.
            switch (objectType)
            {
                case "Change":
                    return new RequestBodyCreateChange(values);

                case "Incident":
                    return new RequestBodyCreateIncident(values);

                case "Problem":
                    return new RequestBodyCreateProblem(values);

                case "ServiceRequest":
                    return new RequestBodyCreateServiceRequest(values);

                default:
                    throw ExceptionFactory.InvalidObjectType(objectType);
            }
        }
    }
}
