/*
 * Builds the URL query string for a data request. Control settings (.full, .case_sensitive,
 * .maxResults, .firstResult, .group, .sort, _ctx.domain) live in a dictionary keyed by name, so
 * setting one again replaces it. Field filters go into a list, so the same field can appear more
 * than once. ToString and the implicit string conversion write the control entries first, then the
 * filters, joined by '&'. MaxTotalResults stays on the object and is never sent; GetItems uses it
 * to cap results on the client.
 */
using Evmeto.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web;

// ReSharper disable once CheckNamespace
namespace Evmeto.IntegrationPack.Cisco.Pi.Service
{
    public class Query
    {
        private readonly IDictionary<string, QueryParamValue> _controlParams = new Dictionary<string, QueryParamValue>();
        private readonly IList<QueryParam> _params = new List<QueryParam>();

        /// <summary>
        /// Defaults are case-sensitive, full result set, pages of 1000 and no total cap;
        /// FirstResult and the other settings stay unset and are left out of the URL.
        /// </summary>
        public Query()
        {
            CaseSensitive = true;
            FullResultSet = true;
            MaxQueryResults = 1000;
            MaxTotalResults = null;
        }

        /// <summary>
        /// Copies the containers, not the QueryParamValue objects inside them, so later Set or Add
        /// calls on either query do not affect the other.
        /// </summary>
        public Query(Query other)
        {
            _controlParams = new Dictionary<string, QueryParamValue>(other._controlParams);
            _params = new List<QueryParam>(other._params);
            MaxTotalResults = other.MaxTotalResults;
        }

        public bool FullResultSet
        {
            get => GetControlParamBoolValue(".full");
            set => SetControlParamValue(".full", value);
        }

        public bool CaseSensitive
        {
            get => GetControlParamBoolValue(".case_sensitive");
            set => SetControlParamValue(".case_sensitive", value);
        }

        /// <summary>
        /// Not part of the URL; CiscoPiService.GetItems reads it to stop paging and trim the last
        /// page, and null means no cap.
        /// </summary>
        public int? MaxTotalResults { get; set; }

        /// <summary>
        /// Reads back 0 when unset.
        /// </summary>
        public int MaxQueryResults
        {
            get => GetControlParamIntValue(".maxResults");
            set => SetControlParamValue(".maxResults", value);
        }

        public int FirstResult
        {
            get => GetControlParamIntValue(".firstResult");
            set => SetControlParamValue(".firstResult", value);
        }

        /// <summary>
        /// Null or empty values are ignored, so once Group is set, this setter cannot clear it;
        /// Domain behaves the same way.
        /// </summary>
        public string Group
        {
            get => GetControlParamStrValue(".group");
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    SetControlParamValue(".group", value);    
                }
            }
        }

        public string Domain
        {
            get => GetControlParamStrValue("_ctx.domain");
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    SetControlParamValue("_ctx.domain", value);
                }
            }

        }

        /// <summary>
        /// A null or empty field leaves any earlier sort in place; otherwise the new sort replaces
        /// it, so SortBy("severity", "Descending") produces .sort=-severity.
        /// </summary>
        public void SortBy(string sortField, string sortDirection)
        {
            if (sortField.IsNullOrEmpty())
            {
                return;
            }

            var sortParam = new QueryParamSortExpression(sortField, sortDirection);
            SetControlParamValue(".sort", sortParam);
        }

        /// <summary>
        /// Stored values are strings that reach bool.Parse and int.Parse through QueryParamValue's
        /// implicit conversion, so a missing key reads as false, 0 or empty rather than throwing.
        /// </summary>
        private bool GetControlParamBoolValue(string name)
        {
            return _controlParams.ContainsKey(name) && bool.Parse(_controlParams[name]);
        }

        private int GetControlParamIntValue(string name)
        {
            return _controlParams.ContainsKey(name) ? int.Parse(_controlParams[name]) : 0;
        }

        private string GetControlParamStrValue(string name)
        {
            return _controlParams.ContainsKey(name) ? _controlParams[name] : string.Empty;
        }

        private void SetControlParamValue(string name, bool value)
        {
            // Booleans are written in lowercase, giving true or false in the URL, which bool.Parse
            // reads back.
            SetControlParamValue(name, value.ToString().ToLower());
        }

        private void SetControlParamValue(string name, int value)
        {
            SetControlParamValue(name, value.ToString());
        }

        private void SetControlParamValue(string name, string value)
        {
            SetControlParamValue(name, new QueryParamValue(value));
        }

        private void SetControlParamValue(string name, QueryParamValue value)
        {
            _controlParams[name] = value;
        }

        public QueryParamValue GetControlParamValue(string name)
        {
            return _controlParams.ContainsKey(name) ? _controlParams[name] : null;
        }

        /// <summary>
        /// Filter parameters accumulate, so adding the same name twice sends it twice.
        /// </summary>
        public void AddQueryParamValue(string name, string value)
        {
            AddQueryParamValue(name, new QueryParamValue(value));
        }

        public void AddQueryParamValue(string name, QueryParamValue value)
        {
            _params.Add(new QueryParam(name, value));
        }

        public static implicit operator string(Query query)
        {
            return query.ToString();
        }

        public override string ToString()
        {
            return BuildQuery();
        }

        private string BuildQuery()
        {
            string prefix = string.Empty;
            var q = new StringBuilder();

            // Names and values are URL-encoded separately, and each pair after the first is
            // prefixed with '&', giving pairs such as .maxResults=1000.
            foreach (string controlParamName in _controlParams.Keys)
            {
                string param = string.Format(CultureInfo.InvariantCulture, "{0}{1}={2}", prefix, HttpUtility.UrlEncode(controlParamName), _controlParams[controlParamName].Encode());
                q.Append(param);
                prefix = "&";
            }

            foreach (QueryParam queryParam in _params)
            {
                string param = string.Format(CultureInfo.InvariantCulture, "{0}{1}={2}", prefix, HttpUtility.UrlEncode(queryParam.Name), queryParam.Value.Encode());
                q.Append(param);
                prefix = "&";
            }            

            return q.ToString();
        }
    }

    public class QueryParam
    {
        public QueryParam(string name, QueryParamValue value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public QueryParamValue Value { get; }
    }
}
