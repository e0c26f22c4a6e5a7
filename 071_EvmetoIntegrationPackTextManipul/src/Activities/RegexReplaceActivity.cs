using System.Text.RegularExpressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Regex options come from RegexActivityBase.
    /// </summary>
    [Activity("Regex Replace", ShowFilters = false)]
    public class RegexReplaceActivity : RegexActivityBase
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
        /// Gets or sets the Replacement property.
        /// </summary>
        [ActivityInput("Replace with")]
        [ActivityOutput("Replace with", "The replacement text.")]
        public string Replacement { get; set; }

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

            // Empty input returns early and leaves OutputText null, not an empty string.
            if (string.IsNullOrEmpty(InputText))
            {
                return;
            }

            // The pattern and replacement are passed as given, so "$1"-style substitutions in the
            // replacement are expanded. A null pattern or replacement makes Regex.Replace throw.
            OutputText = Regex.Replace(
                InputText, 
                this.Pattern, 
                this.Replacement, 
                this.RegexOptions);
        }
        #endregion
    }
}
