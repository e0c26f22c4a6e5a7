/*
 * String constants naming record kinds, each equal to its own identifier, that can be passed as
 * the objectType strings of ISolarWindsService. Because they are const, their values are copied
 * into calling assemblies at compile time, so changing one means rebuilding those callers.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public static class SolarWindsObjectType
    {
        public const string Asset = "Asset";
        public const string Change = "Change";
        public const string ChangeType = "ChangeType";
        public const string Computer = "Computer";
        public const string ConfigurationItem = "ConfigurationItem";
        public const string DynamicFormRule = "DynamicFormRule";
        public const string CustomForm = "CustomForm";
        public const string Group = "Group";
        public const string Incident = "Incident";
        public const string Mobile = "Mobile";
        public const string OtherAsset = "OtherAsset";
        public const string Requester = "Requester";
        public const string Problem = "Problem";
        public const string Release = "Release";
        public const string ServiceRequest = "ServiceRequest";
        public const string ServiceRequestCatalog = "ServiceRequestCatalog";
        public const string Solution = "Solution";
        public const string User = "User";
    }
}
