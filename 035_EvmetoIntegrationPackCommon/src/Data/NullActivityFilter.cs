/*
 * Stands in where a filter must be returned but nothing should be registered. Every builder call
 * ignores its arguments and returns the same object, so a chain such as WithRelations followed by
 * WithListBrowser runs without effect.
 */
using System.Collections;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Provides an implementation of <see cref="IActivityFilter"/> that does nothing.
    /// </summary>
    public class NullActivityFilter : IActivityFilter
    {
        /// <summary>
        /// The null activity filter instance.
        /// </summary>
        public static readonly NullActivityFilter Instance = new NullActivityFilter();

        public IActivityFilter WithDateTimeBrowser()
        {
            return this;
        }

        public IActivityFilter WithEnumBrowser(System.Type type)
        {
            return this;
        }

        public IActivityFilter WithListBrowser(IEnumerable items)
        {
            return this;
        }

        /// <summary>
        /// The params items are discarded just like those of the IEnumerable overload.
        /// </summary>
        public IActivityFilter WithListBrowser(params object[] items)
        {
            return this;
        }

        public IActivityFilter WithBooleanBrowser()
        {
            return this;
        }

        public IActivityFilter WithFileBrowser()
        {
            return this;
        }

        public IActivityFilter WithFolderBrowser()
        {
            return this;
        }

        public IActivityFilter WithRelations(Relation relations)
        {
            return this;
        }
    }
}
