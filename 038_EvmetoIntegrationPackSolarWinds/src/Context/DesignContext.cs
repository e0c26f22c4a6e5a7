/*
 * Design-time context for commands. It adds the SolarWinds service, its metadata, and field and
 * table lookups from a config file on top of the input handling in DesignContextBase. The config
 * helper is built once per context from the given path, and both lookups go through it.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using Evmeto.IntegrationPack.SolarWinds.Command;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public class DesignContext : DesignContextBase, IDesignContext
    {
        public DesignContext(IActivityDesigner designer, IRedesignRequest redesignRequest, ISolarWindsService service, string configFilePath) : base(designer, redesignRequest)
        {
            Service = service;
            ConfigFile = new ConfigFileHelper(configFilePath);
        }

        #region ISolarWindsContext Members

        public ISolarWindsService Service { get; }

        /// <summary>
        /// Metadata is read from Service on every access, so Service must not be null whenever
        /// Metadata is used.
        /// </summary>
        public IMetadataService Metadata => Service.Metadata;

        #endregion

        #region IDesignContext Members

        public IList<FieldInfo> GetFields(string objectName)
        {
            return ConfigFile.GetFields(objectName);
        }

        public string GetTables(string objectName)
        {
            return ConfigFile.GetTables(objectName);
        }

        private ConfigFileHelper ConfigFile { get; }
        #endregion
    }
}
