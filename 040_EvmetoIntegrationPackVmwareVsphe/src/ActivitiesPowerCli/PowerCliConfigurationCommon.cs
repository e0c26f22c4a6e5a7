/*
 * Base for activity configurations that hold the path to the integration pack's JSON configuration
 * file. Design adds that path as an input, with a file browser and a computed default. The default
 * joins the Program Files folder for the process bitness, a fixed Orchestrator extensions subpath,
 * a GUID folder and a fixed file name. Execute does nothing.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.Common.Extensions;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.ActivitiesPowerCli
{
  public abstract class PowerCliConfigurationCommon : IActivity
  {
    [ActivityInput("Configuration File Path")]
    public string ConfigurationFilePath { get; set; }

    public void Design(IActivityDesigner designer)
    {
      // The default is computed each time Design runs, so it follows the bitness of the process
      // doing the design.
      designer.AddInput("Configuration File Path")
        .WithDefaultValue(ConfigFilePathDefault)
        .WithFileBrowser();
    }

    public void Execute(IActivityRequest request, IActivityResponse response)
    {
    }

    #region Configuration
    /// <summary>
    /// Used only as a folder name in the default path.
    /// </summary>
    private static string IpGuid => "A514130C-9FA9-44B3-897A-BCD5A0E965CC";

    private static string ConfigFileName => $"Evmeto.IntegrationPack.Vmware.Vsphere.Configuration.json";

    /// <summary>
    /// Get the ProgramFiles folder. A 32-bit process uses the
    /// x86 Program Files folder, a 64-bit process the native one.
    /// </summary>
    private static string ProgramFilesFolder
    {
      get
      {
        if (!Environment.Is64BitProcess)
        {
          return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        }

        return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      }
    }

    // try to find the path to the IP's config file
    public static string ConfigFilePathDefault
    {
      get
      {
        string programFilesFolder = ProgramFilesFolder;

        // Environment.GetFolderPath returns an empty string when the folder is not available, and
        // in that case no default path is offered.
        if (!programFilesFolder.IsNullOrEmpty())
        {
          // For example, with Program Files at P the result is P\Common Files\Microsoft System
          // Center 2012\Orchestrator\Extensions\Support\Integration
          // Toolkit\{IpGuid}\Evmeto.IntegrationPack.Vmware.Vsphere.Configuration.json. The space
          // before the closing brace is inside the interpolation hole and adds no character.
          return $@"{programFilesFolder }\Common Files\Microsoft System Center 2012\Orchestrator\Extensions\Support\Integration Toolkit\{IpGuid}\{ConfigFileName}";
        }
        return null;
      }
    }
    #endregion
  }
}
