using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Returns the number of UTF-16 code units in the text, not the number of user-visible
    /// characters.
    /// </summary>
    [Activity("Text length", ShowFilters = false)]
    public class TextLengthActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets the TextLength property.
        /// </summary>
        [ActivityOutput("Text length", "The length of the input text.")]
        public int TextLength { get; private set; }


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

            // A null input counts as length 0 rather than throwing.
            TextLength = string.IsNullOrEmpty(InputText) ? 0 : InputText.Length;
        }
        #endregion
    }
}
