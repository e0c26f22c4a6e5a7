using System;
using EnsureThat;
using Newtonsoft.Json;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Structure representing a monetary value with a currency code.
    /// </summary>
    public sealed class Money
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Money"/> class using the
        /// specified values.
        /// </summary>
        /// <param name="decimalValue">
        /// The decimal value.
        /// </param>
        /// <param name="currencyCode">
        /// The currency code.
        /// </param>
        /// <param name="conversionDate">
        /// The conversion date.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="currencyCode"/> is <c>null</c> or empty.
        /// </exception>
        public Money(decimal decimalValue, string currencyCode, DateTimeOffset? conversionDate = null)
        {
            Amount = decimalValue;
            Currency = Ensure.String.IsNotNullOrEmpty(currencyCode, nameof(currencyCode));
            ConversionDate = conversionDate;
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Money" /> class.
        /// </summary>
        [JsonConstructor]
        public Money()
        {
            // Used by Json.NET; the currency starts empty rather than null, which is a state the
            // other constructor rejects.
            Amount = decimal.Zero;
            Currency = string.Empty;
        }

        /// <summary>
        /// Gets/sets the value.
        /// </summary>
        /// <value>
        /// The decimal.
        /// </value>
        [JsonProperty("decimal")]
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets/sets the date that the amount was converted to this currency.
        /// </summary>
        /// <value>
        /// The conversion date.
        /// </value>
        [JsonProperty("conversionDate")]
        public DateTimeOffset? ConversionDate { get; set; }

        /// <summary>
        /// Gets/sets the currency code for the amount.
        /// </summary>
        /// <value>
        /// The currency.
        /// </value>
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Parses the supplied money string into a <see cref="Money" /> instance.
        /// </summary>
        /// <param name="value">
        /// The money value.
        /// </param>
        /// <returns>
        /// A <see cref="Money"/> instance.
        /// </returns>
        public static Money Parse(string value)
        {
            if (!TryParse(value, out var result))
            {
                // Parse is the throwing form of TryParse; the message quotes the raw input so a
                // caller can see what failed.
                throw new FormatException($"The value '{value}' is not a valid money format.");
            }

            return result;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // F2 always prints two decimal places with the current culture, so 12.5 in USD gives
            // "12.50 USD" and 1.239 rounds to "1.24".
            return $"{Amount:F2} {Currency}";
        }

        /// <summary>
        /// Attempts to parse the supplied money string into a <see cref="Money" /> instance.
        /// </summary>
        /// <param name="value">
        /// The money value.
        /// </param>
        /// <param name="result">
        /// The resulting <see cref="Money"/> instance.
        /// </param>
        /// <returns>
        /// <c>true</c> when the parse succeeded, <c>false</c> if otherwise.
        /// </returns>
        public static bool TryParse(string value, out Money result)
        {
            result = null;

            // Null or empty input fails here, before Split is reached.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Repeated spaces are dropped, so "10.00   USD" still splits into two tokens.
            var tokens = value.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            // Input must be exactly an amount and a code: "10 USD" passes, while "10", "10 US D"
            // or "ten USD" fail. The amount is parsed with the current culture.
            if (tokens.Length != 2 || !decimal.TryParse(tokens[0], out var decimalValue))
            {
                return false;
            }

            // The conversion date is always null on this path, because the text form carries no
            // date.
            result = new Money(decimalValue, tokens[1]);

            return true;
        }
    }
}
