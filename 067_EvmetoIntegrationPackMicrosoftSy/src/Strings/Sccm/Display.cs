using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Sccm
{
  /// <summary>
  /// Display labels for the SCCM activity: the tasks it offers and the values of its list inputs. A value
  /// reaches the Configuration Manager cmdlet as it is written, so each must be one the cmdlet's parameter accepts.
  /// </summary>
  public static class Display
  {
    /// <summary>
    /// Each constant is a task's display name, and a new task needs both a constant and an entry in
    /// List.
    /// </summary>
    public class TaskOptions
    {
      public const string CreateSoftwareUpdateGroup = "Create Software Update Group";
      public const string UpdateSoftwareUpdateGroup = "Update Software Update Group";
      public const string AddSoftwareUpdateToGroup = "Add Software Update To Group";
      public const string GetSoftwareUpdateGroup = "Get Software Update Group";
      public const string GetSoftwareUpdate = "Get Software Update";
      public const string ImportComputer = "Import Computer";
      public const string StartContentDistribution = "Start Content Distribution";
      public const string RemoveDevice = "Remove Device";
      public const string GetDevice = "Get Device";
      public const string CreatePackage = "Create Package";
      public const string UpdatePackage = "Update Package";
      public const string GetPackage = "Get Package";
      public const string CreateProgram = "Create Program";

      /// <summary>
      /// List is alphabetical rather than in declaration order, so new entries go in alphabetical
      /// position.
      /// </summary>
      public static readonly IEnumerable<string> List = new[]
      {
        AddSoftwareUpdateToGroup,
        CreatePackage,
        CreateProgram,
        CreateSoftwareUpdateGroup,
        GetDevice,
        GetPackage,
        GetSoftwareUpdate,
        GetSoftwareUpdateGroup,
        ImportComputer,
        RemoveDevice,
        StartContentDistribution,
        UpdatePackage,
        UpdateSoftwareUpdateGroup,
      };
    }

    public class ProgramTypeOptions
    {
      public static readonly IEnumerable<string> List = new[] { "Standard", "Device" };
    }

    public class DiskSpaceUnitOptions
    {
      public static readonly IEnumerable<string> List = new[] { "KB", "MB", "GB" };
    }

    public class DriveModeOptions
    {
      /// <summary>
      /// These are the cmdlet's own value names, so spelling and case must match exactly.
      /// </summary>
      public static readonly IEnumerable<string> List = new[] { "RenameWithUnc", "RequiresDriveLetter", "RequiresSpecificDriveLetter" };
    }

    public class ProgramRunTypeOptions
    {
      public static readonly IEnumerable<string> List = new[] { "OnlyWhenUserIsLoggedOn", "WhetherOrNotUserIsLoggedOn", "OnlyWhenNoUserIsLoggedOn" };
    }

    public class RunModeOptions
    {
      public static readonly IEnumerable<string> List = new[] { "RunWithUserRights", "RunWithAdministrativeRights" };
    }

    public class RunTypeOptions
    {
      public static readonly IEnumerable<string> List = new[] { "Normal", "Minimized", "Maximized", "Hidden" };
    }

    public class DownloadProgramTypeOptions
    {
      public static readonly IEnumerable<string> List = new[] { "AsSoonAsPossible", "OnlyOverFastNetwork" };
    }

    /// <summary>
    /// The content type and the "Find Content By" choice make one input name, such as "Package ID".
    /// </summary>
    public class ContentTypeOptions
    {
      /// <summary>
      /// An entry and a SearchByOptions value joined by one space form an input name. For example,
      /// "Boot Image" with "Name" gives "Boot Image Name", so renaming an entry renames that input.
      /// </summary>
      public static readonly IEnumerable<string> List = new[]
      {
        "Application", "Boot Image", "Deployment Package", "Driver Package", "Operating System Image",
        "Operating System Installer", "Package", "Task Sequence",
      };
    }

    public class SearchByOptions
    {
      /// <summary>
      /// This holds the same values as UpdateByOptions but is kept separate. These values form part
      /// of input names, so changing them renames inputs.
      /// </summary>
      public static readonly IEnumerable<string> List = new[] { "ID", "Name" };
    }

    public class UpdateByOptions
    {
      public static readonly IEnumerable<string> List = new[] { "ID", "Name" };
    }

    public class DistributionPriorityOptions
    {
      public static readonly IEnumerable<string> List = new[] { "High", "Medium", "Low" };
    }

    public class PrestageBehaviorOptions
    {
      /// <summary>
      /// These pass to the cmdlet unchanged and must match its value names exactly.
      /// </summary>
      public static readonly IEnumerable<string> List = new[] { "ManualCopy", "DownloadDelta", "OnDemand" };
    }

    public class ShareTypeOptions
    {
      public static readonly IEnumerable<string> List = new[] { "ShareCommon", "ShareSpecific" };
    }

    public class UserAccountMigrationBehaviorOptions
    {
      /// <summary>
      /// Long as these are, they pass to the cmdlet unchanged and must match its value names
      /// exactly.
      /// </summary>
      public static readonly IEnumerable<string> List = new[]
      {
        "CaptureAllUserAccountsAndRestoreSpecifiedAccounts", "CaptureAndRestoreAllUserAccounts", "CaptureAndRestoreSpecifiedUserAccounts",
      };
    }
  }
}
