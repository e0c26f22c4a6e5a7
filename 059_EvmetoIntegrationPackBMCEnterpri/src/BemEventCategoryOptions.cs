/*
 * Holds the event category codes as string constants, one for each management area, so callers can
 * set a category with a named constant instead of a literal.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    // See BEM Event Options Help
    public sealed class BemEventCategoryOptions
    {
        /// <summary>
        /// Each value must stay identical to its entry in Strings.EventCategoryOptions, because
        /// nothing links the two.
        /// </summary>
        public const string SlaMgmt = "SLA_MANAGEMENT";
        public const string CapacityMgmt = "CAPACITY_MANAGEMENT";
        public const string ServiceContinuityMgmt = "SERVICE_CONTINUITY_MANAGEMENT";
        public const string AvailabilityMgmt = "AVAILABILITY_MANAGEMENT";
        public const string IncidentMgmt = "INCIDENT_MANAGEMENT";
        public const string ConfigurationMgmt = "CONFIGURATION_MANAGEMENT";
        public const string ReleaseMgmt = "RELEASE_MANAGEMENT";
        public const string ProblemMgmt = "PROBLEM_MANAGEMENT";
        public const string ChangeMgmt = "CHANGE_MANAGEMENT";
        public const string OperationsMgmt = "OPERATIONS_MANAGEMENT";
        public const string SecurityMgmt = "SECURITY_MANAGEMENT";
        public const string FinancialMgmt = "FINANCIAL_MANAGEMENT";
        public const string ServiceDeskMgmt = "SERVICE_DESK_MANAGEMENT";

        /// <summary>
        /// The private constructor stops instances from being made; the class only holds constants.
        /// </summary>
        private BemEventCategoryOptions()
        {
        }
    }
}
