/*
 * Lists portal license kinds with explicit integer values, so reordering the members does not
 * change their numbers.
 */
namespace Evmeto.Management.Common.Licensing.Model
{
    public enum PortalLicenseType
    {
        Production = 0,
        NonProduction = 1,
        Evaluation = 2
    }
}
