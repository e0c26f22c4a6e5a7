/*
 * Gives configuration classes reflection-based access to up to ten numbered connection sets. A set
 * is a group of public properties whose names share a suffix: none for the default set, or 1 to 9.
 * Name builders create the names by appending the index, and a null index adds nothing. Lookups go
 * by exact property name or by exact property value. A failed lookup throws a RunbookException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Config
{
  public abstract class ConfigurationHelper<T>
  {
    /// <summary>
    /// Covers the unindexed default set plus indexes 1 to 9.
    /// </summary>
    public const int MaxConfigCount = 10;

    protected ConfigurationHelper(T activityConfig)
    {
      ActivityConfig = activityConfig;
    }

    protected T ActivityConfig { get; }

    /// <summary>
    /// Read through reflection on every access, including public properties inherited by T.
    /// </summary>
    protected static IEnumerable<PropertyInfo> ConfigProperties => typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);

    /// <summary>
    ///   Returns a list of names of configurations (specifically the values of the Configuration Name properties).
    /// </summary>
    public IList<string> GetConfigNames()
    {
      var configNames = new List<string>();

      for (int configIndex = 0; configIndex < MaxConfigCount; configIndex++)
      {
        // Index 0 becomes null so that the first name looked up is "ConfigurationName", not
        // "ConfigurationName0".
        var indexToUse = configIndex == 0 ? (int?)null : configIndex;

        var configName = (string)GetPropertyValue(ConfigurationNamePropertyName(indexToUse));
        if (!configName.IsNullOrEmpty())
        {
          configNames.Add(configName);
        }
      }

      return configNames;
    }

    /// <summary>
    ///   Gets the PropertyInfo for the config with the specified value
    /// </summary>
    protected PropertyInfo GetProperty(string value)
    {
      // Both null and empty input throw ArgumentNullException.
      if (value.IsNullOrEmpty())
      {
        throw new ArgumentNullException(nameof(value));
      }

      // Every public property is compared, not just the ConfigurationName ones, using the value's
      // ToString and a case-sensitive match. The first match in reflection order wins. A name
      // equal to, say, a server value can therefore return a Server property.
      foreach (var p in ConfigProperties)
      {
        var val = p.GetValue(ActivityConfig);
        if (val != null && val.ToString().Equals(value, StringComparison.Ordinal))
        {
          return p;
        }
      }

      throw new Evmeto.Common.Integration.Exception.RunbookException("Cannot find property for property value " + value);
    }

    /// <summary>
    ///   Returns the value of the config property with the specified name
    /// </summary>
    protected object GetPropertyValue(string name)
    {
      // Matching is case-sensitive, so "server2" does not find Server2.
      var prop = ConfigProperties.FirstOrDefault(p => p.Name.Equals(name, StringComparison.Ordinal));
      if (prop == null)
      {
        throw new Common.Integration.Exception.RunbookException("Invalid property " + name + ".");
      }

      return prop.GetValue(ActivityConfig);
    }

    /// <summary>
    ///   Gets the index number for the specified config property. For example,
    ///   returns 3 for ConfigurationName3.
    /// </summary>
    protected static int? GetConfigIndex(PropertyInfo prop)
    {
      if (prop == null)
      {
        throw new ArgumentNullException(nameof(prop));
      }

      if (prop.Name.IsNullOrEmpty())
      {
        throw new ArgumentException("Property name cannot be null.");
      }

      for (int configIndex = 0; configIndex < MaxConfigCount; configIndex++)
      {
        var indexToUse = configIndex == 0 ? (int?)null : configIndex;

        // Only ConfigurationName properties map to an index. For example, "ConfigurationName7"
        // returns 7, "ConfigurationName" returns null, and anything else falls through to the
        // exception.
        if (prop.Name.Equals(ConfigurationNamePropertyName(indexToUse), StringComparison.Ordinal))
        {
          return indexToUse;
        }
      }

      throw new Common.Integration.Exception.RunbookException("Cannot determine config index from config property " + prop.Name);
    }

    /// <summary>
    ///   Name (not value) of the named Config Name property. E.g. for index 4, "ConfigurationName4"
    /// </summary>
    protected static string ConfigurationNamePropertyName(int? index)
    {
      // A null int? interpolates as an empty string, which is why the default set's names have no
      // suffix.
      return $"ConfigurationName{index}";
    }

    protected static string ServerPropertyName(int? index)
    {
      return $"Server{index}";
    }

    protected static string ServerUrlPropertyName(int? index)
    {
      return $"ServerUrl{index}";
    }

    protected static string UserNamePropertyName(int? index)
    {
      return $"UserName{index}";
    }

    protected static string PasswordPropertyName(int? index)
    {
      return $"Password{index}";
    }

    protected static string AuthSourcePropertyName(int? index)
    {
      return $"AuthSource{index}";
    }

    protected static void ValidateRequiredConfigProperty(string propertyName, string propertyValue)
    {
      // Only null and empty fail. A value made only of whitespace passes.
      if (string.IsNullOrEmpty(propertyValue))
      {
        throw Evmeto.IntegrationLibrary.Vmware.Vsphere.Service.ExceptionFactory.MissingConfigurationPropertyException(propertyName);
      }
    }
  }
}
