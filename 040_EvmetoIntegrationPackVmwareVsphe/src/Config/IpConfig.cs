/*
 * Loads and checks the integration pack's JSON configuration file. Create reads the file as UTF-8,
 * deserializes it with Json.NET into this tree and then validates it. Validation goes down the
 * tree: the PowerCLI section must exist, every script config needs a Name, and every parameter and
 * output needs its required strings. Each validation failure and each deserialization error is
 * raised as IpConfigException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Evmeto.Common.Extensions;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Service;
using Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Config
{
  public class IpConfig : IValidate
  {
    public static IpConfig Create(string configFilePath)
    {
      if (configFilePath.IsNullOrEmpty())
      {
        throw new ArgumentNullException(nameof(configFilePath));
      }

      // Errors from reading the file, such as a missing file, are not wrapped and come out as the
      // I/O exceptions themselves.
      string configJson = File.ReadAllText(configFilePath, Encoding.UTF8);
      IpConfig ipConfig = Deserialize(configFilePath, configJson);
      // Validation runs only through Create. An IpConfig deserialized any other way is not
      // checked.
      ipConfig.Validate();

      return ipConfig;
    }

    private static IpConfig Deserialize(string configFilePath, string configJson)
    {
      try
      {
        return JsonConvert.DeserializeObject<IpConfig>(configJson);
      }
      catch (Exception e)
      {
        string file = Path.GetFileName(configFilePath);
        // Only the file name goes into the message, not the full path. The original error is kept
        // as the inner exception.
        throw new IpConfigException("Error deserializing JSON configuration file " + file + ": " + e.Message + ";", e);
      }
    }

    #region Helpers

    /// <summary>
    /// Bound to the JSON key "PowerCLI". Without that key this stays null and Validate throws.
    /// </summary>
    [JsonProperty("PowerCLI")]
    public PowerCliConfig PowerCli { get; set; }

    #endregion

    #region Validation

    public void Validate()
    {
      if (PowerCli == null)
      {
        throw new IpConfigException("IpConfig PowerCLI must be configured.");
      }

      PowerCli.Validate();
    }

    #endregion
  }

  public class IpConfigException : Exception
  {
    public IpConfigException(string msg) : base(msg)
    {
    }

    public IpConfigException(string msg, Exception inner) : base(msg, inner)
    {
    }
  }

  public class PowerCliConfig : IValidate
  {
    /// <summary>
    /// Matches the Name exactly, including case. Only a null or empty requested name throws. A
    /// non-empty name that matches no entry returns null.
    /// </summary>
    public ScriptConfig GetScriptConfig(string name)
    {
      var scriptConfig = ScriptConfigList.FirstOrDefault(sc => sc.Name == name);
      if (name.IsNullOrEmpty())
      {
        throw new IpConfigException("Invalid script configuration: " + name + ".");
      }

      return scriptConfig;
    }

    #region Helpers 

    [JsonProperty("ScriptConfig")]
    public IList<ScriptConfig> ScriptConfigList { get; set; } = new List<ScriptConfig>();

    #endregion

    #region Validation

    public void Validate()
    {
      // Stops at the first script config that fails.
      foreach (var scriptConfig in ScriptConfigList)
      {
        scriptConfig.Validate();
      }
    }

    #endregion
  }

  public class ScriptConfig : IValidate
  {
    [JsonProperty("Name")]
    public string Name { get; set; }

    [JsonProperty("Parameters")]
    public IList<Parameter> Parameters { get; set; }

    [JsonProperty("Outputs")]
    public IList<Output> Outputs { get; set; }

    #region Validation

    public void Validate()
    {
      if (Name.IsNullOrEmpty())
      {
        throw new IpConfigException("ScriptConfig Name must be configured.");
      }

      // Parameters and Outputs may be missing or empty. Only the entries that are present are
      // validated.
      if (Parameters?.Any() == true)
      {
        foreach (var parm in Parameters)
        {
          parm.Validate();
        }
      }

      if (Outputs?.Any() == true)
      {
        foreach (var output in Outputs)
        {
          output.Validate();
        }
      }
    }

    #endregion
  }

  public class Parameter : IValidate
  {
    [JsonProperty("Name")]
    public string Name { get; set; }

    [JsonProperty("InputName")]
    public string InputName { get; set; }

    [JsonProperty("DataType")]
    public string DataType { get; set; }

    /// <summary>
    /// Values and IsPassword are optional and are not validated. When absent, Values is an empty
    /// list and IsPassword is false.
    /// </summary>
    [JsonProperty("Values")]
    public IList<string> Values { get; set; } = new List<string>();

    [JsonProperty("IsPassword")]
    public bool IsPassword { get; set; }

    #region Validation

    public void Validate()
    {
      if (Name.IsNullOrEmpty())
      {
        throw new IpConfigException("Parameter Name must be configured.");
      }

      if (InputName.IsNullOrEmpty())
      {
        throw new IpConfigException("Parameter InputName must be configured.");
      }

      if (DataType.IsNullOrEmpty())
      {
        throw new IpConfigException("Parameter DataType must be configured.");
      }
    }

    #endregion
  }

  public class Output : IValidate
  {
    [JsonProperty("Name")]
    public string Name { get; set; }

    [JsonProperty("PublishName")]
    public string PublishName { get; set; }

    [JsonProperty("DataType")]
    public string DataType { get; set; }

    #region Validation

    public void Validate()
    {
      // Name, PublishName and DataType are checked in that order, and only the first missing one
      // is reported.
      if (Name.IsNullOrEmpty())
      {
        throw new IpConfigException("Output Name must be configured.");
      }

      if (PublishName.IsNullOrEmpty())
      {
        throw new IpConfigException("Output PublishName must be configured.");
      }

      if (DataType.IsNullOrEmpty())
      {
        throw new IpConfigException("Output DataType must be configured.");
      }
    }

    #endregion
  }
}
