/*
 * Attribute marking cmdlet properties as smart-activity parameters, with an optional label and two
 * expression flags.
 */
using System;


namespace Evmeto.HaloItsm.Discovery
{
    public sealed class SmartParameter : Attribute
    {
        public SmartParameter(string label)
        {
            Label = label;
        }

        public SmartParameter()
        {
            // Default constructor
        }

        public bool UseFilterExpression { get; set; }
        public bool UseValueExpression { get; set; }
        /// <summary>
        /// Null unless the labelled constructor was used.
        /// </summary>
        public string Label { get; }
    }
}
