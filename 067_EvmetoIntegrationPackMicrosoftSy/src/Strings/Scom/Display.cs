/*
 * Holds the SCOM display text as compile-time string constants, plus a nested TaskOptions class
 * whose List gathers the task names. Single-word labels are built with nameof, so each equals its
 * own identifier, while multi-word labels are literals with spaces between the words. Every member
 * is const, so its text is copied into each compiled caller, and a changed value reaches other
 * assemblies only after they are rebuilt. The one static array in TaskOptions is the only member
 * that is not a constant.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Scom
{
  public static class Display
  {
    /// <summary>
    /// Scom through Password hold the connection labels. There is no Drive entry, unlike the SCCM
    /// configuration class.
    /// </summary>
    public const string Scom = "SCOM";
    public const string Configuration = "SCOM Configuration";
    public const string Server = "SCOM Server";
    public const string Port = "SCOM Server Port";
    public const string User = "SCOM User";
    public const string Password = "SCOM User Password";

    /// <summary>
    /// nameof(Task) evaluates to the text "Task" at compile time, so renaming this constant also
    /// changes the label it carries.
    /// </summary>
    public const string Task = nameof(Task);

    /// <summary>
    /// Id comes from nameof and reads "Id", while ComputerName and DisplayName are spaced literals.
    /// </summary>
    public const string Id = nameof(Id);
    public const string ComputerName = "Computer Name";
    public const string DisplayName = "Display Name";

    /// <summary>
    /// Recurse is a lone label whose value is simply "Recurse".
    /// </summary>
    public const string Recurse = nameof(Recurse);

    /// <summary>
    /// These eight count labels are spaced literals that each end in "Count", such as "Management
    /// Pack Count".
    /// </summary>
    public const string ManagementPackCount = "Management Pack Count";
    public const string ClassCount = "Class Count";
    public const string RuleCount = "Rule Count";
    public const string MonitorCount = "Monitor Count";
    public const string ClassInstanceCount = "Class Instance Count";
    public const string TaskCount = "Task Count";
    public const string TaskResultCount = "Task Result Count";
    public const string AlertCount = "Alert Count";

    /// <summary>
    /// The long run below mixes both forms. Name, Instance and other one-word keys use nameof, and
    /// compound names like ManagementPackTask become "Management Pack Task".
    /// </summary>
    public const string Name = nameof(Name);
    public const string Instance = nameof(Instance);
    public const string ManagementPackTask = "Management Pack Task";
    public const string ManagementPackName = "Management Pack Name";
    public const string ManagementGroupId = "Management Group Id";
    public const string ManagementGroup = "Management Group";
    public const string Accessibility = nameof(Accessibility);
    public const string Description = nameof(Description);
    public const string LanguageCode = "Language Code";
    public const string Comment = nameof(Comment);
    public const string Status = nameof(Status);
    public const string LastModified = "Last Modified";
    public const string TimeAdded = "Time Added";
    public const string InstanceName = "Instance Name";
    public const string Identifier = nameof(Identifier);
    public const string Abstract = nameof(Abstract);
    public const string XmlTag = "Xml Tag";
    public const string Base = nameof(Base);
    public const string Hosted = nameof(Hosted);
    public const string Singleton = nameof(Singleton);
    public const string Extension = nameof(Extension);
    public const string Credential = nameof(Credential);
    public const string BundleFile = "Bundle File";
    public const string ManagementPackFile = "Management Pack File";
    public const string TimeCreated = "Time Created";
    public const string KeyToken = "Key Token";
    public const string Version = nameof(Version);
    public const string VersionId = "Version Id";
    public const string Sealed = nameof(Sealed);
    public const string ContentReadable = "Content Readable";
    public const string FriendlyName = "Friendly Name";
    public const string DefaultLanguageCode = "Default Language Code";
    public const string ActiveLanguageCode = "Active Language Code";
    public const string Store = nameof(Store);
    public const string SchemaVersion = "Schema Version";
    public const string OriginalSchemaVersion = "Original Schema Version";
    public const string Registry = nameof(Registry);
    public const string Extensions = nameof(Extensions);
    public const string LifetimeManagers = "Lifetime Managers";
    public const string Features = nameof(Features);
    public const string ImageReferences = "Image References";
    public const string EntityTypes = "Entity Types";
    public const string ManagementPacks = "Management Packs";
    public const string Presentation = nameof(Presentation);
    public const string Monitoring = nameof(Monitoring);
    public const string DerivedTypes = "Derived Types";
    public const string LockObject = "Lock Object";
    public const string ManagementPack = "Management Pack";
    public const string HasNonCategoryOverride = "Has Non Category Override";
    /// <summary>
    /// Enabled and Target again mirror their identifiers through nameof.
    /// </summary>
    public const string Enabled = nameof(Enabled);
    public const string Target = nameof(Target);

    // ReSharper disable once InconsistentNaming
    public const string ConfirmDelivery = "Confirm Delivery";

    /// <summary>
    /// Remotable, Priority and Category follow the nameof form, so their values equal the
    /// identifiers.
    /// </summary>
    public const string Remotable = nameof(Remotable);
    public const string Priority = nameof(Priority);
    public const string DiscardLevel = "Discard Level";
    public const string Category = nameof(Category);
    public const string ConditionDetection = "Condition Detection";
    public const string DataSourceCollection = "Data Source Collection";
    public const string WriteActionCollection = "Write Action Collection";
    public const string Algorithm = nameof(Algorithm);
    public const string ParentMonitorID = "Parent Monitor ID";
    public const string RunAs = "Run As";
    public const string AlertSettings = "Alert Settings";
    
    /// <summary>
    /// TaskId through StatusLastModified spell each compound identifier as separate words; for
    /// instance, ProgressLastModified gives "Progress Last Modified".
    /// </summary>
    public const string TaskId = "Task Id";
    public const string BatchId = "Batch Id";
    public const string SubmittedBy = "Submitted By";
    public const string RunningAs = "Running As";
    public const string TargetObjectId = "Target Object Id";
    public const string TargetClassId = "Target Class Id";
    // ReSharper disable once InconsistentNaming
    public const string LocationId = "Location Id";
    public const string Output = nameof(Output);
    public const string ErrorCode = "Error Code";
    public const string ErrorMessage = "Error Message";
    public const string TimeScheduled = "Time Scheduled";
    public const string TimeStarted = "Time Started";
    public const string TimeFinished = "Time Finished";
    public const string ProgressValue = "Progress Value";
    public const string ProgressMessage = "Progress Message";
    public const string ProgressData = "Progress Data";
    public const string ProgressLastModified = "Progress Last Modified";
    public const string StatusLastModified = "Status Last Modified";

    /// <summary>
    /// InstanceId opens a longer group of spaced labels. The two LeastDerivedNonAbstract entries
    /// hold the longest values in the class.
    /// </summary>
    public const string InstanceId = "Instance Id";
    public const string IsManaged = "Is Managed";
    public const string HealthState = "Health State";
    public const string StateLastModified = "State Last Modified";
    public const string IsAvailable = "Is Available";
    public const string AvailabilityLastModified = "Availability Last Modified";
    public const string InMaintenanceMode = "In Maintenance Mode";
    public const string MaintenanceModeLastModified = "Maintenance Mode Last Modified";
    public const string MonitoringClassIds = "Monitoring Class Ids";
    public const string LeastDerivedNonAbstractMonitoringClassId = "Least Derived Non Abstract Monitoring Class Id";
    public const string Path = nameof(Path);
    public const string FullName = nameof(FullName);
    public const string ManagementPackClassIds = "Management Pack Class Ids";
    public const string LeastDerivedNonAbstractManagementPackClassId = "Least Derived Non Abstract Management Pack Class Id";
    public const string LastModifiedBy = "Last Modified By";
    /// <summary>
    /// Values, Path and FullName use nameof, so FullName reads "FullName" with no space, unlike its
    /// spaced neighbours.
    /// </summary>
    public const string Values = nameof(Values);
    public const string IsNew = "Is New";
    public const string HasChanges = "Has Changes";
    public const string GroupsAsDifferentType = "Groups As Different Type";
    public const string ViewName = "View Name";
    public const string ObjectMode = "Object Mode";
    /// <summary>
    /// Timeout reads "Timeout", while the labels around it are spaced.
    /// </summary>
    public const string Timeout = nameof(Timeout);
    public const string RunLocation = "Run Location";
    public const string CanSuspend = "Can Suspend";
    public const string CanCancel = "Can Cancel";
    public const string ProbeAction = "Probe Action";
    public const string WriteAction = "Write Action";
    /// <summary>
    /// Its text, "Monitoring Rule Id", is identical to MonitoringRuleId's, and ObjectId's text
    /// matches MonitoringObjectId's, so either constant in each pair yields the same label.
    /// </summary>
    public const string MonitorId = "Monitoring Rule Id";
    public const string ObjectId = "Monitoring Object Id";
    public const string UnformattedDescription = "Unformatted Description";
    public const string MonitoringObjectId = "Monitoring Object Id";
    public const string MonitoringClassId = "Monitoring Class Id";
    // ReSharper disable once InconsistentNaming
    public const string ClassId = "Class Id";
    public const string MonitoringObjectDisplayName = "Monitoring Object Display Name";
    public const string MonitoringObjectName = "Monitoring Object Name";
    public const string MonitoringObjectPath = "Monitoring Object Path";
    public const string MonitoringObjectFullName = "Monitoring Object Full Name";
    public const string IsMonitorAlert = "Is Monitor Alert";
    public const string ProblemId = "Problem Id";
    public const string MonitoringRuleId = "Monitoring Rule Id";
    public const string RuleId = "Rule Id";
    /// <summary>
    /// In ResolutionState through Owner, Severity and Owner use nameof and the rest are spaced
    /// literals.
    /// </summary>
    public const string ResolutionState = "Resolution State";
    public const string Severity = nameof(Severity);
    public const string Owner = nameof(Owner);
    public const string ResolvedBy = "Resolved By";
    public const string TimeRaised = "Time Raised";
    public const string TimeResolved = "Time Resolved";
    public const string TimeResolutionStateLastModified = "TimeResolutionStateLastModified";
    /// <summary>
    /// Ten numbered custom field labels run from CustomField1 to CustomField10, with the number
    /// included in each text.
    /// </summary>
    public const string CustomField1 = "Custom Field 1";
    public const string CustomField2 = "Custom Field 2";
    public const string CustomField3 = "Custom Field 3";
    public const string CustomField4 = "Custom Field 4";
    public const string CustomField5 = "Custom Field 5";
    public const string CustomField6 = "Custom Field 6";
    public const string CustomField7 = "Custom Field7";
    public const string CustomField8 = "Custom Field 8";
    public const string CustomField9 = "Custom Field 9";
    public const string CustomField10 = "Custom Field 10";
    public const string TicketId = "Ticket Id";
    /// <summary>
    /// Context comes from nameof and reads "Context".
    /// </summary>
    public const string Context = nameof(Context);

    /// <summary>
    /// The connector and computer labels that follow are spaced literals, apart from Parameters,
    /// which comes from nameof.
    /// </summary>
    public const string ConnectorId = "Connector Id";
    public const string LastModifiedByNonConnector = "Last Modified By Non Connector";
    public const string MonitoringObjectInMaintenanceMode = "Monitoring Object In Maintenance Mode";
    public const string MonitoringObjectHealthState = "Monitoring Object Health State";
    public const string ConnectorStatus = "Connector Status";
    public const string RepeatCount = "Repeat Count";
    public const string NetbiosComputerName = "Netbios Computer Name";
    public const string NetbiosDomainName = "Netbios Domain Name";
    public const string PrincipalName = "Principal Name";
    public const string SiteName = "Site Name";
    public const string Parameters = nameof(Parameters);
    public const string TfsWorkItemId = "Tfs Work Item Id";
    public const string TfsWorkItemOwner = "Tfs Work Item Owner";
    public const string DnsHostName = "Dns Host Name";
    /// <summary>
    /// These four label credential inputs. The constants hold only the words shown beside the
    /// fields, not any secret values.
    /// </summary>
    public const string ActionAccountUser = "Action Account User";
    public const string ActionAccountPassword = "Action Account Password";
    public const string AgentActionAccountUser = "Agent Action Account User";
    public const string AgentActionAccountPassword = "Agent Action Account Password";
    public const string PropertyCollection = "Property Collection";
    public const string OptimizationCollection = "Optimization Collection";
    /// <summary>
    /// PowerShellWarnings keeps "PowerShell" as one word inside its label.
    /// </summary>
    public const string PowerShellWarnings = "PowerShell Warnings";

    /// <summary>
    /// PrimaryMgmtServerName spells out its shortened identifier in the text: "Primary Management
    /// Server Name".
    /// </summary>
    public const string PrimaryMgmtServerName = "Primary Management Server Name";

    /// <summary>
    /// TaskOptions is a plain nested class rather than a static one, but it has only constants and
    /// one static field, so it has no instance members.
    /// </summary>
    public class TaskOptions
    {
      /// <summary>
      /// There are eleven task names, each declared once as a constant.
      /// </summary>
      public const string GetManagementPack = "Get Management Pack";
      public const string GetRule = "Get Rule";
      public const string GetMonitor = "Get Monitor";
      public const string GetClass = "Get Class";
      public const string StartTask = "Start Task";
      public const string GetClassInstance = "Get Class Instance";
      public const string GetTask = "Get Task";
      public const string GetTaskResult = "Get Task Result";
      public const string ResetMonitoringState = "Reset Monitoring State";
      public const string GetAlert = "Get Alert";
      public const string InstallAgent = "Install Agent";

      /// <summary>
      /// List names all eleven constants exactly once, sorted alphabetically by text rather than in
      /// declaration order, so anything enumerating it sees Get Alert first and Start Task last.
      /// Only the reference is readonly. Adding a task means adding both the constant and its entry
      /// here.
      /// </summary>
      public static readonly IEnumerable<string> List = new[]
      {
        GetAlert,
        GetClass,
        GetClassInstance,
        GetManagementPack,
        GetMonitor,
        GetRule,
        GetTask,
        GetTaskResult,
        InstallAgent,
        ResetMonitoringState,
        StartTask,
      };
    }
  }
}
