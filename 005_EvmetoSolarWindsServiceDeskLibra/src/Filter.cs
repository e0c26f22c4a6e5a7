/*
 * Holds one query-string parameter for record listing; the REST client adds Name and Value as
 * given, e.g. name[] and a catalog name.
 */
namespace Evmeto.SolarWinds.ServiceDesk.Library.Service
{
    public class Filter
    {
        public Filter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }
}
