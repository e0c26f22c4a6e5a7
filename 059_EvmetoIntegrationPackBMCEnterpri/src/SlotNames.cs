/*
 * Maps readable names to the slot names used in event data, so code can read and write slots
 * without repeating literals.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager
{
    public sealed class SlotNames
    {
        public const string Message = "msg";
        public const string Severity = "severity";
        public const string OriginalSeverity = "mc_original_severity";
        public const string Priority = "mc_priority";
        public const string OriginalPriority = "mc_original_priority";
        public const string Status = "status";
        /// <summary>
        /// BemEvent.EventUpdateId searches for this same literal, so a change here must also be
        /// made there.
        /// </summary>
        public const string EventUpdateId = "mc_ueid";
        public const string Owner = "mc_owner";
        public const string SmcImpact = "mc_smc_impact";
        public const string EventCategory = "mc_event_category";
        public const string EventSubcategory = "mc_event_subcategory";
        public const string YesNo = "mc_yesno";
        public const string DateReception = "date_reception";
        public const string DateModification = "mc_date_modification";

        private SlotNames()
        {
        }
    }
}
