/*
 * Run-time context handed to commands. On top of the request inputs, filters, response and logger
 * kept by ExecuteContextBase, it carries the SolarWinds service and its metadata. It also offers
 * field and table lookups read through a config helper built from the given path.
 */
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;
using Evmeto.IntegrationPack.SolarWinds.Command;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public class ExecuteContext : ExecuteContextBase, IExecuteContext
    {
        public ExecuteContext(IActivityRequest activityRequest, IActivityResponse activityResponse, ILogger logger, ISolarWindsService service, string configFilePath) : base(activityRequest, activityResponse, logger)
        {
            Service = service;
            ConfigFile = new ConfigFileHelper(configFilePath);
        }

        #region ISolarWindsContext Members

        public ISolarWindsService Service { get; }

        /// <summary>
        /// Metadata is fetched from Service on each read; the context keeps no separate field for
        /// it.
        /// </summary>
        public IMetadataService Metadata => Service.Metadata;

        #endregion

        #region IExecuteContext Members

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
