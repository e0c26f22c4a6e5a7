using System.Text.RegularExpressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Regex options come from RegexActivityBase.
    /// </summary>
    [Activity("Regex Split", ShowFilters = false)]
    public class RegexSplitActivity : RegexActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the Pattern property.
        /// </summary>
        [ActivityInput("Regular expression")]
        [ActivityOutput("Regular expression", "The regular expression to match.")]
        public string Pattern { get; set; }

        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The split output text.")]
        public string[] OutputText { get; private set; }

        /// <summary>
        /// Gets the Count property.
        /// </summary>
        [ActivityOutput("Item count", "The number of items that were returned.")]
        public int Count
        {
            get
            {
                return OutputText != null ? OutputText.Length : 0;
            }
        }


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

            // Empty input leaves OutputText null, so Count reports 0.
            if (string.IsNullOrEmpty(InputText))
            {
                return;
            }
            
            // Captured groups in the pattern are included as extra items in the result. A null
            // pattern makes Regex.Split throw.
            OutputText = Regex.Split(
               this.InputText, 
               this.Pattern, 
               this.RegexOptions);
        }
        #endregion
    }
}
