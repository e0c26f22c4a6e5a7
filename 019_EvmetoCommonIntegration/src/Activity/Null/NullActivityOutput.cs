/*
 * An IActivityOutput whose setup methods do nothing and return itself. Its WithFilter calls switch
 * the chain over to the shared no-op filter.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Null
{
    public class NullActivityOutput : IActivityOutput
    {
        private NullActivityOutput()
        {
        }

        public static readonly NullActivityOutput Instance = new NullActivityOutput();

        public IActivityOutput AsNumber()
        {
            return this;
        }

        public IActivityOutput AsDateTime()
        {
            return this;
        }

        public IActivityOutput AsString()
        {
            return this;
        }

        public IActivityOutput WithDescription(string description)
        {
            return this;
        }

        /// <summary>
        /// The return type is a filter, so the chain continues on NullActivityFilter.Instance
        /// rather than on this output. The relations argument is ignored.
        /// </summary>
        public IActivityFilter WithFilter(Relation relations)
        {
            return NullActivityFilter.Instance;
        }

        public IActivityFilter WithFilter()
        {
            return NullActivityFilter.Instance;
        }
    }
}
