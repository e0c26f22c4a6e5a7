/*
 * Fetches the event class definitions for a cell straight from the injected service, with no
 * caching. It passes nulls and false where EventSlotDefinitionBuilder passes a class name and
 * true.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public class EventClassDefinitionBuilder
    {
        public EventClassDefinitionBuilder(WebService.IImpactManagerService imService)
        {
            ImpactManagerService = imService;
        }

        public IEnumerable<WebService.ClassDefinition> BuildClassDefinitions(string cellName)
        {
            return ImpactManagerService.QueryEventClassDefinitions(cellName, null, null, false);
        }

        private WebService.IImpactManagerService ImpactManagerService { get; set; }
    }
}
