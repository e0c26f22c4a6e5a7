namespace Evmeto.IntegrationPack.Atlassian.Jira.Data
{
    /// <summary>
    /// Hosting model of the connected service, as reported by the provider.
    /// </summary>
    public enum JiraDeploymentType
    {
        /// <summary>
        /// Self-hosted server environment
        /// </summary>
        Server,
        /// <summary>
        /// Hosted server on Atlassian's cloud service
        /// </summary>
        Cloud,
        /// <summary>
        /// The self-hosted server under the name the attachment and work log activities use.
        /// </summary>
        Onpremise = Server,
    }
}
