/*
 * Department list response that exposes departments as the generic Records. An empty list passes;
 * a null list fails.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetDepartmentsResponse : GetRecordsResponse
    {
        public List<Dictionary<string, object>> departments { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && departments != null;
        }

        public override List<Dictionary<string, object>> Records => departments;
    }
}
