/*
 * Wraps a string so that it serializes as an object with one name member.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class Name
    {
        public Name(string value)
        {
            name = value;
        }

        public string name { get; set; }
    }
}
