/*
 * Holds the id, scope and name of a dynamic form rule.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class DynamicFormRule
    {
        public long Id { get; set; }
        public string Scope { get; set; }
        public string Name { get; set; }
    }
}
