/*
 * Holds a query's name and identifier, plus filter and view identifiers that can be set later.
 * Equality and hashing use only the name, so two instances with different identifiers but the same
 * name count as equal.
 */
namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class QueryInfo
    {
        public QueryInfo(string queryName, string queryGuid)
        {
            QueryName = queryName;
            QueryGuid = queryGuid;
        }

        public string QueryName { get; }
        public string QueryGuid { get; }
        public string FilterGuid { get; set; }
        public string ViewGuid { get; set; }

        protected bool Equals(QueryInfo other)
        {
            // string.Equals compares ordinally and case-sensitively, and two null names compare as
            // equal.
            return string.Equals(QueryName, other.QueryName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a derived type never equals a
            // plain QueryInfo.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((QueryInfo)obj);
        }

        public override int GetHashCode()
        {
            // A null name hashes to 0, which keeps hashing consistent with null names comparing
            // equal.
            return QueryName == null ? 0 : QueryName.GetHashCode();
        }
    }
}
