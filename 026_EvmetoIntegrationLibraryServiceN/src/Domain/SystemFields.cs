/*
 * Column-name constants for the sys_ fields: class name, creator and creation time, domain and
 * domain path, sys id, modification count, and last updater and update time.
 */
namespace Evmeto.IntegrationLibrary.ServiceNow.Domain
{
    public static class SystemFields
    {
        public const string SysClassName = "sys_class_name";
        public const string SysCreatedBy = "sys_created_by";
        public const string SysCreatedOn = "sys_created_on";
        public const string SysDomain = "sys_domain";
        public const string SysDomainPath = "sys_domain_path";
        public const string SysId = "sys_id";
        public const string SysModCount = "sys_mod_count";
        public const string SysUpdatedBy = "sys_updated_by";
        public const string SysUpdatedOn = "sys_updated_on";
    }
}
