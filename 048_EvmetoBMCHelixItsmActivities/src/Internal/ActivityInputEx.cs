namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using EnsureThat;
    using Evmeto.BMC.Helix.Itsm.Core;
    using Microsoft.SystemCenter.Orchestrator.Integration;

    /// <summary>                                            
    /// Class IActivityInputEx.
    /// </summary>
    public static class ActivityInputEx
    {
        /// <summary>
        /// Marks this input as required
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="isRequired">if set to <c>true</c> this input is required. Otherwise this input was not marked as required.</param>
        /// <returns>IActivityInput.</returns>
        public static IActivityInput Required(this IActivityInput source, bool isRequired = true)
        {
            // The guard runs before the flag is checked, so a null input throws even when
            // isRequired is true and nothing else would touch it.
            Ensure.Any.IsNotNull(source, nameof(source));

            // Only the false case calls NotRequired; for true the input is returned as it stands,
            // because this method never marks an input as required by itself.
            if (!isRequired)
            {
                return source.NotRequired();
            }

            return source;
        }
    }
}
