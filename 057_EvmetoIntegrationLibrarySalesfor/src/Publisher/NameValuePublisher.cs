/*
 * Publishes one name and value to an activity response; the pair is captured at construction, and
 * the same pair is sent on every call to Publish.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Publisher
{
    public class NameValuePublisher : IPublisher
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
