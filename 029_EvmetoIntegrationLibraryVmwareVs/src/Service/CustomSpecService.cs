/*
 * Reads vSphere guest customization specifications through the server's CustomizationSpecManager,
 * returning their names or a single spec fetched by name.
 */
using System.Collections.Generic;
using VMware.Vim;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using System.Linq;
using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class CustomSpecService : ServiceUtility, ICustomSpecService
    {
        public CustomSpecService(VimClient vimClient, IVsphereService vsphereSvc) : base(vimClient, vsphereSvc)
        {
        }

        public IEnumerable<string> GetCustomSpecs()
        {
            var infos = CustomSpecManager.Info;
            if (infos == null)
                return Enumerable.Empty<string>();
            // The projection is lazy, so names are read from the captured Info array only when the
            // caller enumerates the result.
            return infos.Select((info) => info.Name);
        }

        public CustomizationSpec GetCustomSpec(string name)
        {
            // Checks existence first, so a missing name produces an ArgumentException that names
            // the spec.
            if (!CustomSpecManager.DoesCustomizationSpecExist(name))
                throw new ArgumentException("Specified Customization Spec '" + name + "' not found.");

            return CustomSpecManager.GetCustomizationSpec(name).Spec;
        }

        private CustomizationSpecManager _customSpecManager;
        /// <summary>
        /// Fetches the manager view from the server on first use and caches it for later calls on
        /// this instance.
        /// </summary>
        private CustomizationSpecManager CustomSpecManager
        {
            get
            {
                if (_customSpecManager != null)
                    return _customSpecManager;

                var mor = VimClient.ServiceContent.CustomizationSpecManager;

                _customSpecManager = (CustomizationSpecManager)VimClient.GetView(mor, null);

                return _customSpecManager;
            }
        }
    }
}
