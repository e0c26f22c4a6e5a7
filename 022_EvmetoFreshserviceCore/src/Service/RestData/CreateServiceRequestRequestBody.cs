/*
 * Turns a flat field dictionary into a service request body. The optional requester and
 * requested-for values go at the top level, and the item fields are grouped under the catalog
 * item's display id. For example, display id 12 with data {item_id: 5, quantity: 2} gives
 * requested_item_values {"12": {item_id: 5, quantity: 2}}.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Core.Service.RestData
{
    class CreateServiceRequestRequestBody
    {
        public string requester_email { get; }
        public string requested_for { get; }

        public Dictionary<string, object> requested_item_values { get; } = new Dictionary<string, object>();

        public CreateServiceRequestRequestBody(long catalogItemDisplayId, IDictionary<string, object> data)
        {
            if (data.ContainsKey("requester_email"))
            {
                // The cast throws if the value is present but is not a string.
                requester_email = (string) data["requester_email"];
            }

            if (data.ContainsKey("requested_for"))
            {
                requested_for = (string) data["requested_for"];
            }

            // item_id is required, because indexing data directly throws KeyNotFoundException when
            // it is absent. Quantity and the two dates are optional.
            var item = new Dictionary<string, object>
            {
                {"item_id", data["item_id"] }
            };

            AddItemData("quantity", item, data);
            AddItemData("from_date", item, data);
            AddItemData("to_date", item, data);

            requested_item_values.Add(catalogItemDisplayId.ToString(), item);
        }

        private static void AddItemData(string name, IDictionary<string, object> item, IDictionary<string, object> data)
        {
            if (data.ContainsKey(name))
            {
                item.Add(name, data[name]);
            }
        }
    }
}
