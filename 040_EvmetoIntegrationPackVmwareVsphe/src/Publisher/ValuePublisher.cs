/*
 * Publishes one value under the id given at construction. Both are stored as given and passed to
 * response.Publish whenever Publish runs.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class ValuePublisher : IPublisher
    {
        private readonly string _id;
        private readonly object _value;

        public ValuePublisher(string id, object value)
        {
            _id = id;
            _value = value;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish(_id, _value);
        }
    }
}
