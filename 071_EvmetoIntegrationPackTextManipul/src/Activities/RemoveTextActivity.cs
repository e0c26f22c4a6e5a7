using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// The inputs change with "Remove from". "Middle" adds a 1-based "Starting at" and makes
    /// "Number of characters" optional.
    /// </summary>
    [Activity("Remove Text", ShowFilters = false)]
    public class RemoveTextActivity : ActivityBase, IActivityWithRedesign
    {
        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The modified output text.")]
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
            designer.AddInput("Input text");
            designer.AddOutput("Input text")
               .WithDescription("The input text.");
            designer.AddOutput("Output text")
               .WithDescription("The modified output text.");

            designer.AddInput("Remove from")
               .WithListBrowser(Options.RemoveFrom())
               .WithRedesign();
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
            designer.AddInput("Input text")
               .WithDefaultValue(request.RedesignInputs.GetString("Input text"));
            designer.AddOutput("Input text")
               .WithDescription("The input text.");
            designer.AddOutput("Output text")
               .WithDescription("The modified output text.");

            // When no mode is chosen yet, the designer defaults to "Start".
            var removeFrom = request.RedesignInputs.GetString("Remove from", "Start");
            designer.AddInput("Remove from")
               .WithListBrowser(Options.RemoveFrom())
               .WithDefaultValue(removeFrom)
               .WithRedesign();

            // In Middle mode a missing character count means everything from the start position to
            // the end is removed.
            if (removeFrom == "Middle")
            {
                designer.AddInput("Starting at")
                    .WithDefaultValue(request.RedesignInputs.GetOptionalInt("Starting at"));
                designer.AddInput("Number of characters")
                    .NotRequired()
                    .WithDefaultValue(request.RedesignInputs.GetOptionalInt("Number of characters"));
            }
            else
            {
                designer.AddInput("Number of characters")
                    .WithDefaultValue(request.RedesignInputs.GetOptionalInt("Number of characters"));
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
            var inputText = request.Inputs.GetString("Input text");
            // The input text is published before any validation, so it appears as an output even
            // when the step later fails.
            response.Publish("Input text", inputText);

            // Empty input gives an empty output, and the mode is never examined.
            if (string.IsNullOrEmpty(inputText))
            {
                OutputText = string.Empty;
                response.Publish("Output text", OutputText);
                return;
            }

            // A value outside the three modes is reported as a missing required input.
            switch (request.Inputs.GetString("Remove from"))
            {
                case "Start":
                    RemoveFromStart(request.Inputs);
                    break;
                case "Middle":
                    RemoveFromMiddle(request.Inputs);
                    break;
                case "End":
                    RemoveFromEnd(request.Inputs);
                    break;
                default:
                    throw ExceptionFactory.MissingRequiredInputException("Remove from");
            }

            response.Publish("Output text", OutputText);
        }

        private void RemoveFromStart(IInputCollection inputs)
        {
            var inputText = inputs.GetString("Input text");
            var numChars = inputs.GetInt("Number of characters");

            // The count must lie between 1 and the text length. Removing the whole text is
            // allowed.
            if (numChars < 1 || inputText.Length < numChars)
            {
                throw ExceptionFactory.InputOutOfRangeException("Number of characters");
            }

            OutputText = inputText.RemoveFromStart(numChars);
        }

        private void RemoveFromMiddle(IInputCollection inputs)
        {
            var inputText = inputs.GetString("Input text");
            var startIndex = inputs.GetInt("Starting at");

            // The start position is 1-based and must fall on an existing character.
            if (startIndex < 1 || inputText.Length < startIndex)
            {
                throw ExceptionFactory.InputOutOfRangeException("Starting at");
            }

            // Example: for "abcdef" starting at 3, the default length is 6 + 1 - 3 = 4, so "cdef"
            // is removed.
            var remainingLength = inputs.GetOptionalInt("Number of characters") 
                ?? inputText.Length + 1 - startIndex;

            // The removed span may end exactly at the end of the text but not past it. For
            // "abcdef" starting at 3, a length of 4 is accepted and 5 throws.
            if (remainingLength < 1 || inputText.Length + 1 < startIndex + remainingLength)
            {
                throw ExceptionFactory.InputOutOfRangeException("Number of characters");
            }

            // The start is converted to a 0-based index here.
            OutputText = inputText.RemoveFromMiddle(startIndex - 1, remainingLength);
        }

        private void RemoveFromEnd(IInputCollection inputs)
        {
            var inputText = inputs.GetString("Input text");
            var numChars = inputs.GetInt("Number of characters");

            // Uses the same bounds as removing from the start: between 1 and the text length.
            if (numChars < 1 || inputText.Length < numChars)
            {
                throw ExceptionFactory.InputOutOfRangeException("Number of characters");
            }

            OutputText = inputText.RemoveFromEnd(numChars);
        }
        #endregion
    }
}
