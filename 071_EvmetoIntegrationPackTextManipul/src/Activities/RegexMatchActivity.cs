using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Options for the match come from RegexActivityBase.
    /// </summary>
    [Activity("Regex Match", ShowFilters = false)]
    public class RegexMatchActivity : RegexActivityBase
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
        /// Gets the MatchCount property.
        /// </summary>
        [ActivityOutput("Match Count", "The number of matches that were found.")]
        public int MatchCount { get; private set; }

        /// <summary>
        /// Gets the Matches property.
        /// </summary>
        [ActivityOutput("Matches", "The matches that were found")]
        public IEnumerable<string> Matches { get; private set; }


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

            // When the text or the pattern is empty, MatchCount stays 0 and Matches stays null.
            if (string.IsNullOrEmpty(InputText) || string.IsNullOrEmpty(Pattern))
            {
                return;
            }

            var matches = Regex.Matches(InputText, Pattern, this.RegexOptions);

            // The count comes from the match collection itself, so it always agrees with the items
            // that Matches yields.
            MatchCount = matches.Count;
            // Matches is a deferred query over the collection, so it is enumerated only when the
            // output is read.
            Matches = matches
               .Cast<Match>()
               .Where(m => m.Success)
               .Select(m => m.Value);
        }
        #endregion
    }
}
