/*
 * Turns one designer filter row into a domain Criteria. It picks the Criteria factory method that
 * matches the row's relation and passes it the slot name, the given slot type and the value as
 * text. Any relation without a mapping raises an ActivityException that names the relation, the
 * slot and the type.
 */
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities
{
    public sealed class FilterCriteriaFactory
    {
        public static Criteria CreateFromQikCriteria(IFilterCriteria criteria, string slotType)
        {
            var slotName = criteria.Name;
            // The value is always converted to a string whatever the slot type; slotType is passed
            // alongside so the resulting criteria carries both.
            var value = criteria.Value.AsString();

            switch (criteria.Relation)
            {
                case Relation.EqualTo:
                    return Criteria.EqualTo(slotName, slotType, value);
                case Relation.NotEqualTo:
                    return Criteria.NotEqualTo(slotName, slotType, value);
                case Relation.GreaterThan:
                    return Criteria.GreaterThan(slotName, slotType, value);
                case Relation.LessThan:
                    return Criteria.LessThan(slotName, slotType, value);
                case Relation.GreaterThanOrEqualTo:
                    return Criteria.GreaterThanOrEqualTo(slotName, slotType, value);
                case Relation.LessThanOrEqualTo:
                    return Criteria.LessThanOrEqualTo(slotName, slotType, value);
                case Relation.Contains:
                    return Criteria.Contains(slotName, slotType, value);
                case Relation.DoesNotContain:
                    return Criteria.DoesNotContain(slotName, slotType, value);
                case Relation.Matches:
                    return Criteria.Matches(slotName, slotType, value);
                case Relation.DoesNotMatch:
                    return Criteria.DoesNotMatch(slotName, slotType, value);
                // Any relation outside the ten listed cases lands here; the helper only builds the
                // exception, and it is thrown here so this branch visibly ends the switch.
                default:
                    throw FilterRelationNotSupported(criteria.Relation, criteria.Name, slotType);
            }
        }

        /// <summary>
        /// The private constructor leaves the static method as the only way to use the type.
        /// </summary>
        private FilterCriteriaFactory()
        {
        }

        private static ActivityException FilterRelationNotSupported(Relation relation, string slotName, string slotType)
        {
            return new ActivityException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Filter relation {0} is not supported for slot {1} with type {2}.",
                    relation,
                    slotName,
                    slotType));
        }
    }
}
