using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.HaloItsm.Core;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    /// <summary>
    /// Use this class as the base class for an activity designer, to provide several common methods.
    /// </summary>
    internal abstract class ActivityDesignerBase : DiscoveryBase, IDesignContext
    {
        /// <summary>
        /// Every context member exposed by this class forwards here; only AddParameter also records
        /// the builder locally.
        /// </summary>
        private readonly IDesignContext _context;
        /// <summary>
        /// Holds only parameters added through AddParameter or AddDynamicParameter, so the
        /// AddAllowedValues and AddSortOptions overloads silently do nothing for a name that was
        /// not added first.
        /// </summary>
        private readonly Dictionary<string, IActivityParameterBuilder> _parameters = new Dictionary<string, IActivityParameterBuilder>();
        /// <summary>
        /// Each reference list is fetched from the connection at most once per designer, on first
        /// use, so a designer that never reads a list never makes that request.
        /// </summary>
        private readonly Lazy<IList<Site>> _sites;
        private readonly Lazy<IList<Team>> _teams;
        private readonly Lazy<IList<Service>> _services;
        private readonly Lazy<IList<Priority>> _priority;
        private readonly Lazy<IList<TicketType>> _ticketTypes;
        private readonly Lazy<IList<TicketStatus>> _ticketStatus;

        /// <summary>
        /// A list of constant default urgency values, which will never change.
        /// </summary>
        /// <remarks>
        /// Urgencies are defined by the default HaloPSA deploymeent.
        /// If these values are changed, they should be updated in the discovery class too.
        /// </remarks>
        protected IEnumerable<NamedResource> Urgencies = new List<NamedResource>
        {
            new NamedResource(1, "1. High"),
            new NamedResource(2, "2. Medium"),
            new NamedResource(3, "3. Low")
        };

        /// <summary>
        /// A list of constant default impact values, which will never change.
        /// </summary>
        /// <remarks>
        /// Impact levels are defined by the default HaloPSA deploymeent.
        /// If these values are changed, they should be updated in the discovery class too.
        /// </remarks>
        protected IEnumerable<NamedResource> Impacts = new List<NamedResource>
        {
            new NamedResource(0, "Unknown"),
            new NamedResource(1, "1. Company Wide"),
            new NamedResource(2, "2. Multiple Users Affected"),
            new NamedResource(3, "3. Single User Affected")
        };

        /// <summary>
        /// A list of constant default risk level values, which will never change.
        /// </summary>
        /// <remarks>
        /// Risk levels are defined by the default HaloPSA deploymeent.
        /// If these values are changed, they should be updated in the discovery class too.
        /// </remarks>
        protected IEnumerable<NamedResource> RiskLevel = new List<NamedResource>
        {
            new NamedResource(0, "Unknown"),
            new NamedResource(1, "Low Risk"),
            new NamedResource(2, "Medium Risk"),
            new NamedResource(3, "High Risk")
        };

        /// <summary>
        /// Only the lambdas capture the connection; no request is sent until one of the lists is
        /// first read.
        /// </summary>
        protected ActivityDesignerBase(IDesignContext context, IHaloConnection connection)
            : base(connection, context.Properties)
        {
            // The base constructor has already read context.Properties, so a null context fails
            // there before this check is reached.
            _context = Ensure.Any.IsNotNull(context);
            _sites = new Lazy<IList<Site>>(() => connection.Sites.List(null));
            _teams = new Lazy<IList<Team>>(() => connection.Teams.List(null));
            _services = new Lazy<IList<Service>>(() => connection.Services.List());
            _priority = new Lazy<IList<Priority>>(() => connection.Priority.List());
            _ticketTypes = new Lazy<IList<TicketType>>(() => connection.TicketType.List());
            _ticketStatus = new Lazy<IList<TicketStatus>>(() => connection.TicketStatus.List());
        }

        /// <summary>
        /// Attempts to retrieve a parameter value which has already been
        /// added, using <see cref="IActivityParameterBuilder"/>.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <param name="result">The parameter value.</param>
        /// <returns><c>true</c> if the parameter already exists, <c>false</c> otherwise.</returns>
        protected bool TryGetParameter(string parameterName, out IActivityParameterBuilder result)
            => Parameters.TryGetValue(parameterName, out result);

        /// <summary>
        /// Gets the parameters which have already been added.
        /// </summary>
        protected IReadOnlyDictionary<string, IActivityParameterBuilder> Parameters => _parameters;

        /// <summary>
        /// Gets a list of services, to be presented as a user option.
        /// </summary>
        protected IList<Service> Services => _services.Value;

        /// <summary>
        /// Gets a list of priorities, to be presented as a user option.
        /// </summary>
        protected IEnumerable<Priority> Priorities => _priority.Value;

        /// <summary>
        /// Gets a list of sites, to be presented as a user option.
        /// </summary>
        protected IEnumerable<Site> Sites => _sites.Value;

        /// <summary>
        /// Gets a list of ticket statuses, to be presented as a user option.
        /// </summary>
        protected IEnumerable<TicketStatus> TicketStatus => _ticketStatus.Value;

        /// <summary>
        /// Gets a list of teams, to be presented as a user option.
        /// </summary>
        protected IEnumerable<Team> Teams => _teams.Value;

        /// <summary>
        /// Gets a list of departments, to be presented as a user option.
        /// </summary>
        protected IEnumerable<NamedResource> Departments => Teams.Where(x => x.DepartmentId.HasValue)
            .Select(x => new NamedResource(x.DepartmentId.Value, x.DepartmentName));

        /// <summary>
        /// Gets a list of ticket types, to be used when validating other fields.
        /// </summary>
        protected IEnumerable<TicketType> TicketTypes => _ticketTypes.Value;

        /// <summary>
        /// Gets the ticket statuses which apply to a specified ticket type.
        /// </summary>
        /// <param name="ticketType">The ticket type.</param>
        /// <returns>The ticket statuses for the specified ticket type.</returns>
        public IEnumerable<TicketStatus> GetTicketStatus(TicketType ticketType)
            => TicketStatus.Where(x => x.TicketType == 0 || x.TicketType == ticketType.Id);

        /// <inheritdoc cref="IDiscoveryGateway.DesignActivity"/>
        public abstract void DesignActivity();

        /// <summary>
        /// Adds a discovery parameter.
        /// </summary>
        /// <param name="id">The discovery parameter ID.</param>
        /// <returns>An <see cref="IDiscoveryParameterBuilder"/>, to be used to configure the parameter.</returns>
        public IDiscoveryParameterBuilder AddDiscovery(string id) => _context.AddDiscovery(id);

        /// <summary>
        /// Adds a filter.
        /// </summary>
        /// <param name="id">The filter ID.</param>
        /// <returns>An <see cref="IActivityFilterBuilder"/>, to be used to configure the filter.</returns>
        public IActivityFilterBuilder AddFilter(string id) => _context.AddFilter(id);


        /// <summary>
        /// Adds an output.
        /// </summary>
        /// <param name="id">The output ID.</param>
        /// <returns>An <see cref="IActivityOutputBuilder"/>, to be used to configure the output.</returns>
        public IActivityOutputBuilder AddOutput(string id) => _context.AddOutput(id);

        /// <summary>
        /// Defines the supplied type as an output type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>An <see cref="IDesignContext"/>, for chaining.</returns>
        public IDesignContext AddOutputType(Type type) => _context.AddOutputType(type);

        /// <summary>
        /// Adds a new activity parameter to the collection.
        /// </summary>
        /// <param name="id">The parameter id.</param>
        /// <returns>An <see cref="IActivityParameterBuilder"/>, to be used to configure the parameter.</returns>
        public IActivityParameterBuilder AddParameter(string id)
        {
            // Adding the same id twice returns the first builder and does not call the context
            // again, so options from repeated calls build up on one parameter.
            return _parameters.GetOrAdd(id, _ => _context.AddParameter(id));
        }

        /// <inheritdoc />
        public string ActivityName => _context.ActivityName;

        /// <inheritdoc />
        public string ChangedProperty => _context.ChangedProperty;

        /// <inheritdoc />
        public IDictionary<string, string> Properties => _context.Properties;

        /// <inheritdoc />
        public bool HasPropertyChanged(string name) => _context.HasPropertyChanged(name);

        /// <summary>
        /// Adds a new activity dynamic parameter to the collection.
        /// </summary>
        /// <param name="id">The parameter id.</param>
        /// <returns>An <see cref="IActivityParameterBuilder"/>, to be used to configure the parameter.</returns>
        public IActivityParameterBuilder AddDynamicParameter(string id) => AddParameter(id).IsDynamic(true);

        /// <summary>
        /// Adds a new filter to the collection.
        /// <para>The filter will use the runtime type and name of the parameter as the PowerShell filter type and name.</para>
        /// </summary>
        /// <typeparam name="T">The data type.</typeparam>
        /// <param name="id">The filter id.</param>
        /// <returns>An <see cref="IActivityFilterBuilder"/>, to be used to configure the filter.</returns>
        public IActivityFilterBuilder AddFilter<T>(string id) => _context.AddFilter(id).WithDataType<T>();

        /// <summary>
        /// Registers the supplied type as an output for the activity, where the output will be
        /// In the form of properties, indicated by <see cref="OperationalOutputAttribute"/>s.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        public void AddSmartOutputs<T>() => _context.AddOutputFor<T>();

        /// <summary>
        /// Adds a list of allowed values - these values will be presented as dropdown options
        /// in the PowerShell activity configuration form.
        /// </summary>
        /// <param name="parameterName">The parameter name to apply the values to.</param>
        /// <param name="items">The list of options.</param>
        protected void AddAllowedValues(string parameterName, params object[] items)
        {
            // A parameter that was not added first is skipped without error, so options must be
            // applied after AddParameter, not before.
            if (!Parameters.TryGetValue(parameterName, out var parameter)) return;

            parameter.WithOptions(items);
        }

        /// <summary>
        /// Adds a list of allowed values - these values will be presented as dropdown options
        /// in the PowerShell activity configuration form.
        /// </summary>
        /// <param name="parameterName">The parameter name to apply the values to.</param>
        /// <param name="options">The list of options.</param>
        /// <remarks>
        /// The items added to the list are reference data items, like a Site or Item, where
        /// the ID is passed to the activity and the name presented in the form.
        /// </remarks>
        protected void AddAllowedValues(string parameterName, IEnumerable<IReferenceValue> options)
        {
            // Options are taken as they come; WithAllowedValues drops duplicate IDs and orders the
            // rest by name.
            if (!Parameters.TryGetValue(parameterName, out var parameter)) return;

            parameter.WithAllowedValues(options);
        }

        /// <summary>
        /// Adds sorting options based on the selected sort type
        /// </summary>
        /// <param name="name">Parameter name to add sort .</param>
        /// <param name="sortType">Type of parameter to look for sortable properties on.</param>
        public void AddSortOptions(string name, Type sortType)
        {
            // Only properties carrying both a JSON name and an orderable SmartOutput attribute
            // become options.
            if (!Parameters.TryGetValue(name, out var parameter)) return;
            parameter.WithSortOptions(sortType);
        }

        /// <summary>
        /// Adds a list of allowed values - these values will be presented as dropdown options
        /// in the PowerShell activity configuration form.
        /// </summary>
        /// <param name="parameterName">The parameter name to apply the values to.</param>
        /// <param name="options">The list of options.</param>
        /// <remarks>
        /// Because priorities are user configurable, each priority is listed separatley in the API.
        /// However, they may use the same value (ID). This method combines those so people know which
        /// ones to select.
        /// </remarks>
        protected void AddAllowedValues(string parameterName, IEnumerable<Priority> options)
        {
            // Priorities sharing an ID become one option, so the user picks a value, not a single
            // priority record.
            if (!Parameters.TryGetValue(parameterName, out var parameter)) return;

            // For example, IDs 1 "Critical", 1 "P1" and 2 "High" give option 1 shown as
            // "Critical/P1" and option 2 shown as "High".
            foreach (var group in options.GroupBy(x => x.Id))
            {
                // Distinct removes names repeated within a group, so two records both named "P1"
                // with ID 1 show once.
                parameter
                    .WithOption(group.Key)
                    .WithDisplayName(string.Join("/",
                        group.Select(x => x.Name).Distinct()));
            }
        }

        /// <summary>
        /// Adds a list of allowed values - these values will be presented as dropdown options
        /// in the PowerShell activity configuration form.
        /// </summary>
        /// <param name="parameterName">The parameter name to apply the values to.</param>
        /// <param name="options">The list of options.</param>
        /// <remarks>
        /// The items added to the list are strings.
        /// </remarks>
        protected void AddAllowedValues(string parameterName, IEnumerable<string> options)
        {
            // Strings are sorted with the default comparer before they become options, so the
            // dropdown order never follows the source order.
            if (!Parameters.TryGetValue(parameterName, out var parameter)) return;

            parameter
                .WithOptions(options.OrderBy(x => x));
        }

        /// <summary>
        /// Registers the supplied type as an output for the activity, where the output will be
        /// In the form of properties, indicated by <see cref="OperationalOutputAttribute"/>s.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        public IDesignContext DesignSmartOutputs<T>()
            => _context.DesignSmartOutputs(typeof(T));

        /// <summary>
        /// The lists and parameters held here are not passed on; only this context is.
        /// </summary>
        protected void DesignUsingParameterSet(Type activityType, string parameterSetName)
            => DesignContextExtensions.DesignUsingParameterSet(this, activityType, parameterSetName);
    }
}
