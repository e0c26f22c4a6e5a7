/*
 * Turns raw attribute values read from Dynamics into plain values for callers, guided by the
 * attribute's metadata type name. Value and FriendlyValue are recomputed from the stored raw value
 * on every read. Value runs a fixed chain of type checks in which the first match wins, while
 * FriendlyValue yields a lookup's name or the value's text. Option sets become labels, lookups
 * become id strings, money becomes a decimal and collections become JSON arrays of ids.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Microsoft.Xrm.Sdk;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
	public class AttributeOutputValue
	{
		private readonly object _internalValue;
		private readonly IAttributeInfo _attrInfo;

		public AttributeOutputValue(object internalValue, IAttributeInfo attrInfo)
		{
			// Only the metadata is required; a null raw value is allowed and makes Value return
			// null.
			if (attrInfo == null)
			{
				throw new ArgumentNullException("attrInfo");
			}
			_internalValue = internalValue;
			_attrInfo = attrInfo;
		}

		public object Value => GetValue(_attrInfo, _internalValue);

		public object FriendlyValue => GetFriendlyValue(_attrInfo, _internalValue);

		private static object GetValue(IAttributeInfo attrInfo, object internalValue)
		{
			if (internalValue == null)
			{
				return null;
			}

			var type = attrInfo.AttributeType;
			// This check comes first, so primitive types are returned unchanged before any
			// conversion is tried.
			if (ReturnInternalValue(type))
			{
				return internalValue;
			}
			if (AttributeType.IsEntityRefType(type))
			{
				return GetEntityReferenceValue(internalValue);
			}
			if (AttributeType.IsOptionSetValueType(type))
			{
				return GetOptionSetValue(internalValue, attrInfo);
			}
			if (AttributeType.Money == type)
			{
				return GetMoneyValue(internalValue);
			}
			if (AttributeType.IsEntityCollectionType(type))
			{
				return GetEntityCollection(internalValue);
			}
			if (AttributeType.ManagedProperty == type)
			{
				return GetManagedPropertyValue(attrInfo, internalValue);
			}
			// This catches collections whose attribute type is neither PartyList nor
			// CalendarRules.
			if (internalValue is EntityCollection)
			{
				return GetEntityCollection(internalValue);
			}
			return Default(internalValue);
		}

		private static object Default(object internalValue)
		{
			// completely default, don't have a specific use case for this currently, put in for aims of consistency
			var serializer = new JavaScriptSerializer();
			// A string raw value under an unlisted type comes back JSON-quoted, so abc becomes
			// "abc" with the quotes included.
			return serializer.Serialize(internalValue);
		}

		private static bool ReturnInternalValue(string type)
		{
			// overkill, but for clarity - immutable types
			return type == AttributeType.BigInt ||
				   type == AttributeType.Boolean ||
				   type == AttributeType.DateTime ||
				   type == AttributeType.Decimal ||
				   type == AttributeType.Double ||
				   type == AttributeType.EntityName ||
				   type == AttributeType.Integer ||
				   type == AttributeType.Memo ||
				   type == AttributeType.String ||
				   type == AttributeType.Uniqueidentifier;
		}

		private static object GetManagedPropertyValue(IAttributeInfo attrInfo, object internalValue)
		{
			// Only this shortcut returns a bool. Otherwise reflection reads a public Value
			// property and returns its text, so a BooleanManagedProperty that reaches that path
			// yields "True" or "False", and a type with no Value property yields null.
			if (AttributeType.ManagedProperty == attrInfo.ManagedPropertyValueType)
			{
				var boolMp = internalValue as BooleanManagedProperty;
				if (boolMp != null)
				{
					return boolMp.Value;
				}
			}

			var valueProperty = internalValue.GetType().GetProperty("Value", BindingFlags.Public | BindingFlags.Instance);
			if (valueProperty == null)
			{
				return null;
			}
			var value = valueProperty.GetValue(internalValue);
			return value?.ToString();
		}

		private static object GetEntityCollection(object internalValue)
		{
			// This returns just the ids from the entity collection and returns as a serialized list of ids 
			var ec = internalValue as EntityCollection;
			// Input that is not a collection yields null; an empty collection serializes to [].
			if (ec == null)
			{
				return null;
			}
			var ids = ec.Entities.Select(e => e.Id);

			var serializer = new JavaScriptSerializer();
			return serializer.Serialize(ids);
		}

		private static string GetFriendlyValue(IAttributeInfo attrInfo, object internalValue)
		{
			if (AttributeType.IsEntityRefType(attrInfo.AttributeType))
			{
				return GetEntityReferenceLabel(internalValue);
			}
			// Values that are not references use their own ToString, and null becomes an empty
			// string rather than null.
			return internalValue?.ToString() ?? string.Empty;
		}

		private static object GetMoneyValue(object internalValue)
		{
			var money = internalValue as global::Microsoft.Xrm.Sdk.Money;
			if (money == null)
			{
				// This is reached only for a non-null object that is not Money, because GetValue
				// already returns null for a null value.
				return 0m;
			}
			return money.Value;
		}

		private static object GetOptionSetValue(object internalValue, IAttributeInfo attr)
		{
			var osv = internalValue as OptionSetValue;
			if (osv == null)
			{
				return null;
			}
			var optionSet = attr.OptionsSet;
			if (optionSet == null)
			{
				return osv.Value;
			}
			// GetOptionLabel falls back to the number's text when no option has that value, so an
			// unknown 7 becomes "7".
			return optionSet.GetOptionLabel(osv.Value);
		}

		private static string GetEntityReferenceValue(object internalValue)
		{
			var er = internalValue as EntityReference;
			return er?.Id.ToString();
		}

		private static string GetEntityReferenceLabel(object internalValue)
		{
			var er = internalValue as EntityReference;
			return er?.Name;
		}
	}
}
