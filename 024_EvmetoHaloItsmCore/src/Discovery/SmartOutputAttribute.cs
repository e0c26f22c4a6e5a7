/*
 * Attribute that tags members with an optional label, hint text and an orderable flag.
 */
using System;

namespace Evmeto.HaloItsm.Core.Discovery
{
    public sealed class SmartOutputAttribute : Attribute
    {
        /// <summary>
        /// Stays empty when the parameterless constructor is used.
        /// </summary>
        public string Label { get; } = string.Empty;

        public SmartOutputAttribute(string label)
        {
            this.Label = label;
        }

        public SmartOutputAttribute()
        {
        }

        public string Hint { get; set; }

        public bool IsOrderable { get; set; }
    }
}
