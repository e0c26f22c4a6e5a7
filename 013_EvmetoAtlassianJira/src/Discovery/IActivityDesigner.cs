/*
 * Declares a parameterless DesignActivity hook for types that implement it.
 */
namespace Evmeto.Atlassian.Jira.Discovery
{
    public interface IActivityDesigner
    {
        void DesignActivity();
    }
}
