/*
 * Single department response. Success needs the base error checks and a department object whose id
 * is a positive long.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetDepartmentResponse : FreshserviceResponse
    {
        public Dictionary<string, object> department { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && department != null && HasValidId("id", department);
        }

        private static bool HasValidId(string name, IReadOnlyDictionary<string, object> ticket)
        {
            // An id of any type other than long, such as an int or a string, fails, as does a long
            // of zero or less.
            return ticket.TryGetValue(name, out var objectId) && objectId is long id && id > 0;
        }
    }
}
