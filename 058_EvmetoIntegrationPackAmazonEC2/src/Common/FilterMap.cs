/*
 * Describes one Orchestrator activity filter and the EC2 API filter it maps to. Design adds the
 * filter to the activity designer with its relations and either a date or a list browser. At run
 * time, CreateFilter turns the user's value into an EC2 Filter named FilterName. The fluent With
 * methods change this same instance and return it, so they can be chained before Design is called.
 * The FilterType they set decides both the browser and how GetValue formats the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Amazon.EC2.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    public class FilterMap
    {
        /// <summary>
        /// Defaults to a string filter with the EqualTo relation. ToList copies values into a new
        /// list, so later WithValues calls do not change the caller's sequence.
        /// </summary>
        public FilterMap(string displayName, string filterName, IEnumerable<object> values)
        {
            DisplayName = displayName;
            FilterName = filterName;
            Values = values.ToList();
            FilterType = typeof(string);
            Relations = Relation.EqualTo;
        }

        public FilterMap(string displayName, string filterName)
            : this(displayName, filterName, new List<object>())
        {
        }

        public FilterMap(string filterName)
            : this(string.Empty, filterName, new List<object>())
        {
        }

        public string DisplayName { get; set; }
        public FilterMap WithDisplayName(string value)
        {
            DisplayName = value;
            return this;
        }

        public string FilterName { get; set; }

        public Relation Relations { get; set; }

        public Type FilterType { get; set; }
        public List<object> Values { get; set; }

        public IActivityFilter Design(IActivityDesigner designer)
        {
            var filter = designer.AddFilter(DisplayName);

            filter.WithRelations(Relations);

            // DateTime wins over any list values, so a date filter never gets a list browser. With
            // no values and no date type, no browser is set at all.
            if (FilterType == typeof(DateTime))
            {
                filter.WithDateTimeBrowser();
            }
            else if (Values.Count > 0)
            {
                filter.WithListBrowser(Values);
            }

            return filter;
        }

        public Filter CreateFilter(IRuntimeValue value)
        {            
            var x = GetValue(value);

            var filter = new Filter(FilterName) { Values = { x } };

            return filter;
        }

        public string GetValue(IRuntimeValue value)
        {
            if (FilterType == typeof(DateTime))
            {
                var dateTime = value.AsDateTime();
                dateTime = dateTime.ToUniversalTime();
                // Converts to UTC first, so the text always ends in Z and carries milliseconds,
                // whatever the local time zone.
                return dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
            }

            if (FilterType == typeof(bool))
            {
                // An input such as True becomes true.
                return value.AsString().ToLower();
            }

            return value.AsString() ?? string.Empty;
        }

        public FilterMap WithRelations(Relation value)
        {
            Relations = value;
            return this;
        }

        public FilterMap WithBoolean()
        {
            // WithValues resets FilterType to string, so it must run before FilterType is set to
            // bool here.
            WithValues(true, false);

            FilterType = typeof(bool);

            return this;
        }

        public FilterMap WithDatetime()
        {
            FilterType = typeof(DateTime);
            
            return this;
        }

        public FilterMap WithValues(IEnumerable<object> values)
        {
            Values.AddRange(values);
            FilterType = typeof(string);
            
            return this;
        }

        public FilterMap WithValues(params object[] values)
        {
            return WithValues(values.ToList());
        }
    }
}
