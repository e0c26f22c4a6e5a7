/*
 * Builds filter expressions for event queries. Static factories create a slot criterion and call
 * Validate to check its literal value against the slot type. Most factories then run a
 * relation-specific support check and return the criterion, and the negated forms wrap it first.
 * Each criterion renders itself through ToString as expression text such as $THIS.slot == 'x'. The
 * negation, between and monitor criteria nest the rendered text of their parts. All slot-type
 * decisions go through Slot.Type predicates, and a type none of them accepts ends in a
 * DomainException from ValidateValue or ToString.
 */
using System;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public abstract class Criteria
    {
        /// <summary>
        /// No support check follows Validate, so equality and inequality work on every slot type
        /// that ValidateValue accepts; EqualTo("msg", a string type, "down") renders $THIS.msg ==
        /// 'down'.
        /// </summary>
        public static Criteria EqualTo(string slotName, string slotType, string value)
        {
            var crit = (Criteria) new RelationalCriteria(slotName, slotType, "==", value);
            crit.Validate();
            return crit;
        }

        public static Criteria NotEqualTo(string slotName, string slotType, string value)
        {
            var crit = (Criteria)new RelationalCriteria(slotName, slotType, "!=", value);
            crit.Validate();
            return crit;
        }

        /// <summary>
        /// The four ordering factories add VerifyInequalityRelationIsSupported after Validate, so a
        /// list-typed slot is rejected even when its value parses.
        /// </summary>
        public static Criteria GreaterThan(string slotName, string slotType, string value)
        {
            var crit = (RelationalCriteria) new RelationalCriteria(slotName, slotType, ">", value);
            crit.Validate();
            crit.VerifyInequalityRelationIsSupported();
            return crit;
        }

        public static Criteria LessThan(string slotName, string slotType, string value)
        {
            var crit = (RelationalCriteria) new RelationalCriteria(slotName, slotType, "<", value);
            crit.Validate();
            crit.VerifyInequalityRelationIsSupported();
            return crit;
        }

        public static Criteria GreaterThanOrEqualTo(string slotName, string slotType, string value)
        {
            var crit = (RelationalCriteria) new RelationalCriteria(slotName, slotType, ">=", value);
            crit.Validate();
            crit.VerifyInequalityRelationIsSupported();
            return crit;
        }

        public static Criteria LessThanOrEqualTo(string slotName, string slotType, string value)
        {
            var crit = (RelationalCriteria) new RelationalCriteria(slotName, slotType, "<=", value);
            crit.Validate();
            crit.VerifyInequalityRelationIsSupported();
            return crit;
        }

        public static Criteria Contains(string slotName, string slotType, string value)
        {
            var crit = (ContainsCriteria) new ContainsCriteria(slotName, slotType, value);
            crit.Validate();
            crit.VerifyContainsIsSupported();
            return crit;
        }

        /// <summary>
        /// The inner criterion is fully checked before wrapping, because NegationCriteria does no
        /// checks of its own; the value err on a string slot renders (NOT has_substring($THIS.msg,
        /// 'err')).
        /// </summary>
        public static Criteria DoesNotContain(string slotName, string slotType, string value)
        {
            var crit = (ContainsCriteria) new ContainsCriteria(slotName, slotType, value);
            crit.Validate();
            crit.VerifyContainsIsSupported();
            return new NegationCriteria(crit);
        }

        /// <summary>
        /// Validate runs before VerifyMatchesIsSupported, so on a numeric slot an unparsable value
        /// reports a value error rather than the relation error.
        /// </summary>
        public static Criteria Matches(string slotName, string slotType, string value)
        {
            var crit = (MatchesCriteria)new MatchesCriteria(slotName, slotType, value);
            crit.Validate();
            crit.VerifyMatchesIsSupported();
            return crit;
        }

        public static Criteria DoesNotMatch(string slotName, string slotType, string value)
        {
            var crit = (MatchesCriteria)new MatchesCriteria(slotName, slotType, value);
            crit.Validate();
            crit.VerifyMatchesIsSupported();
            return new NegationCriteria(crit);
        }

        /// <summary>
        /// The BetweenCriteria constructor already builds validated &gt;= and &lt; criteria, so a
        /// bad value or list type can throw there before VerifyBetweenIsSupported narrows to number
        /// types. The Validate call here runs the empty base method.
        /// </summary>
        public static Criteria IsBetween(string slotName, string slotType, long start, long end)
        {
            var crit = (BetweenCriteria) new BetweenCriteria(slotName, slotType, start, end);
            crit.Validate();
            crit.VerifyBetweenIsSupported();
            return crit;
        }

        /// <summary>
        /// No checks here; the IsBetween, EqualTo and LessThan calls inside the MonitorCriteria
        /// constructor do the validation.
        /// </summary>
        public static Criteria MakeMonitorCriteria(long start, long end, bool monitorNew, bool monitorUpdated, string dateReceptionType, string dateModifiedType)
        {
            return new MonitorCriteria(start, end, monitorNew, monitorUpdated, dateReceptionType, dateModifiedType);
        }

        /// <summary>
        /// The base accepts everything; only slot criteria override it, and composite criteria
        /// depend on the factories having checked their parts.
        /// </summary>
        public virtual void Validate()
        {
        }

        /// <summary>
        /// Returns the exception instead of throwing it; every caller here throws the returned
        /// value itself.
        /// </summary>
        protected static DomainException FilterRelationNotSupportedException(string slotName, string slotType, string relation)
        {
            return new DomainException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Filter relation '{0}' is not supported for slot {1} with type {2}.", relation, slotName,
                    slotType));
        }

        /// <summary>
        /// Holds the slot name, type and raw value shared by the relational, contains and matches
        /// criteria. The list checks are abstract because each subclass expects a different list
        /// format.
        /// </summary>
        protected abstract class SlotCriteria : Criteria
        {
            protected SlotCriteria(string slotName, string slotType, string value)
            {
                SlotName = slotName;
                SlotType = slotType;
                Value = value;
            }

            protected string SlotName { get; set; }
            protected string SlotType { get; set; }
            protected string Value { get; set; }

            /// <summary>
            /// A value starting with $THIS. names another slot rather than a literal, so it is not
            /// parsed. Value must be non-null because StartsWith is called on it.
            /// </summary>
            public override void Validate()
            {
                if (!IsSlotThisExpression(Value))
                {
                    ValidateValue();
                }
            }

            /// <summary>
            /// String and enum values accept any text. Scalar types are tested before list types,
            /// and a type no predicate accepts throws InvalidSlotTypeException.
            /// </summary>
            protected void ValidateValue()
            {
                if (Slot.Type.IsStringSlotType(SlotType) || Slot.Type.IsEnumSlotType(SlotType))
                {
                    return;
                }
                if (Slot.Type.IsIntegerSlotType(SlotType))
                {
                    ValidateIntegerValue();
                }
                else if (Slot.Type.IsRealSlotType(SlotType))
                {
                    ValidateRealValue();
                }
                else if (Slot.Type.IsStringListSlotType(SlotType) || Slot.Type.IsEnumListSlotType(SlotType))
                {
                    ValidateStringListValue();
                }
                else if (Slot.Type.IsIntegerListSlotType(SlotType))
                {
                    ValidateIntegerListValue();
                }
                else if (Slot.Type.IsRealListSlotType(SlotType))
                {
                    ValidateRealListValue();
                }
                else
                {
                    throw InvalidSlotTypeException();
                }
            }

            protected abstract void ValidateStringListValue();
            protected abstract void ValidateIntegerListValue();
            protected abstract void ValidateRealListValue();

            protected void ValidateIntegerValue()
            {
                ValidateIntegerValue(Value, SlotName);
            }

            /// <summary>
            /// Uses default integer styles under invariant culture, so a sign and surrounding
            /// whitespace pass but decimals and separators do not. Any failure, including null or
            /// overflow, is wrapped: 3000000000 exceeds the int range and becomes a DomainException
            /// whose inner exception is the original.
            /// </summary>
            protected static void ValidateIntegerValue(string value, string slotName)
            {
                try
                {
                    int.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                }
                catch (Exception ex)
                {
                    throw new DomainException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Value {0} from slot {1} is not a valid integer.", value, slotName), ex);
                }
            }

            protected void ValidateRealValue()
            {
                ValidateRealValue(Value, SlotName);
            }

            /// <summary>
            /// Default double styles accept a decimal point and an exponent, so 2.5e3 passes as
            /// 2500; failures are wrapped as in the integer case.
            /// </summary>
            protected static void ValidateRealValue(string value, string slotName)
            {
                try
                {
                    double.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                }
                catch (Exception ex)
                {
                    throw new DomainException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Value {0} from slot {1} is not a valid real number.", value, slotName), ex);
                }
            }

            protected DomainException InvalidSlotTypeException()
            {
                return new DomainException(string.Format(CultureInfo.InvariantCulture, "Invalid slot type {0}", SlotType));
            }

            protected abstract void ValidateListValue();

            /// <summary>
            /// An ordinal prefix test, so a lower-case $this. is treated as a literal.
            /// </summary>
            protected static bool IsSlotThisExpression(string value)
            {
                return value.StartsWith("$THIS.", StringComparison.Ordinal);
            }

            /// <summary>
            /// Quotes a literal unless it is a slot reference or already in single quotes: abc
            /// becomes 'abc', while 'abc' and $THIS.other stay unchanged.
            /// </summary>
            protected static string FormatStringSlotValue(string value)
            {
                if (IsSlotThisExpression(value))
                {
                    return value;
                }
                if (IsSingleQuotedString(value))
                {
                    return value;
                }
                return string.Format(CultureInfo.InvariantCulture, "'{0}'", value);
            }

            /// <summary>
            /// A value of one lone quote satisfies both tests, so it counts as already quoted.
            /// </summary>
            private static bool IsSingleQuotedString(string value)
            {
                return value.StartsWith("'") && value.EndsWith("'");
            }
        }

        /// <summary>
        /// Renders $THIS.&lt;slot&gt; &lt;relation&gt; &lt;value&gt;, where the relation is the
        /// symbol the factory passed in.
        /// </summary>
        protected class RelationalCriteria : SlotCriteria
        {
            private readonly string _relation;

            public override string ToString()
            {
                var formattedSlotValue = "";
                // String values are quoted and string-list elements are quoted one by one. Number,
                // other list and enum values are inserted as written, so enums are not quoted
                // here.
                if (Slot.Type.IsStringSlotType(SlotType))
                {
                    formattedSlotValue = FormatStringSlotValue(Value);
                }
                else if (Slot.Type.IsStringListSlotType(SlotType))
                {
                    // A slot reference is inserted whole, so it is not split or wrapped in [ ].
                    if (IsSlotThisExpression(Value))
                    {
                        formattedSlotValue = Value;
                    }
                    else
                    {
                        // For a list whose stripped text is a,b, the result is ['a','b'].
                        formattedSlotValue = FormatStringListSlotValue(Value);
                    }
                }
                else if (Slot.Type.IsNumberSlotType(SlotType) || Slot.Type.IsListSlotType(SlotType) ||
                         Slot.Type.IsEnumSlotType(SlotType))
                {
                    formattedSlotValue = string.Format(CultureInfo.InvariantCulture, "{0}", Value);
                }
                else
                {
                    throw InvalidSlotTypeException();
                }

                return string.Format(CultureInfo.InvariantCulture, "$THIS.{0} {1} {2}", SlotName, _relation,
                                     formattedSlotValue);
            }

            private string FormatStringListSlotValue(string listValue)
            {
                var values = Helpers.ListValueUtils.StripDelimiters(listValue).Split(new[] {','});
                return FormatStringListSlotValue(values);
            }

            private string FormatStringListSlotValue(System.Collections.Generic.IEnumerable<string> values)
            {
                var value = String.Join(','.ToString(), values.Select(FormatStringSlotValue));
                return string.Format(CultureInfo.InvariantCulture, "[{0}]", value);
            }

            public RelationalCriteria(string slotName, string slotType, string relation, string value)
                : base(slotName, slotType, value)
            {
                _relation = relation;
            }

            /// <summary>
            /// Ordering relations apply only to string, number and enum slots; the error message
            /// carries the relation symbol.
            /// </summary>
            public void VerifyInequalityRelationIsSupported()
            {
                if (Slot.Type.IsStringSlotType(SlotType)
                    || Slot.Type.IsNumberSlotType(SlotType)
                    || Slot.Type.IsEnumSlotType(SlotType))
                {
                    return;
                }
                throw FilterRelationNotSupportedException(SlotName, SlotType, _relation);
            }

            protected override void ValidateStringListValue()
            {
                ValidateListValue();
            }

            /// <summary>
            /// The value must first pass ValidateListValue. Then every comma-separated element left
            /// after StripDelimiters must parse, and one bad element fails the whole criterion.
            /// </summary>
            protected override void ValidateIntegerListValue()
            {
                ValidateListValue();
                var values = Helpers.ListValueUtils.StripDelimiters(Value).Split(new[] {','});
                foreach (var v in values)
                {
                    ValidateIntegerValue(v, SlotName);
                }
            }

            protected override void ValidateRealListValue()
            {
                ValidateListValue();
                var values = Helpers.ListValueUtils.StripDelimiters(Value).Split(new[] {','});
                foreach (var v in values)
                {
                    ValidateRealValue(v, SlotName);
                }
            }

            /// <summary>
            /// A relational list value must satisfy ListValueUtils.IsList; the error tells the user
            /// to enclose it in [].
            /// </summary>
            protected override void ValidateListValue()
            {
                if (Helpers.ListValueUtils.IsList(Value))
                {
                    return;
                }
                throw new DomainException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Filter criteria value {0} for slot {1} is not in a valid format.  Relational criteria values for list type filters must be enclosed with [].",
                        Value, SlotName));
            }
        }

        /// <summary>
        /// Renders operator($THIS.&lt;slot&gt;, &lt;value&gt;): has_substring for string and enum
        /// slots, listmember for list slots.
        /// </summary>
        protected class ContainsCriteria : SlotCriteria
        {
            public ContainsCriteria(string slotName, string slotType, string value)
                : base(slotName, slotType, value)
            {
            }

            public override string ToString()
            {
                var formattedSlotValue = "";
                var comparisonOperator = "";
                // Contains err gives has_substring($THIS.msg, 'err') on a string slot and
                // listmember($THIS.tags, 'err') on a string-list slot.
                if (Slot.Type.IsStringSlotType(SlotType) || Slot.Type.IsEnumSlotType(SlotType))
                {
                    formattedSlotValue = FormatStringSlotValue(Value);
                    comparisonOperator = "has_substring";
                }
                else if (Slot.Type.IsStringListSlotType(SlotType) || Slot.Type.IsEnumListSlotType(SlotType))
                {
                    formattedSlotValue = FormatStringSlotValue(Value);
                    comparisonOperator = "listmember";
                }
                else if (Slot.Type.IsNumberListSlotType(SlotType))
                {
                    formattedSlotValue = string.Format(CultureInfo.InvariantCulture, "{0}", Value);
                    comparisonOperator = "listmember";
                }
                else
                {
                    throw InvalidSlotTypeException();
                }

                return string.Format(CultureInfo.InvariantCulture, "{0}($THIS.{1}, {2})", comparisonOperator, SlotName,
                                     formattedSlotValue);
            }

            /// <summary>
            /// Accepts string, enum and any type IsListSlotType reports, so a plain number slot
            /// fails here.
            /// </summary>
            public void VerifyContainsIsSupported()
            {
                if (Slot.Type.IsStringSlotType(SlotType)
                    || Slot.Type.IsListSlotType(SlotType)
                    || Slot.Type.IsEnumSlotType(SlotType))
                {
                    return;
                }
                throw FilterRelationNotSupportedException(SlotName, SlotType, "Contains");
            }

            protected override void ValidateStringListValue()
            {
                ValidateListValue();
            }

            /// <summary>
            /// The value is split on commas as given, with no delimiter stripping, so each piece
            /// must parse on its own; no brackets are required.
            /// </summary>
            protected override void ValidateIntegerListValue()
            {
                ValidateListValue();
                var values = Value.Split(new[] {','});
                foreach (var v in values)
                {
                    ValidateIntegerValue(v, SlotName);
                }
            }

            protected override void ValidateRealListValue()
            {
                ValidateListValue();
                var values = Value.Split(new[] {','});
                foreach (var v in values)
                {
                    ValidateRealValue(v, SlotName);
                }
            }

            /// <summary>
            /// No list format is required, so the value is checked only by the element parsing
            /// above.
            /// </summary>
            protected override void ValidateListValue()
            {
            }
        }

        /// <summary>
        /// Renders $THIS.&lt;slot&gt; matches &lt;pattern&gt;; for string-list slots the value goes
        /// through StripDelimiters first.
        /// </summary>
        protected class MatchesCriteria : SlotCriteria
        {
            public MatchesCriteria(string slotName, string slotType, string value)
                : base(slotName, slotType, value)
            {
            }

            public override string ToString()
            {
                var formattedSlotValue = "";
                if (Slot.Type.IsStringSlotType(SlotType))
                {
                    // Unlike FormatStringSlotValue, this quotes every literal, so abc.* becomes
                    // 'abc.*'.
                    formattedSlotValue = string.Format(CultureInfo.InvariantCulture, IsSlotThisExpression(Value) ? "{0}" : "'{0}'", Value);
                }
                else if (Slot.Type.IsStringListSlotType(SlotType))
                {
                    formattedSlotValue = string.Format(CultureInfo.InvariantCulture, IsSlotThisExpression(Value) ? "{0}" : "'{0}'", 
                        Helpers.ListValueUtils.StripDelimiters(Value));
                }
                else
                {
                    throw InvalidSlotTypeException();
                }
                return string.Format(CultureInfo.InvariantCulture, "$THIS.{0} {1} {2}", SlotName, "matches",
                                     formattedSlotValue);
            }

            public void VerifyMatchesIsSupported()
            {
                if (Slot.Type.IsStringSlotType(SlotType)
                    || Slot.Type.IsStringListSlotType(SlotType))
                {
                    return;
                }
                throw FilterRelationNotSupportedException(SlotName, SlotType, "Matches");
            }

            protected override void ValidateStringListValue()
            {
                ValidateListValue();
            }

            protected override void ValidateIntegerListValue()
            {
                ValidateListValue();
                var values = Value.Split(new[] {','});
                foreach (var v in values)
                {
                    ValidateIntegerValue(v, SlotName);
                }
            }

            protected override void ValidateRealListValue()
            {
                ValidateListValue();
                var values = Value.Split(new[] {','});
                foreach (var v in values)
                {
                    ValidateRealValue(v, SlotName);
                }
            }

            /// <summary>
            /// Without a format check, a string-list pattern is accepted whether or not it is
            /// bracketed.
            /// </summary>
            protected override void ValidateListValue()
            {
            }
        }

        /// <summary>
        /// Wraps any criterion as (NOT &lt;inner&gt;), using the inner criterion's ToString.
        /// </summary>
        protected class NegationCriteria : Criteria
        {
            private readonly Criteria _negatedCriteria;

            public NegationCriteria(Criteria negatedCriteria)
            {
                _negatedCriteria = negatedCriteria;
            }

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "(NOT {0})", _negatedCriteria);
            }
        }

        /// <summary>
        /// A range test made of two relational criteria: start is inclusive and end exclusive. On a
        /// numeric slot, IsBetween(slot, type, 10, 20) renders ($THIS.slot &gt;= 10 AND $THIS.slot
        /// &lt; 20).
        /// </summary>
        protected class BetweenCriteria : Criteria
        {
            private readonly Criteria _greaterThanOrEqualCrit;
            private readonly Criteria _lessThanCrit;

            public BetweenCriteria(string slotName, string slotType, long start, long end)
            {
                SlotName = slotName;
                SlotType = slotType;
                _greaterThanOrEqualCrit = GreaterThanOrEqualTo(slotName, slotType,
                                                               start.ToString(CultureInfo.InvariantCulture));
                _lessThanCrit = LessThan(slotName, slotType, end.ToString(CultureInfo.InvariantCulture));
            }

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture, "({0} AND {1})", _greaterThanOrEqualCrit, _lessThanCrit);
            }

            public void VerifyBetweenIsSupported()
            {
                if (Slot.Type.IsNumberSlotType(SlotType))
                {
                    return;
                }
                throw FilterRelationNotSupportedException(SlotName, SlotType, "Between");
            }

            /// <summary>
            /// These are read by VerifyBetweenIsSupported for its type check and error message.
            /// </summary>
            protected string SlotName { get; set; }
            protected string SlotType { get; set; }
        }

        /// <summary>
        /// Selects events by creation or modification time within a window. New events are told
        /// apart by date_reception equal to mc_date_modification, and updated ones by
        /// date_reception earlier than it.
        /// </summary>
        protected class MonitorCriteria : Criteria
        {
            private readonly Criteria _createDateBetweenCrit;
            private readonly Criteria _updateDateBetweenCrit;
            private readonly Criteria _createDateEqualsUpdateDateCrit;
            private readonly Criteria _createDateLessThanUpdateDateCrit;
            private readonly bool _monitorNew;
            private readonly bool _monitorUpdated;

            /// <summary>
            /// All four parts are built through the validating factories whatever the flags are.
            /// The $THIS.mc_date_modification value is a slot reference, so Validate does not parse
            /// it.
            /// </summary>
            public MonitorCriteria(long start, long end, bool monitorNew, bool monitorUpdated, string dateReceptionType, string dateModifiedType)
            {
                _createDateBetweenCrit = IsBetween("date_reception", dateReceptionType, start, end);
                _updateDateBetweenCrit = IsBetween("mc_date_modification",dateModifiedType , start, end);
                _createDateEqualsUpdateDateCrit = EqualTo("date_reception", dateReceptionType, "$THIS.mc_date_modification");
                _createDateLessThanUpdateDateCrit = LessThan("date_reception", dateReceptionType, "$THIS.mc_date_modification");
                _monitorNew = monitorNew;
                _monitorUpdated = monitorUpdated;
            }

            /// <summary>
            /// New only gives creation in the window with equal creation and modification dates.
            /// Updated only gives modification in the window after creation. Both flags set, or
            /// both cleared, give the OR of the two windows: start 100, end 200 renders
            /// (($THIS.date_reception &gt;= 100 AND $THIS.date_reception &lt; 200) OR
            /// ($THIS.mc_date_modification &gt;= 100 AND $THIS.mc_date_modification &lt; 200)) for
            /// numeric types.
            /// </summary>
            public override string ToString()
            {
                if (_monitorNew && !_monitorUpdated)
                {
                    return string.Format(CultureInfo.InvariantCulture, "({0} AND {1})", _createDateBetweenCrit, _createDateEqualsUpdateDateCrit);
                }
                if (!_monitorNew && _monitorUpdated)
                {
                    return string.Format(CultureInfo.InvariantCulture, "({0} AND {1})", _updateDateBetweenCrit, _createDateLessThanUpdateDateCrit);
                }
                return string.Format(CultureInfo.InvariantCulture, "({0} OR {1})", _createDateBetweenCrit, _updateDateBetweenCrit);
            }
        }
    }
}
