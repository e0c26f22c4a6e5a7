/*
 * Publishes one fixed name and value pair to the response. Both `Publish` overloads do the same
 * thing, so any filters passed in are ignored.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Publisher
{
    public class SingleValuePublisher : IPublisher
    {
        private readonly string _name;
        private readonly object _value;


        public SingleValuePublisher(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish(_name, _value);
        }

        public void Publish(IActivityResponse response, IFilterCollection filters)
        {
            response.Publish(_name, _value);
        }
    }
}
