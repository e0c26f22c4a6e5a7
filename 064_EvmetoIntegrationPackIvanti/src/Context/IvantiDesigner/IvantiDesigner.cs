/*
 * Base for per-activity designers, each bound to one context and one business object. Design
 * always runs inputs, then outputs, then filters. Subclasses fill in each step and may leave any
 * step empty.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;

namespace Evmeto.IntegrationPack.Ivanti.Context.IvantiDesigner
{
    internal abstract class IvantiDesigner
    {
        protected abstract void DesignInputs();
        protected abstract void DesignOutputs();
        protected abstract void DesignFilters();

        protected IDesignContext Ctx { get; }
        protected BusinessObject BusinessObject { get; }

        protected IvantiDesigner(IDesignContext ctx, BusinessObject businessObject)
        {
            Ctx = ctx;
            BusinessObject = businessObject;
        }

        public virtual void Design()
        {
            DesignInputs();
            DesignOutputs();
            DesignFilters();
        }
    }
}
