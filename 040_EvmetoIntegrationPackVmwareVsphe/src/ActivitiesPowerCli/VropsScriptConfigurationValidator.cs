/*
 * Checks that the vROps configuration has usable connection sets before the activity runs. The
 * default set must have a server, a user name and a password. Each numbered set 1 to 9 is checked
 * only when its ConfigurationName is non-empty. AuthSource is never required. The first failure
 * throws the exception built by ExceptionFactory and stops the check.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
  public class VropsScriptConfigurationValidator : ConfigurationHelper<VropsScriptConfiguration>
  {
    public VropsScriptConfigurationValidator(VropsScriptConfiguration config) : base(config)
    {
    }

    public void ValidateConfig()
    {
      // first validate the default config
      ValidateRequiredConfigProperty("Server", ActivityConfig.Server);
      ValidateRequiredConfigProperty("User Name", ActivityConfig.UserName);
      ValidateRequiredConfigProperty("Password", ActivityConfig.Password);

      // there are a fixed number of available configs.
      // skip 1 because the first set of names is handled above
      for (int configIndex = 1; configIndex < MaxConfigCount; configIndex++)
      {
        var configNamePropertyName = ConfigurationNamePropertyName(configIndex);
        // GetPropertyValue throws a RunbookException if the configuration type has no
        // ConfigurationName property for this index.
        var configName = (string)GetPropertyValue(configNamePropertyName);

        if (configName.IsNullOrEmpty())
        {
          continue;
        }

        var serverPropertyName = ServerPropertyName(configIndex);
        var userNamePropertyName = UserNamePropertyName(configIndex);
        var passwordPropertyName = PasswordPropertyName(configIndex);

        var server = (string)GetPropertyValue(serverPropertyName);
        var userName = (string)GetPropertyValue(userNamePropertyName);
        var password = (string)GetPropertyValue(passwordPropertyName);

        // Numbered sets report the raw property name in the error, such as "Server2", while the
        // default set above reports display names such as "User Name".
        ValidateRequiredConfigProperty(serverPropertyName, server);
        ValidateRequiredConfigProperty(userNamePropertyName, userName);
        ValidateRequiredConfigProperty(passwordPropertyName, password);
      }
    }
  }
}
