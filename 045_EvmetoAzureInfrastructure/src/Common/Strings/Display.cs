/*
 * Holds human-readable labels as string constants; several share a member name with a Param
 * constant but not its value, for example Display.ResourceId is "Resource ID" while
 * Param.ResourceId is "ResourceId", so the two sets cannot be swapped.
 */
namespace Evmeto.Azure.Infrastructure.Common.Strings
{
	public static class Display
	{
		public const string TemplateSource = "Template Source";
		public const string TemplateFile = "Template File";
		public const string DeploymentResourceGroup = "Deployment Resource Group";
		public const string Deployment = "Deployment";
		public const string Location = "Location";
		public const string ResourceGroup = "Resource Group";
		public const string SearchBy = "Search By";
		public const string GroupName = "Group Name";
		public const string ResourceType = "Resource Type";
		public const string DeploymentName = "Deployment Name";
		public const string Name = "Name";
		/// <summary>
		/// The value is written fully upper case even though the member name is not.
		/// </summary>
		public const string Id = "ID";
		public const string Tags = "Tags";
		public const string TagName = "Tag Name";
		public const string TagValue = "Tag Value";
		public const string ResourceId = "Resource ID";
		public const string ApiVersion = "API Version";
		public const string NewResourceGroupId = "New Resource Group ID";
		public const string VmId = "VM ID";
		public const string RemoveDisks = "Remove Disks";
		public const string RemoveNics = "Remove NICs";
		public const string RemovePublicIps = "Remove Public IPs";
		/// <summary>
		/// This is the only label whose text states a unit.
		/// </summary>
		public const string WaitSeconds = "Wait (seconds)";
	}
}
