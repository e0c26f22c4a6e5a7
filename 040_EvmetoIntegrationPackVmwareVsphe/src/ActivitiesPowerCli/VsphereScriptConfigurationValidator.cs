/*
 * Checks a VsphereScriptConfiguration before a run. The default set must have a server, user name
 * and password, and every numbered set with a non-empty configuration name must have all three as
 * well.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
    public class VsphereScriptConfigurationValidator : 
        ConfigurationHelper<VsphereScriptConfiguration>
    {        
        #region Constructors

        public VsphereScriptConfigurationValidator(VsphereScriptConfiguration config) :
            base(config)
        {
        }

        #endregion

        #region Public methods

        public void ValidateConfig()
        {
            // Protocol and port are not among the checked fields.
            ValidateRequiredConfigProperty("Server", ActivityConfig.Server);
            ValidateRequiredConfigProperty("User Name", ActivityConfig.UserName);
            ValidateRequiredConfigProperty("Password", ActivityConfig.Password);

            // Numbered sets are visited from 1 upward while the index stays below MaxConfigCount.
            // An unnamed set is skipped, so a partly filled unnamed set still passes.
            for (int index = 1; index < MaxConfigCount; ++index)
            {
                string configNamePropertyName = ConfigurationHelper<VsphereScriptConfiguration>.ConfigurationNamePropertyName(index);
                string configName = (string) GetPropertyValue(configNamePropertyName);

                if (configName.IsNullOrEmpty())
                {
                    continue;
                }

                string serverProperty = ConfigurationHelper<VsphereScriptConfiguration>.ServerPropertyName(index);
                string userNameProperty = ConfigurationHelper<VsphereScriptConfiguration>.UserNamePropertyName(index);
                string passwordProperty = ConfigurationHelper<VsphereScriptConfiguration>.PasswordPropertyName(index);

                var server = (string) GetPropertyValue(serverProperty);
                var userName = (string) GetPropertyValue(userNameProperty);
                var password = (string) GetPropertyValue(passwordProperty);

                // Numbered fields are reported under their property names, whereas the default set
                // uses the readable labels passed above.
                ValidateRequiredConfigProperty(serverProperty, server);
                ValidateRequiredConfigProperty(userNameProperty, userName);
                ValidateRequiredConfigProperty(passwordProperty, password);
            }
        }

        #endregion
    }
}
