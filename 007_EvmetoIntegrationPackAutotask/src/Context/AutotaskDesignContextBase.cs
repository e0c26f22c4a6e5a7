/*
 * Extends the shared design context so activity designers can add filters that come back as
 * Autotask filter designers, which add an AsString step on top of the base filter designer.
 */
using Evmeto.Common.Integration.Activity.Context2;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Context
{
    public abstract class AutotaskDesignContextBase : DesignContextBase
    {
        private readonly IActivityDesigner _designer;

        protected AutotaskDesignContextBase(IActivityDesigner designer, IRedesignRequest redesignRequest) : base(designer, redesignRequest)
        {
            _designer = designer;
        }

        public IFilterDesigner DesignFilter(string name)
        {
            var filter = _designer.AddFilter(name);
            return new AutotaskFilterDesigner(filter);
        }
    }

    public class AutotaskFilterDesigner : FilterDesigner
    {
        private readonly IActivityFilter _filter;

        public AutotaskFilterDesigner(IActivityFilter filter) : base(filter)
        {
            _filter = filter;
        }

        /// <summary>
        /// Sets the relations on the wrapped filter and returns this same designer so further calls
        /// can be chained.
        /// </summary>
        public IFilterDesigner AsString()
        {
            _filter.WithRelations((Relation)14342);
            return this;
        }
    }
}
