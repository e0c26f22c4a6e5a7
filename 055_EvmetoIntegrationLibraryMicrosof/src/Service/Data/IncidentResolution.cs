/*
 * State and status codes for incident resolutions; the two enums are numbered differently, so Open
 * is 0 as a state but 1 as a status.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
    public static class IncidentResolution
    {
        public enum StateCodeEnum : int
        {
            Open = 0,
            Completed = 1,
            Canceled = 2
        };

        public enum StatusCodeEnum : int
        {
            Open = 1,
            Closed = 2,
            Canceled = 3
        };
    }
}
