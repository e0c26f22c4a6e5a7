/*
 * Declares a parameterless FinalizeActivity hook for types that implement it.
 */
namespace Evmeto.Atlassian.Jira.Discovery
{
    public interface IActivityFinalizer
    {
        void FinalizeActivity();
    }
}
