/*
 * Checks the stored configuration before an activity runs. The default set's user name, password
 * and server URL are always checked. Each numbered set is checked only when its configuration name
 * is filled in.
 */
using Evmeto.Common.Extensions;

using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Activities
{
    public class VsphereConfigurationValidator : ConfigurationHelper<VsphereConfiguration>
    {
        public VsphereConfigurationValidator(VsphereConfiguration config)
            : base(config)
        {
        }
        
        public void ValidateConfig()
        {
            ValidateRequiredConfigProperty("User Name", ActivityConfig.UserName);
            ValidateRequiredConfigProperty("Password", ActivityConfig.Password);
            ValidateRequiredConfigProperty("Server URL", ActivityConfig.ServerUrl);

            // Starts at 1 because the unnumbered set is checked above. MaxConfigCount is an
            // exclusive bound.
            for (int index = 1; index < MaxConfigCount; index++)
            {
                string configNameProperty = ConfigurationNamePropertyName(index);
                // A set whose name is null or empty is skipped entirely, even if its other fields
                // hold values.
                if (((string)GetPropertyValue(configNameProperty)).IsNullOrEmpty())
                {
                    continue;
                }

                string userNameProperty = UserNamePropertyName(index);
                string passwordProperty = PasswordPropertyName(index);
                string serverUrlProperty = ServerUrlPropertyName(index);

                string userName = (string)GetPropertyValue(userNameProperty);
                string password = (string)GetPropertyValue(passwordProperty);
                string serverUrl = (string)GetPropertyValue(serverUrlProperty);

                // Here the helper-built property name is reported, instead of a display label as
                // for the default set.
                ValidateRequiredConfigProperty(userNameProperty, userName);
                ValidateRequiredConfigProperty(passwordProperty, password);
                ValidateRequiredConfigProperty(serverUrlProperty, serverUrl);
            }
        }
    }
}
