/*
 * Turns the stored configuration into the VsphereServiceConfig used to connect. A blank
 * configuration name, or a name for which GetConfigIndex yields no index, selects the unnumbered
 * default set. Otherwise the numbered set at that index is read through helper-built property
 * names. The certificate flag always comes from the single shared setting.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;

using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    public class VsphereServiceConfigProvider : ConfigurationHelper<VsphereConfiguration>
    {
        public VsphereServiceConfigProvider(VsphereConfiguration activityConfig) : base(activityConfig)
        {
        }

        public VsphereServiceConfig GetServiceConfig(string configName)
        {
            if (configName.IsNullOrEmpty())
            {
                return GetServiceConfigDefault();
            }

            var configIndex = GetConfigIndex(GetProperty(configName));
            return GetServiceConfig(configIndex);
        }

        private VsphereServiceConfig GetServiceConfig(int? index)
        {
            // A null index falls back to the default set instead of failing.
            if (!index.HasValue)
            {
                return GetServiceConfigDefault();
            }
            
            string userName = (string)GetPropertyValue(UserNamePropertyName(index));
            string password = (string)GetPropertyValue(PasswordPropertyName(index));
            string serverUrl = (string)GetPropertyValue(ServerUrlPropertyName(index));

            // SkipCertificateValidation has no numbered variant, so every set shares it.
            var serviceConfig = new VsphereServiceConfig
            {
                UserName = userName,
                Password = password,
                ServerUrl = serverUrl,
                SkipCertificateValidation = ActivityConfig.SkipCertificateValidation
            };

            return serviceConfig;
        }

        /// <summary>
        /// Used both for a blank name and for an unresolved index.
        /// </summary>
        private VsphereServiceConfig GetServiceConfigDefault()
        {
            var serviceConfig = new VsphereServiceConfig
            {
                UserName = ActivityConfig.UserName,
                Password = ActivityConfig.Password,
                ServerUrl = ActivityConfig.ServerUrl,
                SkipCertificateValidation = ActivityConfig.SkipCertificateValidation
            };

            return serviceConfig;
        }
    }
}
