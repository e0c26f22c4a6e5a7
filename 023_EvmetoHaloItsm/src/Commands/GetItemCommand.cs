/*
 * Retrieves items through the domain mapper, either by looking up each given ID or by building an
 * ItemRequest from the Default-set filters for limit, sort order, supplier, search text and
 * activity. Here the request is built as an object and passed to ListItems, rather than configured
 * through a callback. ProcessRecord writes the resulting sequence enumerated, one item per record.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.HaloItsm.Core.Models;
using Evmeto.HaloItsm.Discovery;
using Evmeto.HaloItsm.Internal;

namespace Evmeto.HaloItsm.Commands
{
    [System.Management.Automation.Cmdlet("Get", "HaloItsmItem", DefaultParameterSetName = "Default")]
    [System.Management.Automation.OutputType(typeof(Item))]
    public sealed class GetItemCommand : HaloItsmCommandBase
    {
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter IncludeInactive { get; set; }

        /// <summary>
        /// This parameter is mandatory in the ID set, so supplying it switches the command from
        /// listing to direct lookups.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "ID", Mandatory = true, ValueFromPipeline = true, ValueFromPipelineByPropertyName = true)]
        public int[] ItemId { get; set; }

        [SmartParameter]
        [System.Management.Automation.ValidateNotNullOrEmpty]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string OrderBy { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public System.Management.Automation.SwitchParameter Descending { get; set; }

        [SmartParameter]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int? SupplierId { get; set; }

        [SmartParameter]
        [System.Management.Automation.ValidateNotNullOrEmpty]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public string Search { get; set; }

        /// <summary>
        /// ValidateRange rejects zero and negative values at binding, before any request is made;
        /// when the parameter is omitted, the base DefaultLimit applies.
        /// </summary>
        [SmartParameter]
        [System.Management.Automation.ValidateRange(1, int.MaxValue)]
        [System.Management.Automation.Parameter(ParameterSetName = "Default", Mandatory = false)]
        public int Limit { get; set; } = DefaultLimit;

        private IEnumerable<Item> ListItems(IDomainMapper mapper)
        {
            // GetItem is called lazily for each ItemId while WriteObject enumerates the sequence.
            if (ParameterSetName == "ID")
                return ItemId.Select(mapper.GetItem);

            // The SwitchParameter properties convert implicitly to bool, and OrderBy is passed
            // through GetJsonName for the Item type before it reaches the request.
            var request = new ItemRequest()
            {
                Limit = Limit,
                Descending = Descending,
                SupplierId = SupplierId,
                Search = Search,
                IncludeInactive = IncludeInactive,
                OrderBy = OrderBy.GetJsonName<Item>(),
            };

            return mapper.ListItems(request);
        }

        private protected override void ProcessRecord(IDomainMapper mapper)
        {
            var items = ListItems(mapper);
            WriteObject(items, true);
        }
    }
}
