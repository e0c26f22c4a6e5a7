/*
 * Shape numeric ids for a request body: Id is an object with one id member, and ListAssetId keeps
 * such objects in a list under asset, built from one value or from a sequence in its order.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class Id
    {
        public Id(long value)
        {
            id = value;
        }

        public long id { get; set; }
    }

    public class ListAssetId
    {
        public System.Collections.Generic.IList<Id> asset { get; set; } = new System.Collections.Generic.List<Id>();
        public ListAssetId(long value)
        {
            asset.Add(new Id(value));
        }
        public ListAssetId(System.Collections.Generic.IEnumerable<long> values)
        {
            foreach (var value in values)
            {
                asset.Add(new Id(value));
            }
        }
    }
}
