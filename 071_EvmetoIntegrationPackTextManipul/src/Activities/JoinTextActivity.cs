using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// The number of "Input text N" inputs is chosen at design time, and Redesign rebuilds the
    /// input list to match.
    /// </summary>
    [Activity("Join Text", ShowFilters = false)]
    public class JoinTextActivity : ActivityBase, IActivityWithRedesign
    {
        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The joined output text.")]
        public string OutputText { get; private set; }


        #region -------- Definition and Redesign methods --------
        /// <summary>
        /// The Design method is used to define the inputs and outputs that are associated with your activity.
        /// NOTE: The IRedesignRequest is only available when redesining the activity. 
        ///       This can only be done by calling the Redesign method. 
        ///       The interface should be inherited and implemented by your class.
        /// </summary>
        /// <param name="designer">The Activity Designer instance that is used to set-up the inputs and outputs.</param>
        public void Design(IActivityDesigner designer)
        {
            // Enumerable.Range(2, 19) lists the counts from 2 through 20.
            designer.AddInput("Number of inputs")
                .WithListBrowser(Enumerable.Range(2, 19))
                .WithRedesign();

            designer.AddInput("Separator");
            designer.AddInput("Skip empty inputs")
                .WithBooleanBrowser();
        }

        /// <summary>
        /// The Redesign method is used to redesign the inputs and outputs defined in the activities designer.
        /// This method is called when the below criteria is met:
        /// Inputs to the redesign method:
        ///     1) If all of the inputs defined have default values and the activity is dropped onto the runbook designer.
        ///     2) If any of the ActivityRedesignInput attributes have Redesign = true set, and that input is changed.
        /// </summary>
        /// <param name="designer">The activity designer instance</param>
        /// <param name="request">The redesign request parameter contains the input values that have default values defined</param>
        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            // The count is clamped to at least 2, so the step always shows a minimum of two inputs
            // even when the stored value is missing or 0.
            var numberOfInputs = Math.Max(
               2, request.RedesignInputs.GetInt("Number of inputs"));

            designer.AddInput("Number of inputs")
                .WithListBrowser(Enumerable.Range(2, 19))
                .WithDefaultValue(numberOfInputs)
                .WithRedesign();

            var separator = request.RedesignInputs.GetString("Separator");
            designer.AddInput("Separator")
                .WithDefaultValue(separator);

            var skipEmptyInputs = request.RedesignInputs.GetBool("Skip empty inputs");
            designer.AddInput("Skip empty inputs")
                .WithBooleanBrowser()
                .WithDefaultValue(skipEmptyInputs);

            // Input names are numbered from 1, so "Input text 1" through "Input text N". GetInputs
            // must use the same format to read them back.
            for (var i = 1; i <= numberOfInputs; i++)
            {
                var inputName = string.Format(CultureInfo.InvariantCulture, "Input text {0}", i);
                var inputValue = request.RedesignInputs.GetString(inputName);

                designer.AddInput(inputName)
                    .WithDefaultValue(inputValue);
            }
        }
        #endregion

        #region -------- Activity methods --------
        /// <summary>
        /// The Execute method is used to perform the main logic of your activity.
        /// </summary>
        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();


            var inputCount = request.Inputs.GetInt("Number of inputs");
            var separator = request.Inputs.GetString("Separator");
            var skipEmptyInputs = request.Inputs.GetBool("Skip empty inputs");

            var inputs = GetInputs(request.Inputs, inputCount, skipEmptyInputs).ToArray();

            // A null separator joins with nothing between items. The joined text is kept as is,
            // so a last input that ends in commas keeps them.
            OutputText = string.Join(separator ?? string.Empty, inputs);
        }

        /// <summary>
        /// Reads the numbered inputs in order. When skipping is on, null and empty values are
        /// dropped, so no separator appears for them.
        /// </summary>
        private IEnumerable<string> GetInputs(IInputCollection inputs, int inputCount, bool skipEmptyInputs)
        {
            for (var i = 1; i <= inputCount; i++)
            {
                var inputName = string.Format(CultureInfo.InvariantCulture, "Input text {0}", i);
                var inputValue = inputs.GetString(inputName);

                // With skipping off, empty values stay in the list and still produce adjacent
                // separators.
                if (!skipEmptyInputs || !string.IsNullOrEmpty(inputValue))
                {
                    yield return inputValue;
                }
            }
        }
        #endregion
    }
}
