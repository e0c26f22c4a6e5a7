/*
 * Problem field list response. It passes when the base error checks pass and ProblemFields is not
 * null, even if the list is empty.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class GetProblemFieldsResponse : FreshserviceResponse
    {
        public List<ProblemField> ProblemFields { get; set; }

        public override bool IsSuccessful()
        {
            return base.IsSuccessful() && ProblemFields != null;
        }
    }
}
