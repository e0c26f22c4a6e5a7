/*
 * Declares a sealed SlackCommand subclass whose per-record step receives the client and makes no
 * calls.
 */
using System.Management.Automation;

namespace Evmeto.Slack.Commands
{
    public sealed class NewSlackAttachment : SlackCommand
    {
        private protected override void ProcessRecord(Client.ISlackClient client)
        {
            
        }
    }
}
