using System;
using System.Globalization;
using EnsureThat;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    /// <summary>
    /// Provides helper methods for converting to runtime values.
    /// </summary>
    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// The bound is inclusive, so 23:59:59 passes but 23:59:59.5 is rejected.
        /// </summary>
        private static readonly TimeSpan MaxTimeSpan = new TimeSpan(0, 23, 59, 59);
        /// <summary>
        /// Negative spans such as "-01:00" parse successfully and are then rejected against this
        /// bound.
        /// </summary>
        private static readonly TimeSpan MinTimeSpan = new TimeSpan(0, 0, 0, 0);

        /// <summary>
        /// Checks that the string representation of the source object is not empty.
        /// </summary>
        /// <param name="source">The value to check is not null or empty.</param>
        /// <returns>
        /// <see langword="true"/> if the string representation of the specified value 
        /// is <see langword="null"/> or an empty string (""); otherwise, <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        public static bool IsNullOrEmpty(this IRuntimeValue source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            // Returns true when AsString gives null or "".
            return string.IsNullOrEmpty(source.AsString());
        }

        /// <summary>
        /// Converts the currently stored raw value type into a valid Date object.
        /// </summary>
        /// <param name="source">The source <see cref="IRuntimeValue"/>.</param>
        /// <returns>
        /// A valid date converted from the raw value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="FormatException">
        /// The value does not contain a valid string representation of a date.
        /// </exception>
        public static DateTime AsDate(this IRuntimeValue source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            // The value must match one of Orchestrator.AllowedDateFormats exactly, using the
            // invariant culture. Any other layout throws FormatException rather than being
            // guessed.
            if (!DateTime.TryParseExact(source.AsString(), Orchestrator.AllowedDateFormats,
                    CultureInfo.InvariantCulture, Orchestrator.DateTimeStyles, out DateTime result))
            {
                throw new FormatException($"The value {source.AsString()} is not a valid date string.");
            }

            // The time part is discarded, so a value at 10:30 becomes midnight of the same day.
            return result.Date;
        }

        /// <summary>
        /// Converts the currently stored raw value type into a valid time of day object.
        /// </summary>
        /// <param name="source">The source <see cref="IRuntimeValue"/>.</param>
        /// <returns>
        /// A valid time converted from the raw value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="source"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="FormatException">
        /// The value does not contain a valid string representation of a time.
        /// </exception>
        /// <exception cref="InvalidActivityException">
        /// The value is not between 00:00:00 and 23:59:59.
        /// </exception>
        public static TimeSpan AsTimeSpan(this IRuntimeValue source)
        {
            Ensure.That(source, nameof(source)).IsNotNull();

            // TimeSpan.Parse uses the current culture and throws on bad text. A bare "7" parses as
            // seven days and "1.02:00" as one day two hours; both then fail the range check below.
            TimeSpan result = TimeSpan.Parse(source.AsString());

            if (result < MinTimeSpan || MaxTimeSpan < result)
            {
                throw new InvalidActivityException("Time of day values must be between 00:00:00 and 23:59:59.");
            }

            return result;
        }
    }
}
