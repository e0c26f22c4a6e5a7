/*
 * Provides the attribute type names used across the library as strings taken from the SDK's
 * AttributeTypeDisplayName values. It adds predicates that group those names and a mapping from
 * AttributeTypeCode. Callers such as AttributeOutputValue compare metadata type names against
 * these fields with ordinal string equality, so a name that matches none of them falls through
 * every group.
 */
using System;
using System.Linq;
using Microsoft.Xrm.Sdk.Metadata;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
	public class AttributeType
	{
		/// <summary>
		/// The values are copied from the SDK's display-name constants when the class initializes,
		/// so comparisons match metadata that reports those same names.
		/// </summary>
		public static readonly string Boolean = AttributeTypeDisplayName.BooleanType.Value;
		public static readonly string BigInt = AttributeTypeDisplayName.BigIntType.Value;
		public static readonly string CalendarRules = AttributeTypeDisplayName.CalendarRulesType.Value;
		public static readonly string Customer = AttributeTypeDisplayName.CustomerType.Value;
		public static readonly string DateTime = AttributeTypeDisplayName.DateTimeType.Value;
		public static readonly string Decimal = AttributeTypeDisplayName.DecimalType.Value;
		public static readonly string Double = AttributeTypeDisplayName.DoubleType.Value;
		public static readonly string EntityName = AttributeTypeDisplayName.EntityNameType.Value;
		/// <summary>
		/// Image has no case in FromTypeCode, so that method never returns it.
		/// </summary>
		public static readonly string Image = AttributeTypeDisplayName.ImageType.Value;
		public static readonly string Integer = AttributeTypeDisplayName.IntegerType.Value;
		public static readonly string Lookup = AttributeTypeDisplayName.LookupType.Value;
		public static readonly string ManagedProperty = AttributeTypeDisplayName.ManagedPropertyType.Value;
		public static readonly string Memo = AttributeTypeDisplayName.MemoType.Value;
		public static readonly string Money = AttributeTypeDisplayName.MoneyType.Value;
		public static readonly string Owner = AttributeTypeDisplayName.OwnerType.Value;
		public static readonly string PartyList = AttributeTypeDisplayName.PartyListType.Value;
		public static readonly string Picklist = AttributeTypeDisplayName.PicklistType.Value;
		public static readonly string State = AttributeTypeDisplayName.StateType.Value;
		public static readonly string Status = AttributeTypeDisplayName.StatusType.Value;
		public static readonly string String = AttributeTypeDisplayName.StringType.Value;
		public static readonly string Uniqueidentifier = AttributeTypeDisplayName.UniqueidentifierType.Value;
		public static readonly string Virtual = AttributeTypeDisplayName.VirtualType.Value;

		public static bool IsStringType(string type)
		{
			// EntityName counts as a string type here, and Memo joins String as free text.
			return type == String || type == Memo || type == EntityName;
		}

		public static bool IsNumberType(string type)
		{
			// Money is included, so numeric checks accept currency attributes even though output
			// conversion handles Money separately.
			return type == BigInt || type == Decimal || type == Double || type == Integer || type == Money;
		}

		public static bool IsEntityRefType(string type)
		{
			// These three are the types that AttributeOutputValue reads as EntityReference and
			// turns into id strings.
			return type == Customer || type == Lookup || type == Owner;
		}

		public static bool IsOptionSetValueType(string type)
		{
			// These three are the types read as OptionSetValue and translated through the
			// attribute's option set.
			return type == Picklist || type == State || type == Status;
		}

		public static bool IsEntityCollectionType(string type)
		{
			// These two are the types read as EntityCollection and serialized as lists of ids.
			return type == PartyList || type == CalendarRules;
		}

		/// <summary>
		/// Translates an SDK type code into its name; for example, AttributeTypeCode.Picklist
		/// yields the Picklist string. Any code without a case below, including values outside the
		/// enum, throws DynamicsServiceException with the code in the message.
		/// </summary>
		public static string FromTypeCode(AttributeTypeCode typeCode)
		{
			switch (typeCode)
			{
				case AttributeTypeCode.Boolean:
					return Boolean;
				case AttributeTypeCode.Customer:
					return Customer;
				case AttributeTypeCode.DateTime:
					return DateTime;
				case AttributeTypeCode.Decimal:
					return Decimal;
				case AttributeTypeCode.Double:
					return Double;
				case AttributeTypeCode.Integer:
					return Integer;
				case AttributeTypeCode.Lookup:
					return Lookup;
				case AttributeTypeCode.Memo:
					return Memo;
				case AttributeTypeCode.Money:
					return Money;
				case AttributeTypeCode.Owner:
					return Owner;
				case AttributeTypeCode.PartyList:
					return PartyList;
				case AttributeTypeCode.Picklist:
					return Picklist;
				case AttributeTypeCode.State:
					return State;
				case AttributeTypeCode.Status:
					return Status;
				case AttributeTypeCode.String:
					return String;
				case AttributeTypeCode.Uniqueidentifier:
					return Uniqueidentifier;
				case AttributeTypeCode.CalendarRules:
					return CalendarRules;
				case AttributeTypeCode.Virtual:
					return Virtual;
				case AttributeTypeCode.BigInt:
					return BigInt;
				case AttributeTypeCode.ManagedProperty:
					return ManagedProperty;
				case AttributeTypeCode.EntityName:
					return EntityName;
				default:
					throw new DynamicsServiceException(string.Format("Invalid type code specified {0}.", typeCode));
			}
		}
	}
}
