/*
 * Fixes the finalized activity type to T.
 */
using System;
using Evmeto.HaloItsm.Core;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal abstract class ActivityFinalizerBase<T> : ActivityFinalizerBase
    {
        protected ActivityFinalizerBase(IFinalizeContext context, IHaloConnection connection)
            : base(context, connection)
        {
        }

        /// <summary>
        /// An omitted name reaches the context as null, because this explicit argument replaces the
        /// base overload's "Default".
        /// </summary>
        protected void FinalizeParameterSet(string parameterSetName = null, IFormatProvider formatProvider = null)
        {
            FinalizeParameterSet(typeof(T), parameterSetName, formatProvider);
        }
    }
}
