using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
	/// <summary>
	/// Holds the options as value and label pairs, keeping the metadata order for lookups.
	/// </summary>
	public class OptionSetInfo
	{
		private readonly IList<OptionInfo> _options;

		public OptionSetInfo(OptionSetMetadata optionSet)
		{
			if (optionSet == null)
			{
				throw new ArgumentNullException("optionSet");
			}
			_options = BuildOptions(optionSet);
		}

		private static List<OptionInfo> BuildOptions(OptionSetMetadata optionSet)
		{
			var options = new List<OptionInfo>();
			if (optionSet.Options == null)
			{
				return options;
			}
			options.AddRange(optionSet.Options.Select(op => new OptionInfo() {Value = op.Value, Label = GetLabelValue(op)}));
			return options;
		}

		public override string ToString()
		{
			return string.Join(",", Options);
		}

	    /// <summary>
	    /// If the label is empty, falls back to the numeric value, or "$null" when there is no
	    /// value, so every option has a non-empty label.
	    /// </summary>
	    private static string GetLabelValue(OptionMetadata op)
	    {
	        var label = Utils.GetLabelValue(op.Label);
            if (!label.IsNullOrEmpty())
            {
                return label;
            }
            if (op.Value == null)
            {
                return "$null";
            }
            return op.Value.ToString();
	    }

		/// <summary>
		/// Gets the option label for the specified value.
		/// If value is unknown the value itself is returned as text, or null if there is no value.
		/// </summary>
		public string GetOptionLabel(int? value)
		{
			// A null value matches an option whose Value is also null.
			var label = _options.FirstOrDefault(op => op.Value == value)?.Label;
			if (!label.IsNullOrEmpty())
			{
				return label;
			}
		    return value?.ToString();
		}

        /// <summary>
        /// Gets the option value for the specified label.
        /// If the label is unknown it is parsed as a number, otherwise null is returned.
        /// </summary>
        public int? GetOptionValue(string label)
        {
            // Labels are compared exactly and case-sensitively; if labels are duplicated, the
            // first option wins.
            var op = _options.FirstOrDefault(o => o.Label.Equals(label, StringComparison.Ordinal));
            if (op != null)
            {
                return op.Value;
            }
            int value;
            // Numeric text is accepted even when it is not a defined option, e.g. "42" gives 42.
            if (int.TryParse(label, out value))
            {
                return value;
            }
            return null;
        }

		/// <summary>
		/// Returns a new list sorted by culture-aware string order, not by option value.
		/// </summary>
		public IList<string> Options
		{
			get
			{
			    var options = _options.Select(op => op.Label).ToList();
				options.Sort();
				return options;
			}
		}
	}

	internal class OptionInfo
	{
		public int? Value { get; set; }
		public string Label { get; set; }
	}
}
