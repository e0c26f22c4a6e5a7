/*
 * Defines configuration key names as string constants; TemplateFolder's value contains a space,
 * unlike the others, so a lookup must use it exactly.
 */
namespace Evmeto.Azure.Infrastructure.Common.Strings
{
    public static class Config
    {
	    public const string TemplateFolder = "Template Folder";
		public const string LicenseKey = "LicenseKey";
		public const string SubscriptionId = "SubscriptionId";
		public const string TenantId = "TenantId";
		public const string ClientId = "ClientId";
		public const string ClientSecret = "ClientSecret";
	}
}
