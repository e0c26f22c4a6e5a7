using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Base consistent portion of REST response from DalnoVik
    /// </summary>
    internal class EvBaseResponse
    {
        /// <summary>
        /// Error message will be populated if the request failed
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// A reply counts as valid when no error text was deserialised.
        /// </summary>
        public virtual bool IsValid()
        {
            return Error == null;
        }
    }

    /// <summary>
    /// REST response from DalnoVik containing a HREF link
    /// </summary>
    internal class HrefResponse : EvBaseResponse
    {
        /// <summary>
        /// Link to access the newly created item
        /// </summary>
        public string HREF { get; set; }

        /// <summary>
        /// A success reply must also carry a link; an empty HREF fails the check.
        /// </summary>
        public override bool IsValid()
        {
            return base.IsValid() && !HREF.IsNullOrEmpty();
        }
    }

    /// <summary>
    /// REST response from DalnoVik containing multiple records
    /// </summary>
    /// <remarks>
    /// https://docs.dalnovik.com/Help/IT-4EVER_PORTAL_V6_USER_GUIDE/EN_ID54/The_IT_Portal_fundamentals/User_identification_and_security/Using_tokens_to_identify_users/Managing_REST_requests.htm#get
    /// https://docs.dalnovik.com/Help/IT-4EVER_PORTAL_V6_USER_GUIDE/EN_ID54/The_IT_Portal_fundamentals/User_identification_and_security/Using_tokens_to_identify_users/Managing_REST_requests.htm#creationcaresrequest
    /// </remarks> 
    internal class MultiRecordResponse : HrefResponse
    {
        /// <summary>
        /// Lowercase names match the JSON fields for deserialisation.
        /// </summary>
        public int record_count { get; set; }

        /// <summary>
        /// The total across all pages, which can be larger than record_count when max_rows limits
        /// the page.
        /// </summary>
        public int total_record_count { get; set; }

        public List<Dictionary<string, object>> records { get; set; }

        /// <summary>
        /// A null records list passes through as null, replacing the default empty list in
        /// GetResponse.
        /// </summary>
        public static implicit operator GetResponse(MultiRecordResponse response)
        {
            return new GetResponse
            {
                Records = response.records,
                TotalRecordCount = response.total_record_count
            };
        }
    }

    /// <summary>
    /// REST response from DalnoVik containing documents
    /// </summary>
    /// <remarks>
    /// https://docs.dalnovik.com/Help/IT-4EVER_PORTAL_V6_USER_GUIDE/EN_ID54/The_IT_Portal_fundamentals/User_identification_and_security/Using_tokens_to_identify_users/Managing_REST_requests.htm#get
    /// https://docs.dalnovik.com/Help/IT-4EVER_PORTAL_V6_USER_GUIDE/EN_ID54/The_IT_Portal_fundamentals/User_identification_and_security/Using_tokens_to_identify_users/Managing_REST_requests.htm#creationcaresrequest
    /// </remarks> 
    internal class DocumentsResponse : HrefResponse
    {
        public string PARENT_HREF { get; set; }

        public List<Dictionary<string, object>> Documents { get; set; }
    }
}
