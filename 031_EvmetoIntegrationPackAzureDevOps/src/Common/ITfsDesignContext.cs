/*
 * Fluent design-time chain scoped by collection, project and work item type. It ends in the
 * create, update or get-filter declarations that commands ask for.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public interface ITfsDesignContext
    {
        ITfsDesignContext WithCollection(string collection);

        ITfsDesignContext WithProject(string project);

        ITfsDesignContext WithWorkItemType(string workItemType);

        ITfsDesignContext WithInputsForCreate();

        ITfsDesignContext WithInputsForUpdate();

        ITfsDesignContext WithFiltersForGet();
    }
}
