using System;
using System.IO;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Service;

namespace Evmeto.IntegrationLibrary.Salesforce.Storage
{
    /// <summary>
    /// Where the local cache keeps the schema and reference pick-lists of one org: a folder for the
    /// server and client id under the given directory.
    /// </summary>
    public class StorageConfig
    {
        public StorageConfig(SalesforceServiceConfig serviceConfig, string directory)
        {
            ServiceConfig = serviceConfig;
            Directory = directory;
        }

        /// <summary>
        /// Read when the cache is used, so settings made on it after this config was built count.
        /// </summary>
        public SalesforceServiceConfig ServiceConfig { get; }

        public string Directory { get; }

        /// <summary>
        /// e.g. "acme.my.salesforce.com_3MVG9" for that server and client id.
        /// </summary>
        public string OrgDirectory
        {
            get
            {
                var name = new Uri(ServiceConfig.ServerUrl).Authority + "_" + ServiceConfig.ClientId;
                var invalid = Path.GetInvalidFileNameChars();
                return Path.Combine(Directory, new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()));
            }
        }
    }
}
