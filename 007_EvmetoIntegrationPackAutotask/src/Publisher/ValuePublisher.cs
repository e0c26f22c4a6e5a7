/*
 * Publishes a single named value to the activity response, such as an id under its field's display
 * name.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Autotask.Publisher
{
    // ReSharper disable UnusedMember.Global
    public class ValuePublisher : IPublisher
    {
        private readonly string _name;
        private readonly object _value;

        public ValuePublisher(string name, object value)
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
