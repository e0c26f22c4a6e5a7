namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    using System.Collections.Generic;
    using System.Management.Automation;

    /// <summary>
    /// Represents a list of <see cref="PSObject"/>s and the total number 
    /// of records available via a <see cref="Domain.Core.XenDesktop" /> "Get" call.
    /// </summary>
    public class PsObjectCollection
    {
        /// <summary>
        /// The total record count returned by a get request when paging is 
        /// not enabled (i.e. when the <see cref="PsObjectCollection"/> <see cref="PsObjects"/> length
        /// is the same as <see cref="TotalRecordCount"/>) or when an error occurs.
        /// </summary>
        public static int InvalidTotalRecordCount = -1;

        /// <summary>
        /// Initializes a new instance of <see cref="PsObjectCollection"/> to a known <see cref="PsObjects"/> collection
        /// and <see cref="TotalRecordCount"/>. 
        /// A <see cref="TotalRecordCount"/> value equal to <see cref="InvalidTotalRecordCount"/> signals no record available.</summary>
        /// <param name="psObjects">The <see cref="PSObject"/> collection <see cref="PsObjects"/> value.</param>
        /// <param name="totalRecordCount">The <see cref="TotalRecordCount"/> value.</param>
        public PsObjectCollection(ICollection<PSObject> psObjects, int totalRecordCount)
        {
            // The collection is stored as given, with no copy and no null check.
            this.PsObjects = psObjects;
            // A value of -1, which is InvalidTotalRecordCount, means the total is unknown.
            // Publishers only emit counts greater than this value.
            this.TotalRecordCount = totalRecordCount;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PsObjectCollection"/> to a known <see cref="PsObjects"/> collection.
        /// <see cref="TotalRecordCount"/> will be set to <see cref="InvalidTotalRecordCount"/>.
        /// </summary>
        /// <param name="psObjects">The <see cref="PSObject"/> collection <see cref="PsObjects"/> value.</param>
        public PsObjectCollection(ICollection<PSObject> psObjects)
            : this(psObjects, InvalidTotalRecordCount)
        {
        }

        /// <summary>
        /// Gets the list of <see cref="PSObject"/>s retrieved by a "Get" call;
        /// this can be used for further activity logic or task output.
        /// </summary>
        public ICollection<PSObject> PsObjects { get; private set; }

        /// <summary>
        /// Gets the total number of <see cref="PsObjects"/> available by a 
        /// "Get" call for a given filter criteria; this is <see cref="InvalidTotalRecordCount"/> 
        /// if no information can be retrieved about the total number of records or when paging is disabled.
        /// </summary>
        public int TotalRecordCount { get; set; }
    }
}
