namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    /// <summary>
    /// Filter sent to the Orchestrator web service.
    /// </summary>
    public class ServerFilter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public Operator Op { get; set; }

        /// <summary>
        /// Values are bit flags; only Eq and Ne are accepted by the mappers.
        /// </summary>
        public enum Operator { Default = 1, Eq = 2, Ne = 4 }
    }
}
