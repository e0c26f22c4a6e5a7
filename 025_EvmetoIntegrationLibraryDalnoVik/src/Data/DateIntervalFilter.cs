/*
 * Represents a filter whose value is a pair of dates. Its overridden filter value formats both
 * dates together, using the date format from the user format configuration passed to the
 * constructor.
 */
using Evmeto.IntegrationLibrary.DalnoVik.Service;
using System;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    public class DateIntervalFilter : Filter
    {
        public DateIntervalFilter(UserFormatConfig userFormatConfig, FilterInfo filterInfo)
            : base(userFormatConfig, filterInfo)
        {
        }

        public DateTime Date1 { get; set; }
        public DateTime Date2 { get; set; }

        protected override object EvFilterValue
        {
            get
            {
                // Both dates are formatted as set, with no ordering check; either date that was
                // never assigned stays at DateTime.MinValue.
                return FilterValueFormatter.FormatDateInterval(Date1, Date2, UserFormatConfig.DateFormat);
            }
        }
    }
}
