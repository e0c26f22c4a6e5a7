/*
 * Converts text or simple values into the SDK value objects that Dynamics attributes expect, using
 * the attribute's metadata to choose option values and date handling. Each factory works on its
 * own. Those that take an attribute wrap failures from building the SDK object in a
 * DynamicsServiceException that names the attribute's display name. Parse failures in IntegerValue
 * and DateTimeValue surface as the framework's own exceptions.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Microsoft.Xrm.Sdk;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
	public class AttributeInputValue
	{
		public static object EntityReference(string name, string id, IAttributeInfo attr)
		{
			try
			{
				// The Guid constructor throws on a malformed or null id, and the catch turns that
				// into a service exception.
				return new EntityReference(name, new Guid(id));
			}
			catch (Exception e)
			{
				throw new DynamicsServiceException("Error creating EntityReference for attribute " + attr.DisplayName + ": " + e.Message);
			}
		}

		public static object OptionSetValue(string label, IAttributeInfo attr)
		{
			if (attr?.OptionsSet == null)
			{
				throw new DynamicsServiceException("Invalid option set attribute specified for option " + label + ".");
			}
			// GetOptionValue first tries an exact, case-sensitive label match and then parses the
			// label as a number, so "3" yields 3 when no option is labelled "3"; null means both
			// attempts failed.
			int? value = attr.OptionsSet.GetOptionValue(label);
			if (value == null)
			{
				throw new DynamicsServiceException("Invalid option specifed for attribute " + attr.DisplayName + ": " + label);
			}
			try
			{
				return new OptionSetValue(value.Value);
			}
			catch (Exception e)
			{
				throw new DynamicsServiceException("Error creating OptionSetValue for attribute " + attr.DisplayName + ": " + e.Message);
			}
		}

		public static object OptionSetValue(int value)
		{
			return new OptionSetValue(value);
		}

		public static object BoolManagedProperty(bool value, IAttributeInfo attr)
		{
			try
			{
				return new BooleanManagedProperty(value);
			}
			catch (Exception e)
			{
				throw new DynamicsServiceException("Error creating BooleanManagedProperty for attribute " + attr.DisplayName + ": " + e.Message);
			}
		}

		public static object Money(decimal value, IAttributeInfo attr)
		{
			try
			{
				return new global::Microsoft.Xrm.Sdk.Money(value);
			}
			catch (Exception e)
			{
				throw new DynamicsServiceException("Error creating Money for attribute " + attr.DisplayName + ": " + e.Message);
			}
		}

		public static object IntegerValue(string value)
		{
			int parsedValue;
			if (int.TryParse(value, out parsedValue))
			{
				return parsedValue;
			}
			// A plain int wins first; otherwise a trailing b or s, in any case, selects byte or
			// short. "12b" is lowered, stripped of b at both ends and then of whitespace to "12",
			// giving byte 12, while "300b" makes byte.Parse overflow. Text outside the int range
			// with no suffix reaches the exception below.
			if (value.EndsWith("b", StringComparison.InvariantCultureIgnoreCase))
			{
				value = value.ToLower().Trim('b').Trim();
				return byte.Parse(value);
			}
			if (value.EndsWith("s", StringComparison.InvariantCultureIgnoreCase))
			{
				value = value.ToLower().Trim('s').Trim();
				return short.Parse(value);
			}
			throw new DynamicsServiceException("Invalid value " + value + " for integer type field.");
		}

		public static object DateTimeValue(string value, IAttributeInfo attr)
		{
			// This parse runs before the behavior check, so input not in this exact format throws
			// even for DateOnly or TimeZoneIndependent attributes.
			var dateAndTime = DateTime.ParseExact(value, "yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture);
			if (attr.DateTimeBehavior == null)
			{
				return dateAndTime.ToUniversalTime();
			}
			if (attr.DateTimeBehavior == DateTimeBehaviorInfo.DateOnly)
			{
				// Keeps the calendar date as written, with no conversion to local time.
				return DateTimeOffset.ParseExact(value, "yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture).Date;
			}
			if (attr.DateTimeBehavior == DateTimeBehaviorInfo.TimeZoneIndependent)
			{
				// Returns the clock time as written with the offset dropped: "...T10:00:00+02:00"
				// gives 10:00, where the UTC paths give 08:00.
				return DateTimeOffset.ParseExact(value, "yyyy-MM-ddTHH:mm:ssK", CultureInfo.InvariantCulture).DateTime;
			}
			// UserLocal, and any behavior not matched above, converts to UTC just like the null
			// case.
			return dateAndTime.ToUniversalTime();
		}
	}
}
