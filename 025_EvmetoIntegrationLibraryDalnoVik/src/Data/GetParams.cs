/*
 * Request options for a list call: row limit, fields, sort and filters. Sort and Search are
 * derived as text from the other properties.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Extensions;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class GetParams
    {
        public int? MaxRows { get; set; }

        /// <summary>
        /// Example: SortField "Name" with Descending true gives "Name desc". Without a SortField
        /// the result is null, whatever Descending says.
        /// </summary>
        public string Sort
        {
            get
            {
                if (this.SortField.IsNullOrEmpty())
                {
                    return null;
                }

                var result = this.Descending ? "desc" : "asc";
                return this.SortField + " " + result;
            }
        }

        public string SortField { get; set; }

        public IList<string> Fields { get; set; }

        public bool Descending { get; set; }

        public IList<Filter> Filters { get; set; }

        /// <summary>
        /// Joins each Filter's ToString with commas; an empty list gives an empty string and a null
        /// list gives null.
        /// </summary>
        public string Search
        {
            get
            {
                if (this.Filters != null)
                {
                    return string.Join(",", this.Filters);
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
