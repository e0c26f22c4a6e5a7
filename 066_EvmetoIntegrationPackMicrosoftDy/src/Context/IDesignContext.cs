using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    /// <summary>
    /// This class provides all the services and access to designer inputs and outputs. 
    /// </summary>
    public interface IDesignContext : IDesignContextBase, IInputContext
    {
        /// <summary>
        /// Connection used at design time to look up entities.
        /// </summary>
        IDynamicsService Service { get; }

        /// <summary>
        /// Full entity list offered to the designer.
        /// </summary>
        IEnumerable<IEntityInfo> AllEntities { get; }

        /// <summary>
        /// This methos returns equivalent entity info when called from the Design part of the activity. It has more information than the execution equivalent
        /// </summary>
        IEntityInfo EntityDetails(string displayName);

        /// <summary>
        /// Access to the configuration file at design time; the execute context has no such member.
        /// </summary>
        ConfigFileHelper ConfigFile { get; }
    }
}
