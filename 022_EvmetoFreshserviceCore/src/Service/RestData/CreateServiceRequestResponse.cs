/*
 * Response to creating a service request. Success needs the base error checks plus a
 * service_request object whose display_id is a positive long.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class CreateServiceRequestResponse : FreshserviceResponse
    {
        public Dictionary<string, object> service_request { get; set; }

        /// <summary>
        /// Read-only view of the deserialized service_request, used by the success check.
        /// </summary>
        public IDictionary<string, object> ServiceRequest => service_request;

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && IsValid(ServiceRequest);
        }

        private bool IsValid(IDictionary<string, object> serviceRequest)
        {
            return ServiceRequest != null && HasValidId("display_id", serviceRequest);
        }

        private static bool HasValidId(string name, IDictionary<string, object> serviceRequest)
        {
            // Values that are not long, such as an int or a string, count as invalid, as do zero
            // and negative numbers.
            return serviceRequest.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
