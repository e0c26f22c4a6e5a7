namespace Evmeto.Slack.Models
{
    /// <summary>
    /// Specifies how messages are parsed in the client. Controls the display of hyperlinks and usergroups; see https://api.slack.com/reference/surfaces/formatting
    /// </summary>
    public enum MessageParsing
    {
        /// <summary>
        /// Implement the automatic client-side handling of hyperlinks
        /// </summary>
        Client,
        
        /// <summary>
        /// Leaves text unparsed so links and user groups show only as already formatted.
        /// </summary>
        None,
        
        /// <summary>
        /// Full parsing by the client, including links and user group mentions.
        /// </summary>
        Full
    }
}
