/*
 * Represents a named, typed event slot whose value is held as a string. A slot is either a
 * definition carrying a default value or an instance carrying a value. The nested Type class holds
 * the recognised type names and predicates that sort them into string, integer, real, enumeration
 * and list families. These predicates call one another, and any name outside the string, number
 * and list families counts as an enumeration. EventFactory relies on these predicates and on
 * ListSeparator to choose wire types and split list values. Equality compares the four strings,
 * and ToString supplies the text used in EventFactory's error messages.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    public class Slot : System.IEquatable<Slot>
    {
        /// <summary>
        /// EventFactory splits list values on this character after stripping their delimiters, so
        /// element text that contains a comma is split as well.
        /// </summary>
        public const char ListSeparator = ',';

        /// <summary>
        /// Type names come in three spellings: mixed-case names, upper-case names whose list forms
        /// carry the 8-character prefix "LIST_OF " with a space, and enumeration names ending in
        /// Options.
        /// </summary>
        public class Type
        {
            public const string String = "String";
            public const string StringList = "StringList";
            public const string Integer = "Integer";
            public const string IntegerList = "IntegerList";
            public const string Real = "Real";
            public const string RealList = "RealList";
            public const string Enumeration = "Enumeration";
            public const string LIST_OF_ENUMERATION = "LIST_OF ENUMERATION";
            public const string STRING = "STRING";
            public const string LIST_OF_STRING = "LIST_OF STRING";
            public const string INTEGER = "INTEGER";
            public const string LIST_OF_INTEGER = "LIST_OF INTEGER";
            public const string REAL = "REAL";
            public const string LIST_OF_REAL = "LIST_OF REAL";
            /// <summary>
            /// The predicates below classify INT32 and POINTER, and their LIST_OF forms, as integer
            /// types.
            /// </summary>
            public const string INT32 = "INT32";
            public const string LIST_OF_INT32 = "LIST_OF INT32";
            public const string POINTER = "POINTER";
            public const string LIST_OF_POINTER = "LIST_OF POINTER";
            public const string STATUS = "STATUS";
            public const string SEVERITY = "SEVERITY";
            public const string MC_PRIORITY = "MC_PRIORITY";
            public const string MC_EVENT_CATEGORY = "MC_EVENT_CATEGORY";
            public const string MC_EVENT_SUBCATEGORY = "MC_EVENT_SUBCATEGORY";
            public const string MC_YESNO = "MC_YESNO";
            public const string MC_SMC_IMPACT = "MC_SMC_IMPACT";
            public const string MC_SM_COMPONENT_STATUS = "McSmComponentStatusOptions";
            public const string SIM_NOTIFICATION_STATUS = "SimNotificationStatusOptions";
            public const string BOOLEAN = "BooleanOptions";
            public const string BASELINE = "BaselineOptions";
            public const string MC_SM_SHADOW_REQUEST_OP = "McSmShadowRequestOpOptions";
            public const string MC_SM_SLM_AGREEMENT_TYPE = "McSmSlmAgreementTypeOptions";
            public const string SIM_CO_FUNCTION_NOTIFICATION = "SimCoFunctionNotificationOptions";
            public const string SIM_NOTIFICATION_YESNO = "SimNotificationYesNoOptions";
            public const string SIM_NOTIFICATION_PRIORITY = "SimNotificationPriorityOptions";
            public const string SIM_NOTIFICATION_SCHEDULE_STATUS = "SimNotificationScheduleStatusOptions";
            public const string MC_SM_SLM_REVIEW_FREQUENCY = "McSmSlmReviewFrequencyOptions";
            public const string MC_SM_SLM_SLA_STATUS = "McSmSlmSlaStatusOptions";
            public const string ADMIN_OS_CLASS = "AdminOsClassOptions";
            public const string ADMIN_ROLES = "AdminRolesOptions";
            public const string ADMIN_CELL_TYPE = "AdminCellTypeOptions";
            public const string ADMIN_UNREGISTER_TYPES = "AdminUnregisterTypesOptions";
            public const string ADMIN_RUN_STATES = "AdminRunStatesOptions";
            public const string IPS_RESULT = "IpsResultOptions";
            public const string PUBLISH_TYPE = "PublishTypeOptions";
            public const string CELL_PUBLISH_TYPE = "CellPublishTypeOptions";
            public const string CLASSINFO_TYPE = "ClassinfoTypeOptions";
            public const string ENV_TYPE = "EnvTypeOptions";
            public const string SNMPENUM_peParameterState = "SnmpEnumPeParameterStateOptions";
            public const string SUPPRESS_MODE = "SuppressModeOptions";
            public const string SUPPRESS_TYPE = "SuppressTypeOptions";
            public const string PREDICTED_SEVERITY = "PredictedSeverityOptions";
            public const string MC_LOG_LEVEL = "McLogLevelOptions";
            public const string MC_CONFIG_CATEGORY = "McConfigCategoryOptions";

            /// <summary>
            /// Returns true for any name outside the string, number and list families, such as
            /// "FOO". A null type throws NullReferenceException from StartsWith, which is reached
            /// through IsListSlotType.
            /// </summary>
            public static bool IsEnumSlotType(string type)
            {
                return IsKnownEnumSlotType(type) || IsUnknownEnumSlotType(type);
            }

            public static bool IsKnownEnumSlotType(string type)
            {
                // Matching is ordinal and case-sensitive, so "Enumeration" is listed but
                // "ENUMERATION" is not; "ENUMERATION" still counts as an enum through
                // IsUnknownEnumSlotType.
                switch (type)
                {
                    case Enumeration:
                    case STATUS:
                    case SEVERITY:
                    case MC_PRIORITY:
                    case MC_EVENT_CATEGORY:
                    case MC_EVENT_SUBCATEGORY:
                    case MC_YESNO:
                    case MC_SMC_IMPACT:
                    case MC_SM_COMPONENT_STATUS:
                    case SIM_NOTIFICATION_STATUS:
                    case BOOLEAN:
                    case BASELINE:
                    case MC_SM_SHADOW_REQUEST_OP:
                    case MC_SM_SLM_AGREEMENT_TYPE:
                    case SIM_CO_FUNCTION_NOTIFICATION:
                    case SIM_NOTIFICATION_YESNO:
                    case SIM_NOTIFICATION_PRIORITY:
                    case SIM_NOTIFICATION_SCHEDULE_STATUS:
                    case MC_SM_SLM_REVIEW_FREQUENCY:
                    case MC_SM_SLM_SLA_STATUS:
                    case ADMIN_OS_CLASS:
                    case ADMIN_ROLES:
                    case ADMIN_CELL_TYPE:
                    case ADMIN_UNREGISTER_TYPES:
                    case ADMIN_RUN_STATES:
                    case IPS_RESULT:
                    case PUBLISH_TYPE:
                    case CELL_PUBLISH_TYPE:
                    case CLASSINFO_TYPE:
                    case ENV_TYPE:
                    case SNMPENUM_peParameterState:
                    case SUPPRESS_MODE:
                    case SUPPRESS_TYPE:
                    case PREDICTED_SEVERITY:
                    case MC_LOG_LEVEL:
                    case MC_CONFIG_CATEGORY:
                        return true;

                    default:
                        return false;
                }
            }

            public static bool IsUnknownEnumSlotType(string type)
            {
                // This is the catch-all: a new type family must be excluded here, or its names
                // will be treated as enumerations.
                return !IsStringSlotType(type) && !IsNumberSlotType(type) && !IsListSlotType(type);
            }


            public static bool IsStringSlotType(string type)
            {
                // The == comparisons are ordinal and case-sensitive, so "string" matches neither
                // constant.
                if (type == String || type == STRING)
                {
                    return true;
                }

                return false;
            }

            public static bool IsStringListSlotType(string type)
            {
                if (type == StringList || type == LIST_OF_STRING)
                {
                    return true;
                }

                return false;
            }

            public static bool IsIntegerSlotType(string type)
            {
                if (type == Integer || type == INTEGER || type == INT32 || type == POINTER)
                {
                    return true;
                }

                return false;
            }

            public static bool IsIntegerListSlotType(string type)
            {
                if (type == IntegerList || type == LIST_OF_INTEGER || type == LIST_OF_INT32 || type == LIST_OF_POINTER)
                {
                    return true;
                }

                return false;
            }

            public static bool IsRealSlotType(string type)
            {
                if (type == Real || type == REAL)
                {
                    return true;
                }

                return false;
            }

            public static bool IsRealListSlotType(string type)
            {
                if (type == RealList || type == LIST_OF_REAL)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Covers scalar types only; list forms such as IntegerList are handled by
            /// IsNumberListSlotType.
            /// </summary>
            public static bool IsNumberSlotType(string type)
            {
                return IsIntegerSlotType(type) || IsRealSlotType(type);
            }

            public static bool IsNumberListSlotType(string type)
            {
                return IsIntegerListSlotType(type) || IsRealListSlotType(type);
            }

            public static bool IsEnumListSlotType(string type)
            {
                return IsKnownEnumListSlotType(type) || IsUnknownEnumListSlotType(type);
            }


            public static bool IsKnownEnumListSlotType(string type)
            {
                // Substring(8) drops the "LIST_OF " prefix and classifies the rest recursively.
                // "LIST_OF SEVERITY" leaves "SEVERITY", a known enum, so the result is true.
                // "LIST_OF STRING" leaves "STRING", a string type, so the result is false.
                // "LIST_OF ENUMERATION" is true through the unknown-enum rule. Each step shortens
                // the name by 8 characters, so the recursion ends.
                return (type.StartsWith("LIST_OF ") && IsEnumSlotType(type.Substring(8, type.Length - 8)));
            }

            public static bool IsUnknownEnumListSlotType(string type)
            {
                // For "LIST_OF LIST_OF X" the remainder "LIST_OF X" is itself a list and not an
                // enum, so the known test fails and this returns true.
                return (type.StartsWith("LIST_OF ") && !IsKnownEnumListSlotType(type) &&
                        !IsStringListSlotType(type) && !IsNumberListSlotType(type));
            }

            public static bool IsListSlotType(string type)
            {
                // The enum-list test accepts every "LIST_OF " name that is not a string or number
                // list, so every name with that prefix counts as a list.
                return IsStringListSlotType(type) || IsNumberListSlotType(type) || IsEnumListSlotType(type);
            }

            public static bool IsSupportedSlotType(string type)
            {
                return IsEnumSlotType(type) || IsStringSlotType(type) || IsNumberSlotType(type) || IsListSlotType(type);
            }
        }

        public string SlotName { get; private set; }
        public string SlotType { get; private set; }
        /// <summary>
        /// Empty for definitions; holds the value for instances.
        /// </summary>
        public string SlotValue { get; private set; }
        /// <summary>
        /// Empty for instances; holds the default for definitions.
        /// </summary>
        public string SlotDefaultValue { get; private set; }

        private enum SlotSemantics
        {
            Definition,
            Instance
        }

        /// <summary>
        /// Read only by ToString; Equals and GetHashCode ignore it, so a definition and an instance
        /// with equal strings compare equal.
        /// </summary>
        private SlotSemantics Semantics { get; set; }

        /// <summary>
        /// Private, so slots are created only through the two factories below, which fix the
        /// semantics and set the unused string to string.Empty.
        /// </summary>
        private Slot(string name, string type, string value, string defaultValue, SlotSemantics semantics)
        {
            SlotName = name;
            SlotType = type;
            SlotValue = value;
            SlotDefaultValue = defaultValue;
            Semantics = semantics;
        }

        public static Slot NewSlotDefinition(string name, string type, string defaultValue)
        {
            return new Slot(name, type, string.Empty, defaultValue, SlotSemantics.Definition);
        }

        public static Slot NewSlotInstance(string name, string type, string value)
        {
            return new Slot(name, type, value, string.Empty, SlotSemantics.Instance);
        }

        #region IEquatable<Slot>

        /// <summary>
        /// Overload resolution sends a Slot argument to the public Equals(Slot).
        /// </summary>
        bool IEquatable<Slot>.Equals(Slot obj)
        {
            return Equals(obj);
        }

        #endregion

        /// <summary>
        /// The as-cast yields null for an object that is not a Slot, which gives false; a Slot goes
        /// on to the field-by-field comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            Slot p = obj as Slot;

            return p != null && Equals(p);
        }

        public bool Equals(Slot obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The two-argument Equals is the static object.Equals, which accepts null fields and
            // compares strings by ordinal value.
            return Equals(obj.SlotName, SlotName)
                   && Equals(obj.SlotType, SlotType)
                   && Equals(obj.SlotValue, SlotValue)
                   && Equals(obj.SlotDefaultValue, SlotDefaultValue);
        }

        /// <summary>
        /// A null left operand equals only a null right operand; otherwise Equals(Slot) returns
        /// false for a null right operand.
        /// </summary>
        public static bool operator ==(Slot slot1, Slot slot2)
        {
            if (ReferenceEquals(slot1, null))
            {
                return ReferenceEquals(slot2, null);
            }

            return slot1.Equals(slot2);
        }

        public static bool operator !=(Slot slot1, Slot slot2)
        {
            return !(slot1 == slot2);
        }

        public override int GetHashCode()
        {
            // SlotDefaultValue is left out, which stays consistent with Equals because equal slots
            // have equal name, type and value. A null name, type or value throws
            // NullReferenceException here. Under C#'s default unchecked arithmetic, the sum wraps
            // on overflow instead of throwing.
            return SlotName.GetHashCode() + SlotType.GetHashCode() + SlotValue.GetHashCode();
        }

        public override string ToString()
        {
            // EventFactory embeds this text in its "Invalid event slot value" errors; the
            // semantics appear here even though equality ignores them.
            string semantics = (Semantics == SlotSemantics.Definition) ? "definition" : "instance";

            return string.Format(CultureInfo.InvariantCulture, "Slot {0}: SlotName: {1}, SlotType: {2}, SlotValue: {3}, SlotDefValue: {4}",
                semantics, SlotName, SlotType, SlotValue, SlotDefaultValue);
        }
    }
}
