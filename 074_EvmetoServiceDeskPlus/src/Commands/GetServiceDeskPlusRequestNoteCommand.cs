using System.Linq;
using System.Management.Automation;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Commands
{
    /// <summary>
    /// Retrieves a list of request notes.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ServiceDeskPlusRequestNote", DefaultParameterSetName = "InputObject")]
    [OutputType(typeof(PSObject))]
    public sealed class GetServiceDeskPlusRequestNoteCommand : ServiceDeskPlusCommand
    {
        /// <summary>
        /// Also the largest value Limit accepts.
        /// </summary>
        public const int DefaultLimit = 100;

        /// <summary>
        /// <para type="description">Ascending sort order</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        public SwitchParameter Ascending { get; set; }

        /// <summary>
        /// Single object, unlike other commands, so each pipeline item gets its own search.
        /// </summary>
        [Parameter(
            ParameterSetName = "InputObject",
            Mandatory = true,
            Position = 1,
            ValueFromPipeline = true)]
        [ValidateNotNull]
        public PSObject InputObject { get; set; }

        /// <summary>
        /// <para type="description">Filters for the request, specified as PSObjsct in JSON format.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [ValidateNotNull]
        [Alias("Filter")]
        public PSObject[] Filters { get; set; } = new PSObject[0];

        /// <summary>
        /// <para type="description">Limits the number of results in the response.(MAX VALUE 100)
        /// </para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [ValidateRange(1, 100)]
        public int Limit { get; set; } = DefaultLimit;

        /// <summary>
        /// <para type="description">Deals with the starting indices of response.
        /// </para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        public int Offset { get; set; }

        /// <summary>
        /// <para type="description">Sorting field for the response.</para>
        /// </summary>
        [Parameter(ParameterSetName = "InputObject", Mandatory = false)]
        [Parameter(ParameterSetName = "RequestId", Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string OrderBy { get; set; }

        /// <summary>
        /// <para type="description">Id of the request for which notes to be retrieved.</para>
        /// </summary>
        [Parameter(ParameterSetName = "RequestId", Mandatory = true, ValueFromPipeline = false)]
        [Parameter(ParameterSetName = "NoteId", Mandatory = true, ValueFromPipeline = false)]
        [ValidateNotNullOrEmpty]
        public string RequestId { get; set; }

        /// <summary>
        /// <para type="description">Gets the requested note directly by its ID.</para>
        /// </summary>
        [Parameter(ParameterSetName = "NoteId", Mandatory = true, ValueFromPipeline = true)]
        [ValidateNotNullOrEmpty]
        public string[] NoteId { get; set; }

        /// <summary>
        /// Three sets: notes of a request ID, specific notes by ID, or notes of a piped request
        /// object.
        /// </summary>
        private protected override void ExecuteCommand(IDomainService domainService)
        {
            switch (ParameterSetName)
            {
                case "RequestId":
                    // RequestId is a single string here, so only one request's notes are listed
                    // per call.
                    var request = domainService.GetRequestNotes(RequestId, GetSearchInfo());
                    WriteObject(request, enumerateCollection: true);
                    break;
                // Filters, paging and sorting are ignored in this set; each note is fetched by its
                // ID under the one request.
                case "NoteId":
                    // Unlike other lookups, null results are not filtered out and are written
                    // as-is.
                    var requests = NoteId.Select(x => domainService.GetRequestNote(RequestId, x));
                    WriteObject(requests, enumerateCollection: true);
                    break;
                // Reached only for the InputObject set, the default.
                default:
                    var values = domainService.GetRequestNotes(InputObject, GetSearchInfo());
                    WriteObject(values, enumerateCollection: true);
                    break;
            }

        }

        /// <summary>
        /// Built fresh per call; shared by both the RequestId and InputObject sets.
        /// </summary>
        private SearchInfo GetSearchInfo()
        {
            return new SearchInfo(Filters)
            {
                Offset = this.Offset,
                Limit = this.Limit,
                OrderBy = this.OrderBy,
                IsAscending = this.Ascending
            };
        }
    }
}
