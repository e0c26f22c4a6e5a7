/*
 * Sorts a job's status string, for both the service Job entity and its JobData copy, as running
 * (Pending, Running) or stopped (Canceled, Completed, Failed). Comparisons are ordinal and
 * case-sensitive. A status outside both sets makes both methods return false.
 */
using Evmeto.IntegrationPack.RunbookManagement.Data;
using Evmeto.IntegrationPack.RunbookManagement.SCOService;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public static class JobExtensions
    {
        public static bool IsRunning(this Job job)
        {
            // Calling Equals on a null Status throws NullReferenceException.
            return job.Status.Equals("Pending", System.StringComparison.Ordinal) ||
                job.Status.Equals("Running", System.StringComparison.Ordinal);
        }

        public static bool IsStopped(this Job job)
        {
            return job.Status.Equals("Canceled", System.StringComparison.Ordinal) ||
                job.Status.Equals("Completed", System.StringComparison.Ordinal) ||
                job.Status.Equals("Failed", System.StringComparison.Ordinal);
        }

        /// <summary>
        /// These use the same status sets as the Job overloads, so both pairs must change together.
        /// </summary>
        public static bool IsRunning(this JobData job)
        {
            return job.Status.Equals("Pending", System.StringComparison.Ordinal) ||
                job.Status.Equals("Running", System.StringComparison.Ordinal);
        }

        public static bool IsStopped(this JobData job)
        {
            return job.Status.Equals("Canceled", System.StringComparison.Ordinal) ||
                job.Status.Equals("Completed", System.StringComparison.Ordinal) ||
                job.Status.Equals("Failed", System.StringComparison.Ordinal);
        }
    }
}
