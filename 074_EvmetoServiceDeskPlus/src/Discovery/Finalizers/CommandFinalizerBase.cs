/*
 * Base for finalizers that map an activity's design-time inputs onto a parameter set of the
 * underlying command. A subclass calls UseParameterSet first and then maps each parameter in one
 * of three ways. It can pass the parameter through, render set filters as a filter expression, or
 * render values as a hash table expression; the last two use PowerShellFormatProvider. Discovery
 * properties come from the finalize context, and the default request template comes from
 * ServiceDeskInfo.
 */
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal abstract class CommandFinalizerBase
    {
        private readonly IFinalizeContext _context;
        private readonly ServiceDeskInfo _serviceDeskInfo;

        /// <summary>
        /// Until UseParameterSet runs, this holds a NullCommandActivityBuilder. Calls made earlier
        /// go to that object rather than to a parameter set of the context, so mappings must follow
        /// UseParameterSet.
        /// </summary>
        private ICommandActivityBuilder _activityBuilder = new NullCommandActivityBuilder();

        protected CommandFinalizerBase(ServiceDeskInfo serviceDeskInfo, IFinalizeContext context)
        {
            _serviceDeskInfo = Ensure.Any.IsNotNull(serviceDeskInfo, nameof(serviceDeskInfo));
            _context = Ensure.Any.IsNotNull(context, nameof(context));
        }

        public abstract void FinalizeActivity();

        public RequestTemplate GetDefaultRequestTemplate()
        {
            return _serviceDeskInfo.GetDefaultRequestTemplate();
        }

        protected bool AnyFilters()
        {
            // True once at least one filter has been set on the activity.
            return _context.ListFiltersThatAreSet().Any();
        }

        protected string GetDiscoveryValueOrDefault(string key)
        {
            return _context.Properties.GetValueOrDefault(key);
        }

        protected ICommandActivityBuilder PassThruParameter(string parameterName)
        {
            // Maps the activity parameter onto the command parameter of the same name.
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));

            return SetParameter(parameterName)
                .ToParameter(parameterName);
        }

        protected ICommandActivityBuilder SetFiltersParameter(string parameterName)
        {
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));

            // With no filters set, the parameter is left unmapped. Either way the current builder
            // is returned for chaining.
            if (AnyFilters())
            {
                SetParameter(parameterName)
                    .ToFilterExpression(new PowerShellFormatProvider());
            }

            return _activityBuilder;
        }

        protected ICommandParameterBuilder SetParameter(string parameterName)
        {
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));

            return _activityBuilder.SetParameter(parameterName);
        }

        protected ICommandActivityBuilder SetValuesParameter(string parameterName)
        {
            Ensure.String.IsNotNullOrEmpty(parameterName, nameof(parameterName));

            return SetParameter(parameterName)
                .ToHashTableExpression(new PowerShellFormatProvider());
        }

        protected bool TryGetDiscoveryProperty(string key, out string result)
        {
            // A false result leaves result at its default, null for string.
            return _context.Properties.TryGetValue(key, out result);
        }

        /// <summary>
        /// Replaces the current builder, so every later SetParameter call targets this parameter
        /// set; calling it again switches sets.
        /// </summary>
        protected ICommandActivityBuilder UseParameterSet(string name)
        {
            _activityBuilder = _context.UseParameterSet(name);
            return _activityBuilder;
        }
    }
}
