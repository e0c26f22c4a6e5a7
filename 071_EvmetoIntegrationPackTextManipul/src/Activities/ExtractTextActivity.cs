/*
 * Copies part of the input text taken from its start, from a 1-based middle position or from its
 * end. Design lays out the first form. Picking an option under Extract from calls Redesign, which
 * rebuilds the inputs that option needs and keeps values already entered as defaults. Execute
 * echoes the input and then hands the inputs to one of three helpers. Each helper checks its
 * numbers against the text length before storing the slice in OutputText.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    [Activity(Names.ExtractText, ShowFilters = false)]
    public class ExtractTextActivity : ActivityBase, IActivityWithRedesign
    {
        [ActivityOutput(Names.OutputText, "The extract output text.")]
        public string OutputText { get; private set; }

        public void Design(IActivityDesigner designer)
        {
            // The count and position inputs are added only by Redesign, not here.
            designer.AddInput(Names.InputText);

            designer.AddOutput(Names.InputText).WithDescription(Descriptions.InputText);

            designer.AddInput(Names.ExtractFrom).WithListBrowser(Options.ExtractFrom()).WithRedesign();
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            designer
                .AddInput(Names.InputText)
                .WithDefaultValue(request.RedesignInputs.GetString(Names.InputText));

            designer.AddOutput(Names.InputText).WithDescription(Descriptions.InputText);

            // With nothing picked yet, Start is assumed, so the form shows the count input that
            // Start and End use.
            var from = request.RedesignInputs.GetString(Names.ExtractFrom, "Start");

            designer
                .AddInput(Names.ExtractFrom)
                .WithListBrowser(Options.ExtractFrom())
                .WithDefaultValue(from)
                .WithRedesign();

            // Middle takes a position and an optional count; Start and End take a required count.
            if (from == "Middle")
            {
                designer.AddInput(Names.StartingAt)
                    .WithDefaultValue(request.RedesignInputs.GetOptionalInt(Names.StartingAt));

                designer.AddInput(Names.NumberOfCharacters).NotRequired()
                    .WithDefaultValue(request.RedesignInputs.GetOptionalInt(Names.NumberOfCharacters));
            }
            else
            {
                designer.AddInput(Names.NumberOfCharacters)
                    .WithDefaultValue(request.RedesignInputs.GetOptionalInt(Names.NumberOfCharacters));
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();
            var inputText = request.Inputs.GetString(Names.InputText);

            // The input is published before the empty check, so empty input is still echoed.
            response.Publish(Names.InputText, inputText);

            // Empty or null text gives an empty result without reading the option or the numbers.
            if (string.IsNullOrEmpty(inputText))
            {
                OutputText = string.Empty;
                return;
            }

            var from = request.Inputs.GetString(Names.ExtractFrom);
            switch (from)
            {
                case "Start":
                    ExtractFromStart(request.Inputs);
                    break;

                case "Middle":
                    ExtractFromMiddle(request.Inputs);
                    break;

                case "End":
                    ExtractFromEnd(request.Inputs);
                    break;

                // Any value other than these three exact, case-sensitive strings counts as a
                // missing input.
                default:
                    throw ExceptionFactory.MissingRequiredInputException(Names.ExtractFrom);
            }
        }

        private void ExtractFromStart(IInputCollection inputs)
        {
            var inputText = inputs.GetString(Names.InputText);
            var numberOfCharacters = inputs.GetInt(Names.NumberOfCharacters);

            // For "Hello", counts 1 to 5 pass, while 0 or 6 throw.
            if (numberOfCharacters < 1 || inputText.Length < numberOfCharacters)
            {
                throw ExceptionFactory.InvalidInputException(Names.NumberOfCharacters, "Value is out of range.");
            }

            OutputText = inputText.ExtractFromStart(numberOfCharacters);
        }

        private void ExtractFromMiddle(IInputCollection inputs)
        {
            var inputText = inputs.GetString(Names.InputText);
            var startingAt = inputs.GetInt(Names.StartingAt);

            // For "Hello", positions 1 through 5 are valid.
            if (startingAt < 1 || inputText.Length < startingAt)
            {
                throw ExceptionFactory.InputOutOfRangeException(Names.StartingAt);
            }

            // Without a count, the rest of the text is taken: "Hello" from position 2 gives 5 + 1
            // - 2 = 4.
            var numberOfCharacters = inputs.GetOptionalInt(Names.NumberOfCharacters) != null
                ? inputs.GetOptionalInt(Names.NumberOfCharacters).GetValueOrDefault()
                : inputText.Length + 1 - startingAt;

            // The slice must end within the text: "Hello" from position 2 allows at most 4
            // characters, since 2 + 5 = 7 exceeds 6.
            if (numberOfCharacters < 1 || inputText.Length + 1 < startingAt + numberOfCharacters)
            {
                throw ExceptionFactory.InputOutOfRangeException(Names.NumberOfCharacters);
            }

            // The extension takes a zero-based index, so one is subtracted from the position.
            OutputText = inputText.ExtractFromMiddle(startingAt - 1, numberOfCharacters);
        }

        private void ExtractFromEnd(IInputCollection inputs)
        {
            var inputText = inputs.GetString(Names.InputText);
            var numberOfCharacters = inputs.GetInt(Names.NumberOfCharacters);

            if (numberOfCharacters < 1 || inputText.Length < numberOfCharacters)
            {
                throw ExceptionFactory.InputOutOfRangeException(Names.NumberOfCharacters);
            }

            OutputText = inputText.ExtractFromEnd(numberOfCharacters);
        }
    }
}
