using System.Collections.Generic;

namespace Evmeto.IntegrationPack.RunbookManagement.Service
{
    /// <summary>
    /// Request information.
    /// </summary>
    public class RequestInfo
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the property to order by.
        /// </summary>
        /// <value>The name of the order by.</value>
        public string OrderBy { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the results are in descending order.
        /// </summary>
        /// <value><c>true</c> if descending; otherwise, <c>false</c>.</value>
        public bool Descending { get; set; }

        /// <summary>
        /// Gets or sets the limit.
        /// </summary>
        /// <value>The limit.</value>
        public int Limit { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has limit.
        /// </summary>
        /// <value><c>true</c> if this instance has limit; otherwise, <c>false</c>.</value>
        public bool HasLimit => Limit > 0;

        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        /// <value>The filters.</value>
        public IList<Filter> Filters { get; set; } = new List<Filter>();

        #endregion
    }
}
