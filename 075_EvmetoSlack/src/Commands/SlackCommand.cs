/*
 * Base for the Slack cmdlets. For each input record it reads LicenseKey and AuthToken from the
 * Connection hashtable and validates the license. It then builds a SlackClient with the token and
 * passes it to the derived command's ProcessRecord. Derived commands write results through helpers
 * that run Slack objects through one ModelMapper per command instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.Slack.Client;
using Evmeto.Slack.Client.Kernel;
using Evmeto.Slack.Helpers;
using Evmeto.Management.Common.Licensing.Validator;

namespace Evmeto.Slack.Commands
{
    public abstract class SlackCommand : PSCmdlet
    {
        public const string ModuleId = "CB8222D7-6ED2-4752-BF9D-A7FAD5596879";

        protected const int DefaultLimit = 100;

        protected const string DefaultParameterSetName = ParameterSets.Default;

        private readonly ModelMapper _mapper = new ModelMapper();
        
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNull]
        public Hashtable Connection { get; set; }

        protected override void ProcessRecord()
        {
            // The license is checked first, so a missing LicenseKey fails before AuthToken is read
            // and before any client is created.
            ValidateLicense();

            var client = CreateSlackClient();

            ProcessRecord(client);
        }

        private ISlackClient CreateSlackClient()
        {
            var authToken = GetMandatoryConnectionField("AuthToken");
            
            return new SlackClient(authToken);
        }

        private string GetMandatoryConnectionField(string fieldName)
        {
            // A missing key gives null from the Hashtable indexer, which the null-conditional
            // carries through. The result goes to ThrowIfNullOrEmpty with a factory for the
            // missing-field exception that names the field.
            return (Connection[fieldName]?.ConvertToString())
                .ThrowIfNullOrEmpty(() => ExceptionFactory.MissingConnectionFieldException(fieldName));
        }

        private void ValidateLicense()
        {
            var key = GetMandatoryConnectionField("LicenseKey");

            new EntitlementValidator(key).Validate(ModuleId);
        }

        private protected abstract void ProcessRecord(ISlackClient client);

        private protected void WriteSlackObjects(IEnumerable<object> items)
        {
            // The true argument makes PowerShell enumerate the sequence and write each mapped item
            // separately. Select is lazy, so the mapping happens during that enumeration.
            WriteObject(items.Select(x =>_mapper.FromSlack(x)), true);
        }

        private protected void WriteSlackObject(object source)
        {
            WriteObject(_mapper.FromSlack(source));
        }
    }
}
