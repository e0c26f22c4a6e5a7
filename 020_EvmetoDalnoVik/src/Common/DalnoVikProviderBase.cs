/*
 * Stores the service passed in and, during construction, loads the metadata from
 * Evmeto.DalnoVik.Configuration.xml in the folder of the assembly that contains this class. The
 * protected accessors throw a service-initialization exception when the stored value is null. A
 * null service is therefore accepted by the constructor and only fails when Service is read.
 */
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationLibrary.DalnoVik.Data;
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using System.IO;
using System.Reflection;

namespace Evmeto.DalnoVik.Common
{
    /// <summary>
    /// Represents a base for all classes dealing with design-time information presentation 
    /// to the end-user.
    /// </summary>
    public abstract class DalnoVikProviderBase
    {
        private IDalnoVikService _service;
        private DalnoVikMetadata _metadata;

        protected DalnoVikProviderBase(IDalnoVikService service)
        {
            Initialize(service);
        }

        private void Initialize(IDalnoVikService service)
        {
            _service = service;
            // The metadata is read in the constructor, so a missing assembly folder makes
            // construction itself throw; the second argument is passed as null.
            _metadata = new DalnoVikMetadata(ConfigFilePath, null);
        }

        private static string ConfigFilePath
        {
            get
            {
                var location = Assembly.GetExecutingAssembly().Location;
                var folder = Path.GetDirectoryName(location);
                // The location can give no folder, for example when the assembly was not loaded
                // from a file; the path is then refused instead of being combined with an empty
                // folder.
                if (string.IsNullOrEmpty(folder))
                {
                    throw ExceptionFactory.CannotObtainAssemblyFolder();
                }
                return Path.Combine(folder, "Evmeto.DalnoVik.Configuration.xml");
            }
        }

        protected IDalnoVikService Service
        {
            get
            {
                if (_service == null)
                {
                    throw ExceptionFactory.DalnoVikServiceInitialization();
                }

                return _service;
            }
        }

        protected DalnoVikMetadata DalnoVikMetadata
        {
            get
            {
                if (_metadata == null)
                {
                    throw ExceptionFactory.DalnoVikServiceInitialization();
                }

                return _metadata;
            }
        }
    }
}
