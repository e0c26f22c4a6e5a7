/*
 * Resolves the vSphere server, user name and password from a configuration name. It picks either
 * the unnumbered default set or one numbered set of a VsphereScriptConfiguration, and it always
 * takes protocol and port from the shared fields.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    public class VsphereConnectionInfoProvider :
        ConfigurationHelper<VsphereScriptConfiguration>
    {        
        #region Constructors

        public VsphereConnectionInfoProvider(VsphereScriptConfiguration activityConfig) :
            base(activityConfig)
        {
        }

        #endregion

        public VsphereConnectionInfo GetConnectionInfo(string configName)
        {
            // A null or empty name means the activity's Configuration input was left blank, so the
            // default set is used.
            if (configName.IsNullOrEmpty())
            {
                return GetConnectionInfoDefault();
            }

            // The name is mapped to a numbered set through the helper's GetProperty and
            // GetConfigIndex; when no index comes back, the default set is used instead.
            int? configIndex = ConfigurationHelper<VsphereScriptConfiguration>.GetConfigIndex(GetProperty(configName));
            return GetConnectionInfo(configIndex);
        }

        #region Get connection info

        private VsphereConnectionInfo GetConnectionInfo(int? index)
        {
            if (index == null)
            {
                return GetConnectionInfoDefault();
            }

            // Numbered fields are read by property names built from the index, so the
            // configuration class must have a property under each built name.
            var userName = (string) GetPropertyValue(UserNamePropertyName(index));
            var password = (string) GetPropertyValue(PasswordPropertyName(index));
            var server = (string) GetPropertyValue(ServerPropertyName(index));

            return new VsphereConnectionInfo
            {
                Server = server,
                UserName = userName,
                Password = password,
                Protocol = ActivityConfig.Protocol,
                Port = ActivityConfig.Port
            };
        }

        private VsphereConnectionInfo GetConnectionInfoDefault()
        {
            return new VsphereConnectionInfo
            {
                Server = ActivityConfig.Server,
                UserName = ActivityConfig.UserName,
                Password = ActivityConfig.Password,
                Protocol = ActivityConfig.Protocol,
                Port = ActivityConfig.Port
            };
        }

        #endregion
    }
}
