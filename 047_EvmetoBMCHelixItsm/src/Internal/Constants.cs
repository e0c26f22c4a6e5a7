/*
 * Holds shared API format strings for dates, times of day and timestamps, plus the bounds used for
 * integer and decimal field values.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public sealed class Constants
    {
        // API formats
        public const string DateFieldFormat = "yyyy-MM-dd";
        public const string TimeOfDayFieldFormat = "c";
        public const string TimeFieldFormat = "o";

        // Integer boundaries
        public const int RemedyIntegerFieldMax = int.MaxValue;
        /// <summary>
        /// The lower bound is the negation of int.MaxValue, so int.MinValue itself lies one below
        /// this range.
        /// </summary>
        public const int RemedyIntegerFieldMin = -int.MaxValue;

        // Decimal boundaries
        public const decimal RemedyDecimalFieldMax = decimal.MaxValue;
        public const decimal RemedyDecimalFieldMin = decimal.MinValue;
    }
}
