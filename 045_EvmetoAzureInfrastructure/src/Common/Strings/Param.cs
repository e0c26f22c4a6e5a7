/*
 * Defines parameter names as string constants, each value spelled the same as its member; Display
 * holds spaced labels for several of the same members. Changing a value renames that parameter for
 * every caller compiled against it.
 */
namespace Evmeto.Azure.Infrastructure.Common.Strings
{
    public static class Param
    {
		public const string Connection = "Connection";
		public const string DeploymentName = "DeploymentName";
		public const string ResourceGroup = "ResourceGroup";
		public const string Parameters = "Parameters";
		public const string ParametersJson = "ParametersJson";
		public const string Template = "Template";
		public const string Location = "Location";
		public const string Name = "Name";
		public const string TagName = "TagName";
		public const string TagValue = "TagValue";
		public const string ResourceId = "ResourceId";
		public const string VmId = "VmId";
		public const string Filters = "Filters";
		public const string ApiVersion = "ApiVersion";
		public const string NewResourceGroupId = "NewResourceGroupId";
		public const string RemoveDisks = "RemoveDisks";
		public const string RemoveNics = "RemoveNics";
		public const string RemovePublicIps = "RemovePublicIps";
		public const string WaitSeconds = "WaitSeconds";
	}
}
