using System;
using System.Linq;
using Evmeto.IntegrationPack.TextManipulation.Extensions;
using Evmeto.IntegrationPack.TextManipulation.Helpers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    /// <summary>
    /// Splits on one literal separator string and can then keep only a range of the pieces.
    /// </summary>
    [Activity("Split Text", ShowFilters = false)]
    public class SplitTextActivity : ActivityBase
    {
        /// <summary>
        /// Gets or sets the InputText property.
        /// </summary>
        [ActivityInput("Input text")]
        [ActivityOutput("Input text", "The input text.")]
        public string InputText { get; set; }

        /// <summary>
        /// Gets or sets the Separator property.
        /// </summary>
        [ActivityInput("Separator")]
        public string Separator { get; set; }

        /// <summary>
        /// Gets or sets the RemoveEmptyEntries property.
        /// </summary>
        [ActivityInput("Skip empty inputs", Optional = true, Default = true)]
        [ActivityOutput("Skip empty inputs", "Indicates whether to skip empty inputs.")]
        public bool RemoveEmptyEntries { get; set; }

        /// <summary>
        /// Gets or sets the Range property.
        /// </summary>
        [ActivityInput("Range", Optional = true)]
        public string Range { get; set; }

        /// <summary>
        /// Gets the OutputText property.
        /// </summary>
        [ActivityOutput("Output text", "The collection of output text items")]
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

            // Empty input gives an empty array, so Count reports 0 rather than 1.
            if (string.IsNullOrEmpty(InputText))
            {
                OutputText = new string[0];
                return;
            }

            // By default empty pieces are removed. For example "a,,b" split on "," gives 2 items
            // instead of 3.
            var options = RemoveEmptyEntries 
                 ? StringSplitOptions.RemoveEmptyEntries 
                 : StringSplitOptions.None;

            var separatedInput = InputText.Split(new []{Separator}, options);
            // With no range given, every piece is returned.
            if (string.IsNullOrEmpty(Range))
            {
                OutputText = separatedInput.ToArray();
                return;
            }

            // The range is applied after empty pieces are removed, so its positions count only the
            // pieces that remain.
            var range = RangeParser.Parse(Range);

            OutputText = separatedInput
               .SelectRange(range)
               .ToArray();
        }
        #endregion
    }
}
