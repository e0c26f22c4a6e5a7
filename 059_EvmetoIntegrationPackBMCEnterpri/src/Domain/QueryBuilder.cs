/*
 * Assembles a query string for one event class from criteria added in order, joining their
 * rendered text with AND inside a where clause.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public class QueryBuilder
    {
        private readonly string _eventClass;
        private readonly List<Criteria> _criteriaList = new List<Criteria>();

        public QueryBuilder(string eventClass)
        {
            _eventClass = eventClass;
        }

        public void Add(Criteria crit)
        {
            _criteriaList.Add(crit);
        }

        public string BuildQuery()
        {
            // With class MyClass and one EqualTo("msg", a string type, "x"), this yields select
            // ALL format BAROC from MyClass where [ $THIS.msg == 'x' ] END. With no criteria, the
            // where part is empty.
            return string.Format(CultureInfo.InvariantCulture, "select ALL format BAROC from {0}{1} END", _eventClass, BuildWhereClause());
        }

        private string BuildWhereClause()
        {
            if (_criteriaList.Count == 0)
            {
                return "";
            }

            var sb = new StringBuilder();
            foreach (var crit in _criteriaList)
            {
                if (sb.Length != 0)
                {
                    sb.Append(" AND ");
                }
                // Append(object) calls each criterion's ToString, so rendering errors such as an
                // invalid slot type appear here.
                sb.Append(crit);
            }
            return string.Format(CultureInfo.InvariantCulture, " where [ {0} ]", sb);
        }
    }
}
