/*
 * Builds a "Find Text" activity whose inputs are declared in code instead of on properties, then
 * searches the input text at run time. Design declares the base inputs, and Redesign rebuilds them
 * with the values already entered whenever "Search" changes. Both share AddOutputs, so the outputs
 * stay the same. Execute echoes the inputs, picks an ordinal comparison, and hands a 0-based start
 * position to the Find extension.
 */
using System;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity("Find Text", ShowFilters = true)]public class FindTextActivity : ActivityBase, IActivityWithRedesign
    {
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Input text");
            designer.AddInput("Find this");
            designer.AddInput("Case sensitive").WithBooleanBrowser();
            // WithRedesign makes a change of "Search" call Redesign, which adds or drops the
            // "Starting at" input.
            designer.AddInput("Search").WithListBrowser(Options.SearchFrom()).WithRedesign();
            AddOutputs(designer);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            var inputText = request.RedesignInputs.GetString("Input text");
            designer.AddInput("Input text").WithDefaultValue(inputText);

            var searchText = request.RedesignInputs.GetString("Find this");
            designer.AddInput("Find this").WithDefaultValue(searchText);

            // The stored flag is read as a string with "True" as the fallback, so a newly dropped
            // activity starts case sensitive.
            var caseSensitive = request.RedesignInputs.GetString("Case sensitive", "True");
            designer.AddInput("Case sensitive").WithDefaultValue(caseSensitive).WithBooleanBrowser();

            var search = request.RedesignInputs.GetString("Search", "Contains");
            designer.AddInput("Search").WithListBrowser(Options.SearchFrom()).WithDefaultValue(search).WithRedesign();

            // Only the "Starting at" choice adds an extra input, keeping the value already entered.
            if (search == "Starting at")
            {
                var startsWithText = request.RedesignInputs.GetString("Starting at");
                designer.AddInput("Starting at").WithDefaultValue(startsWithText);
            }
            AddOutputs(designer);
        }

        /// <summary>
        /// "Found at" is marked as a number, so it is published as a number rather than as text.
        /// </summary>
        static void AddOutputs(IActivityDesigner designer)
        {
            designer.AddOutput(Names.InputText).WithDescription(Descriptions.InputText);
            designer.AddOutput(Names.FindThis).WithDescription(Descriptions.FindThis);
            designer.AddOutput(Names.Found).WithDescription(Descriptions.Found);
            designer.AddOutput(Names.FoundAt).AsNumber().WithDescription("The position where the text was found, or 0.");
        }

        /// <summary>
        /// The inputs are published back first. As in Contains Text, an empty text or find text is
        /// not found; "Found at" is 1-based like "Starting at", and 0 when the text is not found.
        /// </summary>
        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var inputText = request.Inputs.GetString(Names.InputText);
            var findThis = request.Inputs.GetString(Names.FindThis);
            response.Publish(Names.InputText, inputText);
            response.Publish(Names.FindThis, findThis);

            // -1 means not found; it stays -1 when either text is empty, so Found is false and
            // Found at is 0.
            var index = -1;
            if (!string.IsNullOrEmpty(inputText) && !string.IsNullOrEmpty(findThis))
            {
                var comparison = request.Inputs.GetValue(Names.CaseSensitive, true)
                    ? StringComparison.Ordinal
                    : StringComparison.OrdinalIgnoreCase;
                var search = request.Inputs.GetString(Names.SearchFrom, Options.SearchAnywhere);
                // "Starting at" counts from 1, so 1 is subtracted; for example, Starting at 5
                // becomes index 4.
                index = inputText.Find(findThis, search, request.Inputs.GetInt(Names.StartingAt) - 1, comparison);
            }

            response.Publish(Names.Found, index >= 0);
            // Shifts the 0-based index to 1-based; for example, an index of 3 is published as 4,
            // and -1 is published as 0.
            response.Publish(Names.FoundAt, index + 1);
        }
    }
}
