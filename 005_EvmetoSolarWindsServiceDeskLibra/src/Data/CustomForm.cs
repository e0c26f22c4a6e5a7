/*
 * Describes a custom form of a module together with its fields, and the field list starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class CustomForm
    {
        public long Id { get; set; }
        public string Module { get; set; }
        public string Name { get; set; }
        public List<CustomFormField> CustomFormFields { get; set; } = new List<CustomFormField>();
    }
}
