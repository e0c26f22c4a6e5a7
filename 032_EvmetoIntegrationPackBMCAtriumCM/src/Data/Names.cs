/*
 * Display strings used both as activity names and as the keys under which inputs are stored and
 * looked up, so GetInput only finds a value when the key matches exactly. Changing one renames the
 * field in the designer. Some activities use matching literals instead of these constants, such as
 * "InstanceId" and "Class Name" in their output attributes, and those literals would then no
 * longer match. InstanceId has no space, unlike the other multiword names.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public static class Names
    {
        public const string AtriumConfiguration = @"BMC Atrium CMDB";
        public const string ServerAddress = "Server Address";
        public const string UserName = "User Name";
        public const string Password = "Password";
        public const string Authentication = "Authentication";

        public const string CreateInstance = @"Create Instance";
        public const string DeleteInstance = @"Delete Instance";
        public const string GetInstances = @"Get Instances";
        public const string AdvancedSearch = @"Advanced Search";
        public const string RunJob = @"Run Job";
        public const string MonitorInstances = @"Monitor Instances";
        public const string UpdateInstance = @"Update Instance";

        public const string Namespace = "Namespace";
        public const string ClassName = "Class Name";
        public const string DatasetName = "Dataset Name";
        public const string InstanceId = "InstanceId";
        public const string InstanceCount = "Instance Count";

        public const string FirstRetrieve = "Starting At";
        public const string MaxRetrieve = "Maximum Instances";
        public const string SortBy = "Sort By";
        public const string AscendingOrder = "Ascending Order";

        public const string SearchCriteria = "Search Criteria";

        public const string MonitorInterval = "Monitor Interval (seconds)";
        public const string MonitorNew = "Monitor New Instances";
        public const string MonitorUpdated = "Monitor Updated Instances";
    }
}
