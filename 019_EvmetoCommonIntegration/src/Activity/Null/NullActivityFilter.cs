/*
 * An IActivityFilter whose configuration methods ignore their arguments and return the same
 * object. Chained filter setup therefore runs without recording anything.
 * NullActivityOutput.WithFilter hands out its shared Instance.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections;

namespace Evmeto.Common.Integration.Activity.Null
{
    public class NullActivityFilter : IActivityFilter
    {
        /// <summary>
        /// The type holds no state, so one shared instance can serve every caller.
        /// </summary>
        public static readonly NullActivityFilter Instance = new NullActivityFilter();


        public IActivityFilter WithDateTimeBrowser()
        {
            return this;
        }

        public IActivityFilter WithEnumBrowser(Type type)
        {
            return this;
        }

        public IActivityFilter WithListBrowser(IEnumerable items)
        {
            return this;
        }

        /// <summary>
        /// The items are neither stored nor enumerated; the call only continues the chain.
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
