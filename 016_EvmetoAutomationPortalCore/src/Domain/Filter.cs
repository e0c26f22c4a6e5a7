using System;

namespace Evmeto.AutomationPortal.Core.Domain
{
    /// <summary>
    /// Defines an Automation Portal API Filter
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// A valid filter name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The filter value to use for the filter
        /// </summary>
        public string Value { get; }

        /// <summary>
        /// Name must be non-null and non-empty; an empty name also throws ArgumentNullException.
        /// Value may be null.
        /// </summary>
        public Filter(string name, string value)
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }
            this.Name = name;
            this.Value = value;
        }
    }
}
