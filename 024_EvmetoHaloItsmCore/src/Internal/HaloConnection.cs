/*
 * Acts as the single entry point to the Halo API. It holds one lazily built client per resource
 * kind and hands each one out through a property. Every client gets the same root URL string and
 * the same authenticator instance, so all of them draw access tokens from one source. Nothing
 * contacts the server at construction; the only work is the null check on the authenticator and
 * copying its ClientId. A client is created the first time its property is read, and that same
 * instance is returned on every later read.
 */
namespace Evmeto.HaloItsm.Core.Internal
{
    using System;
    using System.Net.Http;
    using EnsureThat;

    /// <summary>
    /// Root object of the Halo SDK. User resource clients are exposed via properties on this type.
    /// </summary>
    public sealed class HaloConnection : IHaloConnection
    {
        /// <summary>
        /// Each Lazy uses the default thread-safe mode, so when several threads read a property at
        /// once the client is still constructed only once. If a client's constructor throws, that
        /// exception is cached and rethrown on every later read of the property.
        /// </summary>
        private readonly Lazy<IItemClient> _items;
        private readonly Lazy<IUserClient> _users;
        private readonly Lazy<ISiteClient> _sites;
        private readonly Lazy<ITeamClient> _team;
        private readonly Lazy<IAssetClient> _assets;
        private readonly Lazy<IAgentClient> _agents;
        private readonly Lazy<ITicketClient> _tickets;
        private readonly Lazy<IClientClient> _clients;
        private readonly Lazy<IServiceClient> _services;
        private readonly Lazy<ICategoryClient> _category;
        private readonly Lazy<IPriorityClient> _priority;
        private readonly Lazy<ISupplierClient> _supplier;
        private readonly Lazy<ITicketStatusClient> _status;
        private readonly Lazy<IAttachmentClient> _attachments;
        private readonly Lazy<ITicketTypeClient> _ticketTypes;
        private readonly Lazy<IServiceLevelClient> _serviceLevels;

        /// <summary>
        /// Initialize a <see cref="HaloConnection"/> object, creating the subsequent resource clients.
        /// </summary>
        public HaloConnection(string resourceUrl, IAuthenticator authenticator)
        {
            // Ensure throws ArgumentNullException for a null authenticator here, before any
            // factory is stored. ClientId is copied once at construction, and later reads return
            // this stored value instead of asking the authenticator again.
            this.ClientId = Ensure.Any.IsNotNull(authenticator).ClientId;

            // The lambdas capture resourceUrl and authenticator without checking resourceUrl. For
            // UserClient the string becomes a Flurl Url and is null-checked only when the factory
            // runs, so a bad URL surfaces on the first property read rather than here.
            _items = new Lazy<IItemClient>(() => new ItemClient(resourceUrl, authenticator));
            _users = new Lazy<IUserClient>(() => new UserClient(resourceUrl, authenticator));
            _team = new Lazy<ITeamClient>(() => new TeamClient(resourceUrl, authenticator));
            _sites = new Lazy<ISiteClient>(() => new SiteClient(resourceUrl, authenticator));
            _assets = new Lazy<IAssetClient>(() => new AssetClient(resourceUrl, authenticator));
            _agents = new Lazy<IAgentClient>(() => new AgentClient(resourceUrl, authenticator));
            _tickets = new Lazy<ITicketClient>(() => new TicketClient(resourceUrl, authenticator));
            _clients = new Lazy<IClientClient>(() => new ClientClient(resourceUrl, authenticator));
            _services = new Lazy<IServiceClient>(() => new ServiceClient(resourceUrl, authenticator));
            // The TicketStatus property reads this field, and its factory builds a StatusClient to
            // serve as the ITicketStatusClient.
            _status = new Lazy<ITicketStatusClient>(() => new StatusClient(resourceUrl, authenticator));
            _category = new Lazy<ICategoryClient>(() => new CategoryClient(resourceUrl, authenticator));
            _priority = new Lazy<IPriorityClient>(() => new PriorityClient(resourceUrl, authenticator));
            _supplier = new Lazy<ISupplierClient>(() => new SupplierClient(resourceUrl, authenticator));
            _attachments = new Lazy<IAttachmentClient>(() => new AttachmentClient(resourceUrl, authenticator));
            _ticketTypes = new Lazy<ITicketTypeClient>(() => new TicketTypeClient(resourceUrl, authenticator));
            _serviceLevels = new Lazy<IServiceLevelClient>(() => new ServiceLevelClient(resourceUrl, authenticator));
        }

        /// <inheritdoc />
        public IServiceClient Services => _services.Value;

        /// <inheritdoc />
        public IAssetClient Assets => _assets.Value;

        /// <inheritdoc />
        public IClientClient Clients => _clients.Value;

        /// <inheritdoc />
        public IItemClient Items => _items.Value;

        /// <inheritdoc />
        public ITeamClient Teams => _team.Value;

        /// <inheritdoc />
        public IAttachmentClient Attachment => _attachments.Value;

        /// <inheritdoc />
        public IPriorityClient Priority => _priority.Value;

        /// <inheritdoc />
        public string ClientId { get; }

        /// <inheritdoc />
        public IAgentClient Agents => _agents.Value;

        /// <inheritdoc />
        public ISiteClient Sites => _sites.Value;

        /// <inheritdoc />
        public IUserClient Users => _users.Value;

        /// <inheritdoc />
        public ITicketClient Tickets => _tickets.Value;

        /// <inheritdoc />
        public ICategoryClient Category => _category.Value;

        /// <inheritdoc />
        public ITicketTypeClient TicketType => _ticketTypes.Value;

        /// <inheritdoc />
        public ITicketStatusClient TicketStatus => _status.Value;

        /// <inheritdoc />
        public IServiceLevelClient ServiceLevel => _serviceLevels.Value;

        /// <inheritdoc />
        public ISupplierClient Suppliers => _supplier.Value;
    }
}
