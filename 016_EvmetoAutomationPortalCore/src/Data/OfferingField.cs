namespace Evmeto.AutomationPortal.Core.Data
{
    /// <summary>
    /// One submitted field value of a request, as GetRequest returns it in RequestDetails.Data.
    /// </summary>
    public class OfferingField
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
        public string TimezoneOffset { get; set; }
    }
}
