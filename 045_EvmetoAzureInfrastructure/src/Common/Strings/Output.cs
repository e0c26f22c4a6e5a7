/*
 * Names output fields as string constants, each value spelled the same as its member name.
 */
namespace Evmeto.Azure.Infrastructure.Common.Strings
{
    public static class Output
    {
		public const string DeploymentId = "DeploymentId";
		public const string ApiVersion = "ApiVersion";
		public const string ResourceId = "ResourceId";
		public const string NewResourceId = "NewResourceId";
	}
}
