/*
 * Wraps a string so that it serializes as an object with one email member.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class Email
    {
        public Email(string value)
        {
            email = value;
        }

        public string email { get; set; }
    }
}
