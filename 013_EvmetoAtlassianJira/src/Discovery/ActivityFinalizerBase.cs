using EnsureThat;
using Evmeto.Atlassian.Jira.Core.Models;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Forwards IFinalizeContext members to the wrapped context and tracks the most recent activity
    /// builder.
    /// </summary>
    public abstract class ActivityFinalizerBase : DiscoverableBase, IActivityFinalizer, IFinalizeContext
    {
        private readonly IFinalizeContext _context;

        public Type CommandType { get; }

        public abstract void FinalizeActivity();

        /// <summary>
        /// Starts as the null builder so SetParameter before any set is chosen has a target instead
        /// of a null reference.
        /// </summary>
        private ICommandActivityBuilder _activityBuilder = NullCommandActivityBuilder.Instance;
        protected ActivityFinalizerBase(IFinalizeContext context)
        {
            _context = Ensure.Any.IsNotNull(context, nameof(context));
            // The command type is resolved once, from the activity name, at construction.
            CommandType = GetCommandType(_context.ActivityName);
        }

        #region Implementation of IFinalizeContext

        /// <summary>Gets the name of the activity.</summary>
        /// <value>The name of the activity.</value>
        public string ActivityName => _context.ActivityName;

        /// <summary>Gets the properties.</summary>
        /// <value>The properties.</value>
        public IDictionary<string, string> Properties => _context.Properties;

        /// <summary>Sets the parameter.</summary>
        /// <param name="parameterName">Name of the parameter.</param>
        /// <returns>The builder.</returns>
        public ICommandParameterBuilder SetParameter(string parameterName)
        {
            return _activityBuilder.SetParameter(parameterName);
        }

        /// <summary>Uses the parameter set.</summary>
        /// <param name="name">The name.</param>
        /// <returns>The activity builder.</returns>
        public ICommandActivityBuilder UseParameterSet(string name)
        {
            // Keeps the returned builder so later SetParameter calls go to this set.
            return _activityBuilder = _context.UseParameterSet(name);
        }

        /// <summary>Determines whether [is parameter set] [the specified identifier].</summary>
        /// <param name="id">The identifier.</param>
        public bool IsParameterSet(string id)
        {
            return _context.IsParameterSet(id);
        }
        #region Implementation of IFinalizeContext

        /// <summary>Determines whether [is filter set] [the specified identifier].</summary>
        /// <param name="id">The identifier.</param>
        public bool IsFilterSet(string id)
        {
            return _context.IsFilterSet(id);
        }

        /// <summary>Lists the filters that are set.</summary>
        /// <returns>Enumerates the items.</returns>
        public IEnumerable<string> ListFiltersThatAreSet()
        {
            return _context.ListFiltersThatAreSet();
        }

        /// <summary>Lists the parameters that are set.</summary>
        /// <returns>The collection of parameters</returns>
        public IEnumerable<string> ListParametersThatAreSet()
        {
            return _context.ListParametersThatAreSet();
        }

        #endregion

        #endregion

        public ICommandActivityBuilder FinalizeUsingParameterSet(string parameterSetName)
        {
            // The extension runs on the wrapped context, not on this object, so its result is
            // stored here to keep SetParameter aimed at the finalized set.
            _activityBuilder = _context.FinalizeUsingParameterSet(CommandType, parameterSetName);

            return _activityBuilder;
        }
    }
}
