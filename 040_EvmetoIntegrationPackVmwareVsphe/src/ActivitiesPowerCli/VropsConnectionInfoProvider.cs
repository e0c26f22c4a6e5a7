/*
 * Turns a configuration name chosen by the user into a VropsConnectionInfo. An empty name or the
 * default set's name gives the unindexed Server, UserName, Password and AuthSource. Any other name
 * is found among the property values, mapped to its index, and used to read the numbered
 * properties. Port is shared by all sets.
 */
using Evmeto.Common.Extensions;
using Evmeto.IntegrationPack.Vmware.Vsphere.Config;
using Evmeto.IntegrationPack.Vmware.Vsphere.CommandPowerCli;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
  public class VropsConnectionInfoProvider : ConfigurationHelper<VropsScriptConfiguration>
  {
    public VropsConnectionInfoProvider(VropsScriptConfiguration activityConfig) : base(activityConfig)
    {
    }

    /// <summary>
    /// For example, if ConfigurationName3 holds "Lab", then GetProperty("Lab") returns
    /// ConfigurationName3 and GetConfigIndex gives 3. Server3, UserName3, Password3 and AuthSource3
    /// are then read. GetProperty throws a RunbookException when no property holds the name.
    /// GetConfigIndex throws one when the matching property is not a ConfigurationName property.
    /// </summary>
    public VropsConnectionInfo GetConnectionInfo(string configName)
    {
      if (configName.IsNullOrEmpty())
      {
        return GetConnectionInfoDefault();
      }

      var prop = GetProperty(configName);
      var index = GetConfigIndex(prop);

      return GetConnectionInfo(index);
    }

    private VropsConnectionInfo GetConnectionInfo(int? index)
    {
      // A null index means the name matched the unindexed ConfigurationName property, so the
      // default set is used.
      if (index == null)
      {
        return GetConnectionInfoDefault();
      }

      //get the property values
      var server = (string)GetPropertyValue(ServerPropertyName(index));
      var userName = (string)GetPropertyValue(UserNamePropertyName(index));
      var password = (string)GetPropertyValue(PasswordPropertyName(index));
      var
        authSource = (string)GetPropertyValue(AuthSourcePropertyName(index));

      var connectionInfo = new VropsConnectionInfo
      {
        Server = server,
        UserName = userName,
        Password = password,
        AuthSource = authSource,
        Port = ActivityConfig.Port
      };

      return connectionInfo;
    }

    private VropsConnectionInfo GetConnectionInfoDefault()
    {
      var connectionInfo = new VropsConnectionInfo
      {
        Server = ActivityConfig.Server,
        UserName = ActivityConfig.UserName,
        Password = ActivityConfig.Password,
        AuthSource = ActivityConfig.AuthSource,
        Port = ActivityConfig.Port
      };

      return connectionInfo;
    }
  }
}
