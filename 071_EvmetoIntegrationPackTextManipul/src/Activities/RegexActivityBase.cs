/*
 * Base for regex activities: adds Ignore Case, Multiline and Singleline inputs and turns them into
 * a RegexOptions value for subclasses.
 */
using System.Text.RegularExpressions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    public class RegexActivityBase : ActivityBase
    {
        [ActivityInput("Ignore Case", Optional = true, Default = true)]
        public bool IgnoreCase { get; set; }

        [ActivityInput("Multiline", Optional = true, Default = true)]
        public bool Multiline { get; set; }

        [ActivityInput("Singleline", Optional = true, Default = true)]
        public bool Singleline { get; set; }

        /// <summary>
        /// Each read builds a new builder, converted by its implicit operator. Culture-invariant
        /// matching is fixed on and the other three flags off, e.g. all inputs true give IgnoreCase
        /// | Multiline | Singleline | CultureInvariant.
        /// </summary>
        protected RegexOptions RegexOptions
        {
            get
            {
                return new RegexOptionsBuilder()
                    .IgnoreCase(IgnoreCase)
                    .Multiline(Multiline)
                    .ExplicitCapture(false)
                    .Singleline(Singleline)
                    .RightToLeft(false)
                    .IgnorePatternWhitespace(false)
                    .CultureInvariant(true);
            }
        }
    }
}
