namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// Paging data of a list answer: the cursor of the last item and whether more pages follow.
    /// </summary>
    public class ResourcesBase
    {
        public bool HasNext { get; set; }
        public int? LastId { get; set; }
    }
}
