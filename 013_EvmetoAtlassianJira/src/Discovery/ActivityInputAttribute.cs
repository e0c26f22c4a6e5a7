/*
 * Marks a command property as an activity input, with a label and flags that bind it to a value or
 * filter expression.
 */
using System;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public sealed class ActivityInputAttribute : Attribute
    {
        /// <summary>Gets or sets the label.</summary>
        /// <value>The label.</value>
        public string Label { get; set; } = string.Empty;
        
        public ActivityInputAttribute(string label)
        {
            Label = label;
        }

        public ActivityInputAttribute() { }

        public bool UseValueExpression { get; set; }
        public bool UseFilterExpression { get; set; }

        /// <summary>
        /// FinalizeUsingParameterSet checks the filter flag first, so a property with both flags
        /// gets only the filter expression.
        /// </summary>
        public bool IsDynamic => UseValueExpression || UseFilterExpression;
    }
}
