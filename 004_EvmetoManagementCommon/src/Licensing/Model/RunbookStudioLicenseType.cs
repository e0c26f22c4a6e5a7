/*
 * Lists runbook studio license kinds with explicit integer values, so reordering the members
 * leaves each member's number unchanged.
 */
namespace Evmeto.Management.Common.Licensing.Model
{
    public enum RunbookStudioLicenseType
    {
        Client = 0,
        Site = 1,
        Evaluation = 2,
        ServerStarter = 3,
        ServerProfessional = 4,
        Server = 5,
        Free = 6
    }
}
