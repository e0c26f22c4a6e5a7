using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Publisher
{
    /// <summary>
    /// Publishes one named value as is.
    /// </summary>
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
            // The same object is passed unconverted on every call.
            response.Publish(_name, _value);
        }
    }
}
