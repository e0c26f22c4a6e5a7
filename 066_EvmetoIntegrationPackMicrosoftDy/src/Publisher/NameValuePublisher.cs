/*
 * Publishes one name and value, both captured at construction, to the activity response each time
 * Publish is called.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Publisher
{
    public class NameValuePublisher:IPublisher
    {
        private readonly string _name;
        private readonly object _value;
        
        public NameValuePublisher(string name, object value)
        {
            _name = name;
            _value = value;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish(_name, _value);
        }
    }
}
