using System;

namespace Evmeto.Atlassian.Jira.Core.Models
{
#if INTERNALAPI
    /// <summary>
    /// Attribute to mark a property as an output property
    /// </summary>
#endif
    public sealed class OutputPropertyAttribute : Attribute
    {
        /// <summary>
        /// Label for the property
        /// </summary>
        public string Label { get; set; } = string.Empty;

        /// <summary>
        /// Creates a new <see cref="OutputPropertyAttribute"/> with the specified label
        /// </summary>
        /// <param name="label"></param>
        public OutputPropertyAttribute(string label)
        {
            Label = label;
        }

        /// <summary>
        /// Creates a new <see cref="OutputPropertyAttribute"/> with no label
        /// </summary>
        public OutputPropertyAttribute()
        {

        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Label;
        }
    }
}
