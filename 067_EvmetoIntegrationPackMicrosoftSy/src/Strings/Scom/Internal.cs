namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Strings.Scom
{
    /// <summary>
    /// Object field names.
    /// </summary>
    public static class Internal
    {
        /// <summary>
        /// Name of the ComputerName field of an object
        /// </summary>
        public const string ComputerName = "ComputerName";

        /// <summary>
        /// Name of the DisplayName field of an object
        /// </summary>
        public const string DisplayName = "DisplayName";

        /// <summary>
        /// Name of the Recurse field of an object
        /// </summary>
        public const string Recurse = "Recurse";

        /// <summary>
        /// Name of the Name field of an object
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Name of the Instance field of an object
        /// </summary>
        public const string Instance = "Instance";

        /// <summary>
        /// Name of the Task field of an object
        /// </summary>
        public const string ManagementPackTask = "Task";

        /// <summary>
        /// Name of the ID field of an object
        /// </summary>
        public const string Id = "Id";

        /// <summary>
        /// Name of the ManagementPackName field of an object
        /// </summary>
        public const string ManagementPackName = "ManagementPackName";

        /// <summary>
        /// Name of the ManagementGroupId field of an object
        /// </summary>
        public const string ManagementGroupId = "ManagementGroupId";

        /// <summary>
        /// Name of the ManagementGroup field of an object
        /// </summary>
        public const string ManagementGroup = "ManagementGroup";

        /// <summary>
        /// Name of the Accessibility field of an object
        /// </summary>
        public const string Accessibility = "Accessibility";

        /// <summary>
        /// Name of the Description field of an object
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Name of the LanguageCode field of an object
        /// </summary>
        public const string LanguageCode = "LanguageCode";

        /// <summary>
        /// Name of the Comment field of an object
        /// </summary>
        public const string Comment = "Comment";

        /// <summary>
        /// Name of the Status field of an object
        /// </summary>
        public const string Status = "Status";

        /// <summary>
        /// Name of the LastModified field of an object
        /// </summary>
        public const string LastModified = "LastModified";

        /// <summary>
        /// Name of the TimeAdded field of an object
        /// </summary>
        public const string TimeAdded = "TimeAdded";

        /// <summary>
        /// Name of the InstanceName field of an object
        /// </summary>
        public const string InstanceName = "InstanceName";

        /// <summary>
        /// Name of the Identifier field of an object
        /// </summary>
        public const string Identifier = "Identifier";

        /// <summary>
        /// Name of the Abstract field of an object
        /// </summary>
        public const string Abstract = "Abstract";

        /// <summary>
        /// Name of the XmlTag field of an object
        /// </summary>
        public const string XmlTag = "XmlTag";

        /// <summary>
        /// Name of the Base field of an object
        /// </summary>
        public const string Base = "Base";

        /// <summary>
        /// Name of the Hosted field of an object
        /// </summary>
        public const string Hosted = "Hosted";

        /// <summary>
        /// Name of the Singleton field of an object
        /// </summary>
        public const string Singleton = "Singleton";

        /// <summary>
        /// Name of the Extension field of an object
        /// </summary>
        public const string Extension = "Extension";

        /// <summary>
        /// Name of the Credential field of an object
        /// </summary>
        public const string Credential = "Credential";

        /// <summary>
        /// Name of the BundleFile field of an object
        /// </summary>
        public const string BundleFile = "BundleFile";

        /// <summary>
        /// Name of the ManagementPackFile field of an object
        /// </summary>
        public const string ManagementPackFile = "ManagementPackFile";

        /// <summary>
        /// Name of the TimeCreated field of an object
        /// </summary>
        public const string TimeCreated = "TimeCreated";

        /// <summary>
        /// Name of the KeyToken field of an object
        /// </summary>
        public const string KeyToken = "KeyToken";

        /// <summary>
        /// Name of the Version field of an object
        /// </summary>
        public const string Version = "Version";

        /// <summary>
        /// Name of the VersionId field of an object
        /// </summary>
        public const string VersionId = "VersionId";

        /// <summary>
        /// Name of the Sealed field of an object
        /// </summary>
        public const string Sealed = "Sealed";

        /// <summary>
        /// Name of the ContentReadable field of an object
        /// </summary>
        public const string ContentReadable = "ContentReadable";

        /// <summary>
        /// Name of the FriendlyName field of an object
        /// </summary>
        public const string FriendlyName = "FriendlyName";

        /// <summary>
        /// Name of the DefaultLanguageCode field of an object
        /// </summary>
        public const string DefaultLanguageCode = "DefaultLanguageCode";

        /// <summary>
        /// Name of the ActiveLanguageCode field of an object
        /// </summary>
        public const string ActiveLanguageCode = "ActiveLanguageCode";

        /// <summary>
        /// Name of the Store field of an object
        /// </summary>
        public const string Store = "Store";

        /// <summary>
        /// Name of the SchemaVersion field of an object
        /// </summary>
        public const string SchemaVersion = "SchemaVersion";

        /// <summary>
        /// Name of the OriginalSchemaVersion field of an object
        /// </summary>
        public const string OriginalSchemaVersion = "OriginalSchemaVersion";

        /// <summary>
        /// Name of the Registry field of an object
        /// </summary>
        public const string Registry = "Registry";

        /// <summary>
        /// Name of the Extensions field of an object
        /// </summary>
        public const string Extensions = "Extensions";

        /// <summary>
        /// Name of the LifetimeManagers field of an object
        /// </summary>
        public const string LifetimeManagers = "Lifetime Managers";

        /// <summary>
        /// Name of the Features field of an object
        /// </summary>
        public const string Features = "Features";

        /// <summary>
        /// Name of the ImageReferences field of an object
        /// </summary>
        public const string ImageReferences = "ImageReferences";

        /// <summary>
        /// Name of the EntityTypes field of an object
        /// </summary>
        public const string EntityTypes = "EntityTypes";

        /// <summary>
        /// Name of the ManagementPacks field of an object
        /// </summary>
        public const string ManagementPacks = "ManagementPacks";

        /// <summary>
        /// Name of the Presentation field of an object
        /// </summary>
        public const string Presentation = "Presentation";

        /// <summary>
        /// Name of the Monitoring field of an object
        /// </summary>
        public const string Monitoring = "Monitoring";

        /// <summary>
        /// Name of the DerivedTypes field of an object
        /// </summary>
        public const string DerivedTypes = "DerivedTypes";

        /// <summary>
        /// Name of the LockObject field of an object
        /// </summary>
        public const string LockObject = "LockObject";

        /// <summary>
        /// Name of the ManagementPack field of an object
        /// </summary>
        public const string ManagementPack = "ManagementPack";

        /// <summary>
        /// Name of the HasNonCategoryOverride field of an object
        /// </summary>
        public const string HasNonCategoryOverride = "HasNonCategoryOverride";

        /// <summary>
        /// Name of the Enabled field of an object
        /// </summary>
        public const string Enabled = "Enabled";

        /// <summary>
        /// Name of the Target field of an object
        /// </summary>
        public const string Target = "Target";

        /// <summary>
        /// Name of the ConfirmDelivery field of an object
        /// </summary>
        public const string ConfirmDelivery = "ConfirmDelivery";

        /// <summary>
        /// Name of the Remotable field of an object
        /// </summary>
        public const string Remotable = "Remotable";

        /// <summary>
        /// Name of the Priority field of an object
        /// </summary>
        public const string Priority = "Priority";

        /// <summary>
        /// Name of the DiscardLevel field of an object
        /// </summary>
        public const string DiscardLevel = "DiscardLevel";

        /// <summary>
        /// Name of the Category field of an object
        /// </summary>
        public const string Category = "Category";

        /// <summary>
        /// Name of the ConditionDetection field of an object
        /// </summary>
        public const string ConditionDetection = "ConditionDetection";

        /// <summary>
        /// Name of the DataSourceCollection field of an object
        /// </summary>
        public const string DataSourceCollection = "DataSourceCollection";

        /// <summary>
        /// Name of the WriteActionCollection field of an object
        /// </summary>
        public const string WriteActionCollection = "WriteActionCollection";

        /// <summary>
        /// Name of the Algorithm field of an object
        /// </summary>
        public const string Algorithm = "Algorithm";

        /// <summary>
        /// Name of the ParentMonitorID field of an object
        /// </summary>
        public const string ParentMonitorID = "ParentMonitorID";

        /// <summary>
        /// Name of the RunAs field of an object
        /// </summary>
        public const string RunAs = "RunAs";

        /// <summary>
        /// Name of the AlertSettings field of an object
        /// </summary>
        public const string AlertSettings = "AlertSettings";

        /// <summary>
        /// Name of the TaskId field of an object
        /// </summary>
        public const string TaskId = "TaskId";

        /// <summary>
        /// Name of the BatchId field of an object
        /// </summary>
        public const string BatchId = "BatchId";

        /// <summary>
        /// Name of the SubmittedBy field of an object
        /// </summary>
        public const string SubmittedBy = "SubmittedBy";

        /// <summary>
        /// Name of the RunningAs field of an object
        /// </summary>
        public const string RunningAs = "RunningAs";

        /// <summary>
        /// Name of the TargetObjectId field of an object
        /// </summary>
        public const string TargetObjectId = "TargetObjectId";

        /// <summary>
        /// Name of the TargetClassId field of an object
        /// </summary>
        public const string TargetClassId = "TargetClassId";

        /// <summary>
        /// Name of the LocationId field of an object
        /// </summary>
        public const string LocationId = "LocationId";

        /// <summary>
        /// Name of the Output field of an object
        /// </summary>
        public const string Output = "Output";

        /// <summary>
        /// Name of the ErrorCode field of an object
        /// </summary>
        public const string ErrorCode = "ErrorCode";

        /// <summary>
        /// Name of the ErrorMessage field of an object
        /// </summary>
        public const string ErrorMessage = "ErrorMessage";

        /// <summary>
        /// Name of the TimeScheduled field of an object
        /// </summary>
        public const string TimeScheduled = "TimeScheduled";

        /// <summary>
        /// Name of the TimeStarted field of an object
        /// </summary>
        public const string TimeStarted = "TimeStarted";

        /// <summary>
        /// Name of the TimeFinished field of an object
        /// </summary>
        public const string TimeFinished = "TimeFinished";

        /// <summary>
        /// Name of the ProgressValue field of an object
        /// </summary>
        public const string ProgressValue = "ProgressValue";

        /// <summary>
        /// Name of the ProgressMessage field of an object
        /// </summary>
        public const string ProgressMessage = "ProgressMessage";

        /// <summary>
        /// Name of the ProgressData field of an object
        /// </summary>
        public const string ProgressData = "ProgressData";

        /// <summary>
        /// Name of the ProgressLastModified field of an object
        /// </summary>
        public const string ProgressLastModified = "ProgressLastModified";

        /// <summary>
        /// Name of the StatusLastModified field of an object
        /// </summary>
        public const string StatusLastModified = "StatusLastModified";

        /// <summary>
        /// Name of the IsManaged field of an object
        /// </summary>
        public const string IsManaged = "IsManaged";

        /// <summary>
        /// Name of the HealthState field of an object
        /// </summary>
        public const string HealthState = "HealthState";

        /// <summary>
        /// Name of the StateLastModified field of an object
        /// </summary>
        public const string StateLastModified = "StateLastModified";

        /// <summary>
        /// Name of the IsAvailable field of an object
        /// </summary>
        public const string IsAvailable = "IsAvailable";

        /// <summary>
        /// Name of the AvailabilityLastModified field of an object
        /// </summary>
        public const string AvailabilityLastModified = "AvailabilityLastModified";

        /// <summary>
        /// Name of the InMaintenanceMode field of an object
        /// </summary>
        public const string InMaintenanceMode = "InMaintenanceMode";

        /// <summary>
        /// Name of the MaintenanceModeLastModified field of an object
        /// </summary>
        public const string MaintenanceModeLastModified = "MaintenanceModeLastModified";

        /// <summary>
        /// Name of the MonitoringClassIds field of an object
        /// </summary>
        public const string MonitoringClassIds = "MonitoringClassIds";

        /// <summary>
        /// Name of the LeastDerivedNonAbstractMonitoringClassId field of an object
        /// </summary>
        public const string LeastDerivedNonAbstractMonitoringClassId = "LeastDerivedNonAbstractMonitoringClassId";

        /// <summary>
        /// Name of the Path field of an object
        /// </summary>
        public const string Path = "Path";

        /// <summary>
        /// Name of the FullName field of an object
        /// </summary>
        public const string FullName = "FullName";

        /// <summary>
        /// Name of the ManagementPackClassIds field of an object
        /// </summary>
        public const string ManagementPackClassIds = "ManagementPackClassIds";

        /// <summary>
        /// Name of the LeastDerivedNonAbstractManagementPackClassId field of an object
        /// </summary>
        public const string LeastDerivedNonAbstractManagementPackClassId = "LeastDerivedNonAbstractManagementPackClassId";

        /// <summary>
        /// Name of the LastModifiedBy field of an object
        /// </summary>
        public const string LastModifiedBy = "LastModifiedBy";

        /// <summary>
        /// Name of the Values field of an object
        /// </summary>
        public const string Values = "Values";

        /// <summary>
        /// Name of the IsNew field of an object
        /// </summary>
        public const string IsNew = "IsNew";

        /// <summary>
        /// Name of the HasChanges field of an object
        /// </summary>
        public const string HasChanges = "HasChanges";

        /// <summary>
        /// Name of the GroupsAsDifferentType field of an object
        /// </summary>
        public const string GroupsAsDifferentType = "GroupsAsDifferentType";

        /// <summary>
        /// Name of the ViewName field of an object
        /// </summary>
        public const string ViewName = "ViewName";

        /// <summary>
        /// Name of the ObjectMode field of an object
        /// </summary>
        public const string ObjectMode = "ObjectMode";

        /// <summary>
        /// Name of the Timeout field of an object
        /// </summary>
        public const string Timeout = "Timeout";

        /// <summary>
        /// Name of the RunLocation field of an object
        /// </summary>
        public const string RunLocation = "RunLocation";

        /// <summary>
        /// Name of the CanSuspend field of an object
        /// </summary>
        public const string CanSuspend = "CanSuspend";

        /// <summary>
        /// Name of the CanCancel field of an object
        /// </summary>
        public const string CanCancel = "CanCancel";

        /// <summary>
        /// Name of the ProbeAction field of an object
        /// </summary>
        public const string ProbeAction = "ProbeAction";

        /// <summary>
        /// Name of the WriteAction field of an object
        /// </summary>
        public const string WriteAction = "WriteAction";

        /// <summary>
        /// Name of the UnformattedDescription field of an object
        /// </summary>
        public const string UnformattedDescription = "UnformattedDescription";

        /// <summary>
        /// Name of the MonitoringObjectId field of an object
        /// </summary>
        public const string MonitoringObjectId = "MonitoringObjectId";

        /// <summary>
        /// Name of the MonitoringClassId field of an object
        /// </summary>
        public const string MonitoringClassId = "MonitoringClassId";

        /// <summary>
        /// Name of the ClassId field of an object
        /// </summary>
        public const string ClassId = "ClassId";

        /// <summary>
        /// Name of the MonitoringObjectDisplayName field of an object
        /// </summary>
        public const string MonitoringObjectDisplayName = "MonitoringObjectDisplayName";

        /// <summary>
        /// Name of the MonitoringObjectName field of an object
        /// </summary>
        public const string MonitoringObjectName = "MonitoringObjectName";

        /// <summary>
        /// Name of the MonitoringObjectPath field of an object
        /// </summary>
        public const string MonitoringObjectPath = "MonitoringObjectPath";

        /// <summary>
        /// Name of the MonitoringObjectFullName field of an object
        /// </summary>
        public const string MonitoringObjectFullName = "MonitoringObjectFullName";

        /// <summary>
        /// Name of the IsMonitorAlert field of an object
        /// </summary>
        public const string IsMonitorAlert = "IsMonitorAlert";

        /// <summary>
        /// Name of the ProblemId field of an object
        /// </summary>
        public const string ProblemId = "ProblemId";

        /// <summary>
        /// Name of the MonitoringRuleId field of an object
        /// </summary>
        public const string MonitoringRuleId = "MonitoringRuleId";

        /// <summary>
        /// Name of the RuleId field of an object
        /// </summary>
        public const string RuleId = "RuleId";

        /// <summary>
        /// Name of the ResolutionState field of an object
        /// </summary>
        public const string ResolutionState = "ResolutionState";

        /// <summary>
        /// Name of the Severity field of an object
        /// </summary>
        public const string Severity = "Severity";

        /// <summary>
        /// Name of the Owner field of an object
        /// </summary>
        public const string Owner = "Owner";

        /// <summary>
        /// Name of the ResolvedBy field of an object
        /// </summary>
        public const string ResolvedBy = "ResolvedBy";

        /// <summary>
        /// Name of the TimeRaised field of an object
        /// </summary>
        public const string TimeRaised = "TimeRaised";

        /// <summary>
        /// Name of the TimeResolved field of an object
        /// </summary>
        public const string TimeResolved = "TimeResolved";

        /// <summary>
        /// Name of the TimeResolutionStateLastModified field of an object
        /// </summary>
        public const string TimeResolutionStateLastModified = "TimeResolutionStateLastModified";

        /// <summary>
        /// Name of the CustomField1 field of an object
        /// </summary>
        public const string CustomField1 = "CustomField1";

        /// <summary>
        /// Name of the CustomField2 field of an object
        /// </summary>
        public const string CustomField2 = "CustomField2";

        /// <summary>
        /// Name of the CustomField3 field of an object
        /// </summary>
        public const string CustomField3 = "CustomField3";

        /// <summary>
        /// Name of the CustomField4 field of an object
        /// </summary>
        public const string CustomField4 = "CustomField4";

        /// <summary>
        /// Name of the CustomField5 field of an object
        /// </summary>
        public const string CustomField5 = "CustomField5";

        /// <summary>
        /// Name of the CustomField6 field of an object
        /// </summary>
        public const string CustomField6 = "CustomField6";

        /// <summary>
        /// Name of the CustomField7 field of an object
        /// </summary>
        public const string CustomField7 = "CustomField7";

        /// <summary>
        /// Name of the CustomField8 field of an object
        /// </summary>
        public const string CustomField8 = "CustomField8";

        /// <summary>
        /// Name of the CustomField9 field of an object
        /// </summary>
        public const string CustomField9 = "CustomField9";

        /// <summary>
        /// Name of the CustomField10 field of an object
        /// </summary>
        public const string CustomField10 = "CustomField10";

        /// <summary>
        /// Name of the TicketId field of an object
        /// </summary>
        public const string TicketId = "TicketId";

        /// <summary>
        /// Name of the Context field of an object
        /// </summary>
        public const string Context = "Context";

        /// <summary>
        /// Name of the ConnectorId field of an object
        /// </summary>
        public const string ConnectorId = "ConnectorId";

        /// <summary>
        /// Name of the LastModifiedByNonConnector field of an object
        /// </summary>
        public const string LastModifiedByNonConnector = "LastModifiedByNonConnector";

        /// <summary>
        /// Name of the MonitoringObjectInMaintenanceMode field of an object
        /// </summary>
        public const string MonitoringObjectInMaintenanceMode = "MonitoringObjectInMaintenanceMode";

        /// <summary>
        /// Name of the MonitoringObjectHealthState field of an object
        /// </summary>
        public const string MonitoringObjectHealthState = "MonitoringObjectHealthState";

        /// <summary>
        /// Name of the ConnectorStatus field of an object
        /// </summary>
        public const string ConnectorStatus = "ConnectorStatus";

        /// <summary>
        /// Name of the RepeatCount field of an object
        /// </summary>
        public const string RepeatCount = "RepeatCount";

        /// <summary>
        /// Name of the NetbiosComputerName field of an object
        /// </summary>
        public const string NetbiosComputerName = "NetbiosComputerName";

        /// <summary>
        /// Name of the NetbiosDomainName field of an object
        /// </summary>
        public const string NetbiosDomainName = "NetbiosDomainName";

        /// <summary>
        /// Name of the PrincipalName field of an object
        /// </summary>
        public const string PrincipalName = "PrincipalName";

        /// <summary>
        /// Name of the SiteName field of an object
        /// </summary>
        public const string SiteName = "SiteName";

        /// <summary>
        /// Name of the Parameters field of an object
        /// </summary>
        public const string Parameters = "Parameters";

        /// <summary>
        /// Name of the TfsWorkItemId field of an object
        /// </summary>
        public const string TfsWorkItemId = "TfsWorkItemId";

        /// <summary>
        /// Name of the TfsWorkItemOwner field of an object
        /// </summary>
        public const string TfsWorkItemOwner = "TfsWorkItemOwner";

        /// <summary>
        /// Name of the PropertyCollection field of an object
        /// </summary>
        public const string PropertyCollection = "PropertyCollection";

        /// <summary>
        /// Name of the OptimizationCollection field of an object
        /// </summary>
        public const string OptimizationCollection = "OptimizationCollection";
    }
}
