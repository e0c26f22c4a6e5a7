using System;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Pads the text to a total length at the start or the end. Text already at or above that
    /// length is returned unchanged.
    /// </summary>
    [Activity("Pad Text", ShowFilters = false)]
    public class PadTextActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the Position property.
        /// </summary>
        [ActivityInput(Options = "Start,End", Default = "Start")]
        public string Position { get; set; }

        /// <summary>
        /// Gets or sets the Padding property.
        /// </summary>
        [ActivityInput("Pad character", Optional = true)]
        [ActivityOutput("Pad character", "The character used to pad the text.")]
        public string Padding { get; set; }

        /// <summary>
        /// Gets or sets the TotalWidth property.
        /// </summary>
        [ActivityInput("Total length")]
        [ActivityOutput("Total length", "The total width of the padded text.")]
        public int TotalWidth { get; set; }

        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The padded output text.")]
        public string OutputText { get; private set; }


        #region -------- Activity methods --------
        /// <summary>
        /// The Execute method is used to perform the main logic of your activity.
        /// NOTE: 
        /// 1) On the Activity class the ActivityMethod attribute must be set for this method.
        /// 2) All of the properties on this class where the ActivityInput attribute is set will be populated with the 
        ///    appropriate values before this method is called.
        /// 3) All of the properties on this class where the ActivityOutput attribute is set will be read after the 
        ///    Execute method has been called and the values returned returned from the integraiton activity.
        /// </summary>
        [ActivityMethod]
        public void Execute()
        {
            ValidateLicense();

            // A total length below 1 is rejected before anything else is checked.
            if (this.TotalWidth < 1)
            {
                throw ExceptionFactory.InputOutOfRangeException("Total length");
            }

            // An empty pad character means a space. char.Parse throws unless exactly one character
            // is given.
            var padString = string.IsNullOrEmpty(Padding) ? ' ' : char.Parse(Padding);

            // With no input text the output is the pad character repeated TotalWidth times,
            // whatever the position is.
            if (string.IsNullOrEmpty(InputText))
            {
                OutputText = new string(padString, TotalWidth);
                return;
            }

            // "Start" pads on the left, which right-aligns the text. Position must match exactly,
            // including case.
            switch (Position)
            {
                case "Start":
                    OutputText = InputText.PadLeft(TotalWidth, padString);
                    break;
                case "End":
                    OutputText = InputText.PadRight(TotalWidth, padString);
                    break;
                default:
                    throw new ArgumentException("You must specify a direction a position.");
            }
        }
        #endregion
    }
}
