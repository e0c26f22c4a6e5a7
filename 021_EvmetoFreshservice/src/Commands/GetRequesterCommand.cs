/*
 * Gets requesters as PSObjects by ID, state, email, phone or mobile phone, or all of them when no
 * selector is given. State is required in its own parameter set but optional with email, phone and
 * mobile phone, where it is passed along with the search value. Every path filters the requester
 * field list to CanGet fields and uses that list for each object it writes.
 */
using Evmeto.Freshservice.Core.Data;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Freshservice.Commands
{
    /// <remarks>
    /// https://api.freshservice.com/#view_all_requesters
    /// </remarks>
    [Cmdlet(VerbsCommon.Get, "FreshserviceRequester", DefaultParameterSetName = "Default")]
    [OutputType(typeof(PSObject))]
    public class GetRequesterCommand : FreshserviceCommand
    {
        /// <summary>
        /// When State is omitted in the email, phone or mobile sets, the property stays null and
        /// the service receives that null.
        /// </summary>
        [Parameter(ParameterSetName = "ByState", Mandatory = true)]
        [Parameter(ParameterSetName = "ByEmail", Mandatory = false)]
        [Parameter(ParameterSetName = "ByPhone", Mandatory = false)]
        [Parameter(ParameterSetName = "ByMobilePhone", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string State { get; set; }

        [Parameter(ParameterSetName = "ByEmail", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Email { get; set; }

        [Parameter(ParameterSetName = "ByPhone", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Phone { get; set; }

        [Parameter(ParameterSetName = "ByMobilePhone", Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string MobilePhone { get; set; }

        /// <summary>
        /// Values below 1 are rejected at binding. Each piped ID triggers its own ProcessRecord
        /// pass, with a fresh license check and service.
        /// </summary>
        [Parameter(ParameterSetName = "ById", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        [ValidateNotNull]
        [ValidateRange(1, long.MaxValue)]
        public long[] RequesterId { set; get; }

        protected override void ProcessFreshserviceRecord()
        {
            // Binding picks the set: -Email alone gives ByEmail, and -State alone gives ByState,
            // the only set whose mandatory parameters it satisfies. With no selector the set is
            // Default, which falls to the final branch.
            switch (ParameterSetName)
            {
                case "ById":
                    GetRequesterById(RequesterId);
                    break;

                case "ByEmail":
                    GetRequestersByEmail(State, Email);
                    break;

                case "ByPhone":
                    GetRequestersByPhone(State, Phone);
                    break;

                case "ByMobilePhone":
                    GetRequestersByMobile(State, MobilePhone);
                    break;

                case "ByState":
                    GetRequestersByState(State);
                    break;

                default:
                    GetRequesters();
                    break;
            }
        }

        private void GetRequesters()
        {
            var fields = GetRequesterFields();
            var requesters = Service.GetRequesters();
            WriteObjects(fields, requesters);
        }

        private void GetRequesterById(long[] requesterId)
        {
            var fields = GetRequesterFields();

            // Each ID gets its own GetRequester call, and its object is written before the next ID
            // is fetched.
            foreach (var id in requesterId)
            {
                var requester = Service.GetRequester(id);
                var requesterPso = ToPsObject(requester, fields);
                WriteObject(requesterPso);
            }
        }

        private void GetRequestersByState(string state)
        {
            var fields = GetRequesterFields();
            var requesters = Service.GetRequesters(state);
            WriteObjects(fields, requesters);
        }

        private void GetRequestersByEmail(string state, string email)
        {
            var fields = GetRequesterFields();
            var requesters = Service.GetRequestersByEmail(state, email);
            WriteObjects(fields, requesters);
        }

        private void GetRequestersByPhone(string state, string phone)
        {
            var fields = GetRequesterFields();
            var requesters = Service.GetRequestersByPhone(state, phone);
            WriteObjects(fields, requesters);
        }

        private void GetRequestersByMobile(string state, string mobile)
        {
            var fields = GetRequesterFields();
            var requesters = Service.GetRequestersByMobile(state, mobile);
            WriteObjects(fields, requesters);
        }

        /// <summary>
        /// Fetched once per query, so a ByEmail call reads the field list once however many
        /// requesters match.
        /// </summary>
        private IList<FieldInfo> GetRequesterFields()
        {
            var requesterFieldInfos = Service.GetRequesterFields().Where(r => r.CanGet).ToList();
            return requesterFieldInfos;
        }
    }
}
