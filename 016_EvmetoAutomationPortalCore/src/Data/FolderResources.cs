using System.Collections.Generic;

namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// REST API Resource that contains a collection of folders.
    /// </summary>
    public class FolderResources : ResourcesBase
    {
        /// <summary>
        /// One page of folders. GetOfferingFolders appends these and follows LastId while HasNext
        /// is set.
        /// </summary>
        public List<OfferingFolder> Items { get; set; }
    }
}
