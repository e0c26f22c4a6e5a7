/*
 * Lists module license kinds with explicit integer values, so reordering the members does not
 * change their numbers.
 */
namespace Evmeto.Management.Common.Licensing.Model
{
    public enum ModuleLicenseType
    {
        Subscription = 0,
        Tenant = 1,
        Secure = 2,
        Evaluation = 3,
        AzureSubscription = 4
    }
}
