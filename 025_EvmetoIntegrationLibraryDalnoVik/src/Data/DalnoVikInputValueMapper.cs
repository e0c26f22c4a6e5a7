/*
 * Turns a caller value into the value sent to DalnoVik, chosen by the field's Type string.
 * ToDalnoVikValue is the entry point and wraps any failure in a DalnoVikServiceException that
 * names the field's FullName. MapToDalnoVikValue dispatches to helpers that map list labels to
 * values, booleans to integers and dates to text in the format given at construction, while
 * numbers pass through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;

namespace Evmeto.IntegrationLibrary.DalnoVik.Data
{
    // Converts input values to DalnoVik REST values
    public class DalnoVikInputValueMapper
    {
        private readonly string _dateTimeFormat;

        public DalnoVikInputValueMapper(string dateTimeFormat)
        {
            _dateTimeFormat = dateTimeFormat;
        }

        public object ToDalnoVikValue(Data.FieldInfo field, object value)
        {
            try
            {
                return MapToDalnoVikValue(field, value);
            }
            catch (Exception ex)
            {
                // Exceptions that are already DalnoVikServiceException are wrapped again, so their
                // message gains this field prefix.
                throw new Service.DalnoVikServiceException($"Error mapping to DalnoVik input value for field '{field.FullName}': {ex.Message}", ex);
            }
        }

        private object MapToDalnoVikValue(Data.FieldInfo field, object value)
        {
            if (value == null)
            {
                // Null is sent as the literal string NULL for every type, before Type is checked,
                // so a null value never reaches the unknown-type error.
                return "NULL";
            }

            // Matching is exact and case-sensitive against the DalnoVikTypes constants, so a Type
            // of "date" falls to the default branch and throws.
            switch (field.Type)
            {
                case DalnoVikTypes.String:
                    return EvStrValue(field, value);

                case DalnoVikTypes.Bool:
                    return EvBoolValue(value);

                case DalnoVikTypes.Double:
                case DalnoVikTypes.Decimal:
                case DalnoVikTypes.Int32:
                case DalnoVikTypes.Int64:
                    // Numbers are returned as given, with no conversion or range check.
                    return value;

                case DalnoVikTypes.Date:
                case DalnoVikTypes.DateTime:
                    return EvDateTimeValue(value);

                default:
                    throw new Service.DalnoVikServiceException("Invalid input type: " + field.Type);
            }
        }

        // Virtual method to allow overriding in unit tests which want to return plain string
        protected virtual string EvStrValue(Data.FieldInfo field, object value)
        {
            var strValue = value.ToString();

            if (field.ValueList != null)
            {
                return ListValueFromLabel(strValue, field);
            }

            return strValue;
        }

        private static string ListValueFromLabel(string label, Data.FieldInfo field)
        {
            if (!field.MapListValue)
            {
                return label;
            }

            // The first item whose Label equals the text exactly wins. With an item Label "High",
            // Value "1", input "High" gives "1", while "high" finds no match and is sent
            // unchanged.
            var matchedItem = field.ValueList.FirstOrDefault(item => item.Label == label);
            return (matchedItem != null)
                ? matchedItem.Value
                : label;
        }

        // Virtual method to allow overriding in unit tests which want to return plain string
        protected virtual string EvDateTimeValue(object value)
        {
            // Input as DateTime
            if (value is DateTime dateTime)
                return dateTime.ToString(_dateTimeFormat, CultureInfo.InvariantCulture);

            if (value is DateTimeOffset dateTimeOffset)
                return dateTimeOffset.ToString(_dateTimeFormat, CultureInfo.InvariantCulture);

            // Otherwise, parse against ISO formats and normalise to EV format
            if (value is string dateTimeStr &&
                DateTime.TryParse(dateTimeStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedDateTime))
                return parsedDateTime.ToString(_dateTimeFormat, CultureInfo.InvariantCulture);
            
            // Reached for any other value type, such as an int, or for a string that
            // DateTime.TryParse rejects.
            throw new Service.DalnoVikServiceException($"Invalid value '{value}' for DateTime field.");
        }

        // Convert boolean value to an int, accepting bool or string
        protected virtual int EvBoolValue(object value)
        {
            if (value is bool boolVal)
                return boolVal ? 1 : 0;
            
            if (value is int intVal)
                return intVal;
            
            if (value is string strValue)
            {
                // Integer parsing comes first, so "1" gives 1, "true" gives 1 through
                // bool.TryParse, and "yes" throws below. An int value such as 5 is returned as 5.
                if (int.TryParse(strValue, out var val))
                    return val;
                
                if (bool.TryParse(strValue, out var boolValue))
                    return boolValue ? 1 : 0;
            }

            throw new Service.DalnoVikServiceException($"Invalid value '{value}' for bool field.");
        }
    }
}
