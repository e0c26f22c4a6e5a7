/*
 * Returns slot definitions for one cell and event class from the shared SlotDefinitionRepository.
 * On a miss it queries the injected service and stores the result, so later calls for the same
 * pair skip the service.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public class EventSlotDefinitionBuilder
    {
        public EventSlotDefinitionBuilder(WebService.IImpactManagerService imService)
        {
            ImpactManagerService = imService;
        }

        public WebService.SlotDefinitions BuildSlotDefinitions(string cellName, string eventClass)
        {
            var instance = SlotDefinitionRepository.Instance;
            var slotDefinitions = instance.GetSlotDefinitions(cellName, eventClass);
            if (slotDefinitions != null)
            {
                return slotDefinitions;
            }
            // Uses only the first returned class definition, so the query must return at least one
            // for the class.
            slotDefinitions = ImpactManagerService.QueryEventClassDefinitions(cellName, eventClass, null, true)[0].SlotDefinitions;
            instance.SetSlotDefinitions(cellName, eventClass, slotDefinitions);
            return slotDefinitions;
        }

        private WebService.IImpactManagerService ImpactManagerService { get; set; }
    }
}
