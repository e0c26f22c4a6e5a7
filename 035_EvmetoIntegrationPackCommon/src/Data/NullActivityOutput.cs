/*
 * Accepts output configuration calls and ignores them. The type and description methods return
 * this same instance, and both WithFilter overloads hand back the shared NullActivityFilter, so a
 * chain that continues on the filter also does nothing.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Provides an implementation of <see cref="IActivityOutput"/> that does nothing.
    /// </summary>
    public class NullActivityOutput : IActivityOutput
    {
        /// <summary>
        /// The null instance.
        /// </summary>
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
        /// The relations argument is dropped, so no filter relations are recorded.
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
