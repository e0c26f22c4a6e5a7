/*
 * Fluent builder for RegexOptions: each setter records one flag and returns the same builder so
 * calls chain, and Build, or the implicit conversion, ORs the recorded flags together. All flags
 * start false, so an unconfigured builder gives RegexOptions.None, and a later call for the same
 * flag overrides an earlier one.
 */
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationPack.TextManipulation.Helpers
{
    public class RegexOptionsBuilder
    {
        /// <summary>
        /// One field per flag; each stays false unless its setter turns it on.
        /// </summary>
        bool _ignoreCase;
        bool _multiline;
        bool _explicitCapture;
        bool _singleline;
        bool _rightToLeft;
        bool _ignorePatternWhitespace;
        bool _cultureInvariant;

        public RegexOptionsBuilder IgnoreCase(bool value)
        {
            _ignoreCase = value;
            return this;
        }

        public RegexOptionsBuilder Multiline(bool value)
        {
            _multiline = value;
            return this;
        }

        public RegexOptionsBuilder ExplicitCapture(bool value)
        {
            _explicitCapture = value;
            return this;
        }

        public RegexOptionsBuilder Singleline(bool value)
        {
            _singleline = value;
            return this;
        }

        public RegexOptionsBuilder RightToLeft(bool value)
        {
            _rightToLeft = value;
            return this;
        }

        public RegexOptionsBuilder IgnorePatternWhitespace(bool value)
        {
            _ignorePatternWhitespace = value;
            return this;
        }

        public RegexOptionsBuilder CultureInvariant(bool value)
        {
            _cultureInvariant = value;
            return this;
        }

        /// <summary>
        /// e.g. IgnoreCase(true) and CultureInvariant(true) alone give IgnoreCase |
        /// CultureInvariant, numerically 1 | 512 = 513.
        /// </summary>
        public RegexOptions Build()
        {
            var options = RegexOptions.None;

            if (_ignoreCase)
            {
                options |= RegexOptions.IgnoreCase;
            }
            if (_multiline)
            {
                options |= RegexOptions.Multiline;
            }
            if (_explicitCapture)
            {
                options |= RegexOptions.ExplicitCapture;
            }
            if (_singleline)
            {
                options |= RegexOptions.Singleline;
            }
            if (_rightToLeft)
            {
                options |= RegexOptions.RightToLeft;
            }
            if (_ignorePatternWhitespace)
            {
                options |= RegexOptions.IgnorePatternWhitespace;
            }
            if (_cultureInvariant)
            {
                options |= RegexOptions.CultureInvariant;
            }

            return options;
        }

        /// <summary>
        /// Lets a configured builder be returned wherever RegexOptions is expected, as
        /// RegexActivityBase does, without calling Build by hand.
        /// </summary>
        public static implicit operator RegexOptions(RegexOptionsBuilder builder)
        {
            return builder.Build();
        }
    }
}
