/*
 * Abstract base for activity designers that joins the shared explorer helpers to the designer
 * interface; subclasses supply DesignActivity.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceNow.Discovery
{
    public abstract class ServiceNowDesignerBase : ServiceNowDiscoverableBase, IServiceNowActivityDesigner
    {
        public abstract void DesignActivity(IDesignContext context);
        protected ServiceNowDesignerBase(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }
    }
}
