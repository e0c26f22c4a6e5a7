using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// "Insert at" is 1-based. Valid positions run from 1 to the text length plus 1, and the last
    /// one appends.
    /// </summary>
    [Activity("Insert Text", ShowFilters = false)]
    public class InsertTextActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// Input text.
        /// The OutputText is returned as a modified version of this text.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the InsertText property.
        /// </summary>
        [ActivityInput("Insert this")]
        [ActivityOutput("Insert this", "The text to insert.")]
        public string InsertText { get; set; }

        /// <summary>
        /// Gets or sets the StartIndex property.
        /// </summary>
        [ActivityInput("Insert at")]
        [ActivityOutput("Insert at", "Indicates where to insert the text.")]
        public int StartIndex { get; set; }

        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The updated output text.")]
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

            // With no input text the result is just the insert text, and the position is not
            // checked.
            if (string.IsNullOrEmpty(this.InputText))
            {
                this.OutputText = this.InsertText;
                return;
            }

            // With nothing to insert the input is returned unchanged, even when the position would
            // be out of range.
            if (string.IsNullOrEmpty(this.InsertText))
            {
                this.OutputText = this.InputText;
                return;
            }

            // Example: for "abc" the accepted range is 1 to 4. A value of 4 gives "abc" plus the
            // insert; a value of 5 or of 0 throws.
            if (this.StartIndex < 1 || this.InputText.Length + 1 < this.StartIndex)
            {
                throw ExceptionFactory.InputOutOfRangeException("Insert at");
            }

            // The position is converted to the 0-based index that string.Insert expects.
            this.OutputText = this.InputText.Insert(this.StartIndex - 1, this.InsertText);
        }
        #endregion
    }
}
