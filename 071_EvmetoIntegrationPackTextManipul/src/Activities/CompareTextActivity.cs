/*
 * Publishes whether a user-chosen number of text inputs are all equal. Design builds the first
 * form with only the count and case inputs, and because the count is marked WithRedesign, Redesign
 * rebuilds the form with "Input text 1" to "Input text N" and keeps any values already entered.
 * Execute reads the same numbered names, compares each later input with the first, and publishes
 * Equivalent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Compare Text", ShowFilters = false)]
    public class CompareTextActivity : ActivityBase, IActivityWithRedesign
    {
        [ActivityOutput("Equivalent", "Indicates whether all of the inputs are the same.")]
        public bool Result { get; set; }

        /// <summary>
        /// Adds no "Input text" fields; they appear only once Redesign runs with a count.
        /// </summary>
        public void Design(IActivityDesigner designer)
        {
            // Enumerable.Range(2, 19) offers counts 2 through 20.
            designer.AddInput("Number of inputs")
                    .WithListBrowser(Enumerable.Range(2, 19))
                    .WithDefaultValue(2)
                    .WithRedesign();

            designer.AddInput("Case sensitive")
                    .WithBooleanBrowser()
                    .WithDefaultValue(true);

            designer.AddOutput("Equivalent")
                    .WithDescription("Indicates whether all of the inputs are the same.");
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            // Math.Max keeps at least two fields, so a blank count (read as 0 by GetInt) or a
            // count of 1 still gives two inputs.
            var inputCount = Math.Max(2, request.RedesignInputs.GetInt("Number of inputs"));

            designer.AddInput("Number of inputs")
                    .WithListBrowser(Enumerable.Range(2, 19))
                    .WithDefaultValue(inputCount)
                    .WithRedesign();

            // Falls back to true when the value is absent or blank, matching Design's default.
            var isCaseSensitive = request.RedesignInputs.GetValue("Case sensitive", true);

            designer.AddInput("Case sensitive")
                    .WithBooleanBrowser()
                    .WithDefaultValue(isCaseSensitive);

            designer.AddOutput("Equivalent")
                    .WithDescription("Indicates whether all of the inputs are the same.");

            // Each field takes the value already entered under the same name, so values survive a
            // change of count; fields past a lowered count are not added.
            for (var inputIndex = 1; inputIndex <= inputCount; inputIndex++)
            {
                var inputName = string.Format(CultureInfo.InvariantCulture, "Input text {0}", inputIndex);
                var inputValue = request.RedesignInputs.GetString(inputName);

                designer.AddInput(inputName)
                        .WithDefaultValue(inputValue);
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            // Read without the Math.Max floor: a count of 0 or 1 runs no comparison and publishes
            // true.
            var inputCount = request.Inputs.GetInt("Number of inputs");

            var previousInput = string.Empty;

            for (var inputIndex = 1; inputIndex <= inputCount; inputIndex++)
            {
                var inputName = string.Format(CultureInfo.InvariantCulture, "Input text {0}", inputIndex);
                // A missing or blank input counts as an empty string, so two blank inputs are
                // equal.
                var currentInput = request.Inputs.GetString(inputName) ?? string.Empty;

                // previousInput is set only from input 1 and never updated, so every later input
                // is compared with the first; one mismatch is enough to publish false.
                if (inputIndex == 1)
                {
                    previousInput = currentInput;
                    continue;
                }

                // With Case sensitive false, OrdinalIgnoreCase makes "ABC" and "abc" equal; no
                // culture rules apply either way.
                var stringComparison = request.Inputs.GetBool("Case sensitive")
                    ? StringComparison.Ordinal
                    : StringComparison.OrdinalIgnoreCase;

                if (string.Compare(previousInput, currentInput, stringComparison) != 0)
                {
                    // Stops at the first mismatch and publishes false.
                    response.Publish("Equivalent", false);
                    return;
                }
            }

            Result = true;
            response.Publish("Equivalent", Result);
        }

        IEnumerable<string> GetInputs(IInputCollection inputs, int inputCount)
        {
            for (var inputIndex = 1; inputIndex <= inputCount; inputIndex++)
            {
                var inputName = string.Format(CultureInfo.InvariantCulture, "Input text {0}", inputIndex);
                yield return inputs.GetString(inputName);
            }
        }
    }
}
