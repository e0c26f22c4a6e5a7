namespace Evmeto.HaloItsm.Core
{
    /// <summary>
    /// Entry point holding one client for each area of the web API, plus the client id in use.
    /// </summary>
    public interface IHaloConnection
    {
        /// <summary>
        /// All agents
        /// </summary>
        IAgentClient Agents { get; }

        /// <summary>
        /// All attachments
        /// </summary>
        IAttachmentClient Attachment { get; }

        /// <summary>
        /// Client identifier
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// Ticket priorities
        /// </summary>
        IPriorityClient Priority { get; }

        /// <summary>
        /// Service level agreements
        /// </summary>
        IServiceLevelClient ServiceLevel { get; }

        /// <summary>
        /// Sites
        /// </summary>
        ISiteClient Sites { get; }

        /// <summary>
        /// Suppliers
        /// </summary>
        ISupplierClient Suppliers { get; }

        /// <summary>
        /// Teams
        /// </summary>
        ITeamClient Teams { get; }

        /// <summary>
        /// Tickets
        /// </summary>
        ITicketClient Tickets { get; }

        /// <summary>
        /// Ticket statuses
        /// </summary>
        ITicketStatusClient TicketStatus { get; }

        /// <summary>
        /// Ticket Type API Client.
        /// </summary>
        ITicketTypeClient TicketType { get; }

        /// <summary>
        /// Users
        /// </summary>
        IUserClient Users { get; }

        /// <summary>
        /// Categories, items, clients, assets and services, each read through its own client.
        /// </summary>
        ICategoryClient Category { get; }
        IItemClient Items { get; }
        IClientClient Clients { get; }
        IAssetClient Assets { get; }
        IServiceClient Services { get; }
    }
}
