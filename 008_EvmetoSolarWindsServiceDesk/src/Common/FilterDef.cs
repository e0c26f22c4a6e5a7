using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Newtonsoft.Json;

namespace Evmeto.SolarWinds.ServiceDesk.Common
{
    /// <summary>
    /// Typed representation of the object data stored in the module config file, with additional maps for
    /// different operators and value lists.
    /// </summary>
    public class FilterDef
    {
        // Type of the filter to match Type Information Concepts
        [JsonProperty("DataType")]
        public string DataType { get; set; }

        [JsonProperty("ValueList")]
        public ValueList ValueList { get; set; }

        /// <summary>
        /// Find the defintion for the Operator the falls into our categor of supported Operators
        /// where the name is the PowerShell Operator (-eq, -like) and the field belongs to the list field.
        /// </summary>
        /// <param name="name">Name of the Powershell Operator</param>
        /// <param name="fieldName">Field name of the filter</param>
        /// <returns>Filter</returns>
        public OperatorDef GetOperatorDef(string name, string fieldName)
        {
            // Looks up the operator for comparisons against a non-null value.
            return GetOperatorDef(name, fieldName, false);
        }

        /// <summary>
        /// Find the defintion for the Operator the falls into our categor of supported Operators
        /// where the name is the PowerShell Operator (-eq, -like) and the field belongs to the list field.
        /// </summary>
        /// <param name="name">Name of the Powershell Operator</param>
        /// <param name="fieldName">Field name of the filter</param>
        /// <param name="nullValue">Expression needs to match ServiceDesk Query using the NULL value</param>
        /// <returns>Filter</returns>
        public OperatorDef GetOperatorDef(string name, string fieldName, bool nullValue)
        {
            // Both arguments are required, although only name takes part in the match. fieldName
            // is used only in the error message.
            if( string.IsNullOrEmpty(name) )
                throw new ArgumentNullException(nameof(name));
            if( string.IsNullOrEmpty(fieldName) )
                throw new ArgumentNullException(nameof(fieldName));

            // An operator matches when name is one of the entries in its Name list and its
            // NullValue flag equals the request, and the first match in file order wins. For
            // example, Name ["-eq"] with NullValue false is found for "-eq", but not when
            // nullValue is true.
            var operatorDef = Operators.FirstOrDefault(o => o.Name.Contains(name, StringComparer.InvariantCulture) && o.NullValue == nullValue);
            if( operatorDef == null )
            {
                // Programming error or definition is configured incorrectly.
                throw new ModuleConfigException($"Cannot locate Service Desk Operator: {name} for field {fieldName}.");
            }

            return operatorDef;
        }

        /// <summary>
        /// Returns the first operator that has a FixedValue, whatever its Name or NullValue.
        /// </summary>
        public OperatorDef GetFixedOperatorDef(string fieldName)
        {
            if( string.IsNullOrEmpty(fieldName) )
                throw new ArgumentNullException(nameof(fieldName));

            // fieldName takes no part in the match and appears only in the error.
            var operatorDef = Operators.FirstOrDefault(o => o.FixedValue != null);
            if( operatorDef == null )
            {
                // This throws a PowerShell RuntimeException, whereas GetOperatorDef throws
                // ModuleConfigException.
                throw new RuntimeException($"FixedValue operator not defined filter {fieldName}");
            }

            return operatorDef;
        }

        [JsonProperty("NegateValue")]
        public bool NegateValue { get; set; }

        [JsonProperty("Operators")]
        public IList<OperatorDef> Operators { get; set; } = new List<OperatorDef>();
    }
}
