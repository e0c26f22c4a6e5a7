/*
 * Links one custom field to the form whose id is in FormId, under its own Id.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class CustomFormField
    {
        public long Id { get; set; }
        public long FormId { get; set; }
        public CustomField CustomField { get; set; }
    }
}
