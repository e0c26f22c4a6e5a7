/*
 * Lets design code add filters whose string comparison offers five relations instead of the base
 * set. DesignFilter and AsString hide the base members with new rather than overriding them, so
 * code holding a DesignContextBase or FilterDesigner reference runs the base versions.
 */
using Evmeto.Common.Integration.Activity.Context2;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    public abstract class VropsDesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest) : DesignContextBase(designer, redesignRequest)
    {
        private readonly IActivityDesigner _designer = designer;

        /// <summary>
        /// Adds the filter to the designer and wraps it so that the string setup below applies.
        /// </summary>
        public new IFilterDesigner DesignFilter(string name) => new VropsFilterDesigner(_designer.AddFilter(name));
    }

    public class VropsFilterDesigner(IActivityFilter filter) : FilterDesigner(filter), IFilterDesigner
    {
        private readonly IActivityFilter _filter = filter;

        public new IFilterDesigner AsString()
        {
            // Offers equals, not-equals, starts-with, ends-with and contains, and returns this so
            // calls can be chained.
            _filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.StartsWith | Relation.EndsWith | Relation.Contains);
            return this;
        }
    }
}
