using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Inputs are declared through the designer rather than attributes, and choosing "Search"
    /// rebuilds the input list through Redesign.
    /// </summary>
    [Activity("Find Text", ShowFilters = true)]public class FindTextActivity : ActivityBase, IActivityWithRedesign
    {
        public void Design(IActivityDesigner designer)
        {
            designer.AddInput("Input text");
            designer.AddInput("Find this");
            designer.AddInput("Case sensitive").WithBooleanBrowser();
            designer.AddInput("Search").WithListBrowser(Options.SearchFrom()).WithRedesign();
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            var inputText = request.RedesignInputs.GetString("Input text");
            designer.AddInput("Input text").WithDefaultValue(inputText);

            var searchText = request.RedesignInputs.GetString("Find this");
            designer.AddInput("Find this").WithDefaultValue(searchText);

            var caseSensitive = request.RedesignInputs.GetString("Case sensitive", "True");
            designer.AddInput("Case sensitive").WithDefaultValue(caseSensitive).WithBooleanBrowser();

            var search = request.RedesignInputs.GetString("Search", "Contains");
            designer.AddInput("Search").WithListBrowser(Options.SearchFrom()).WithDefaultValue(search).WithRedesign();

            // Only the "Starting at" choice adds an extra input. Its default is read from "Starts
            // With Text", which is a different key from the input it fills.
            if (search == "Starting at")
            {
                var startsWithText = request.RedesignInputs.GetString("Starts With Text");
                designer.AddInput("Starting at").WithDefaultValue(startsWithText);
            }
        }

        /// <summary>
        /// Apart from the licence check this step produces no outputs.
        /// </summary>
        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();
        }
    }
}
