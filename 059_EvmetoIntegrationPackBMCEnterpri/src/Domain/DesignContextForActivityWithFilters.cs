/*
 * Turns the slots of a BEM event class into designer outputs and filters, so that an activity can
 * publish and filter on each slot. Redesign runs the base redesign first, then builds slot
 * definitions for the cell and event class through the impact manager service and walks them in
 * order. Each slot becomes an output, plus a filter whose relation set depends on the slot type.
 * Enumeration slots also get a list browser of fixed options, chosen by slot name when the type is
 * the generic "Enumeration", or otherwise by the type name. Any slot type that none of the type
 * checks accepts aborts the redesign with a DomainException.
 */
namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    using System;
    using System.Globalization;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

    /// <summary>
    /// A design context for activities which support filter creation.
    /// </summary>
    public abstract class DesignContextForActivityWithFilters : DesignContextBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignContextForActivityWithFilters"/> class.
        /// </summary>
        /// <param name="config">The web service configuration.</param>
        protected DesignContextForActivityWithFilters(WebServiceConfig config)
            : base(config)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignContextForActivityWithFilters"/> class.
        /// </summary>
        /// <param name="impactManagerService">The impact manager service.</param>
        protected DesignContextForActivityWithFilters(IImpactManagerService impactManagerService)
            : base(impactManagerService)
        {
        }

        /// <summary>
        /// Redesigns the expected inputs, filters, and outputs.
        /// </summary>
        /// <param name="cellName">The cell name.</param>
        /// <param name="designer">The activity designer.</param>
        /// <param name="request">The redesign request.</param>
        public override void Redesign(string cellName, IActivityDesigner designer, IRedesignRequest request)
        {
            // The base redesign runs first, so the outputs and filters added below come after
            // whatever it sets on the designer. The event class is read from the same request that
            // drove the base redesign.
            base.Redesign(cellName, designer, request);
            RedesignFilters(cellName, GetEventClass(request), designer);
        }

        /// <summary>
        /// For each slot, the output is added before the type check, so a slot with no filter still
        /// gets an output. If an unknown type throws, the outputs and filters of the slots already
        /// walked stay on the designer.
        /// </summary>
        private void RedesignFilters(string cellName, string eventClass, IActivityDesigner designer)
        {
            // A builder is created for every call, so slot definitions always come through
            // whatever ImpactManagerService currently holds for this cell and event class.
            var builder = new EventSlotDefinitionBuilder(ImpactManagerService);
            SlotDefinitions slotDefs = builder.BuildSlotDefinitions(cellName, eventClass);
            foreach (Slot slotDef in slotDefs)
            {
                AddOutput(slotDef.SlotName, designer);

                // The type checks run in a fixed order and the first that accepts the type wins. A
                // type that two predicates both accepted would get the earlier branch, for example
                // the list branch before the plain enumeration branch.
                if (Slot.Type.IsStringSlotType(slotDef.SlotType))
                {
                    AddStringFilters(slotDef.SlotName, designer);
                }
                else if (Slot.Type.IsStringListSlotType(slotDef.SlotType))
                {
                    AddStringListFilters(slotDef.SlotName, designer);
                }
                else if (Slot.Type.IsNumberSlotType(slotDef.SlotType))
                {
                    AddNumberFilters(slotDef.SlotName, designer);
                }
                else if (Slot.Type.IsNumberListSlotType(slotDef.SlotType) || Slot.Type.IsEnumListSlotType(slotDef.SlotType))
                {
                    // Number lists and enumeration lists share the same relation set and get no
                    // list browser, so enum list slots offer no option picker.
                    AddNumberListFilters(slotDef.SlotName, designer);
                }
                else if (Slot.Type.IsEnumSlotType(slotDef.SlotType))
                {
                    // Enumeration slots go through the Slot overload, which may add no filter at
                    // all when no option list matches.
                    AddEnumFilters(slotDef, designer);
                }
                else
                {
                    // The message carries the raw type string, so for a slot typed "FOO" it reads
                    // "Unknown slot type: FOO".
                    throw new DomainException(string.Format(CultureInfo.InvariantCulture, "Unknown slot type: {0}", slotDef.SlotType));
                }
            }
        }

        /// <summary>
        /// The generic type "Enumeration" says nothing about which options apply, so the slot name
        /// decides. Any other enum type is looked up by its own type name. The comparison is exact
        /// and case-sensitive, so "enumeration" would take the by-type path.
        /// </summary>
        private static void AddEnumFilters(Slot slotDef, IActivityDesigner designer)
        {
            if (slotDef.SlotType == "Enumeration")
            {
                AddEnumFiltersBySlotName(slotDef, designer);
            }
            else
            {
                AddEnumFiltersBySlotType(slotDef, designer);
            }
        }

        private static void AddEnumFiltersBySlotName(Slot slotDef, IActivityDesigner designer)
        {
            // String switch cases match ordinally and case-sensitively. Some slot names share an
            // option list: "severity" and "mc_original_severity" both get EventSeverityOptions,
            // and the two priority slots both get EventPriorityOptions.
            switch (slotDef.SlotName)
            {
                case "status":
                    AddEnumFilters(slotDef.SlotName, Strings.StatusOptions, designer);
                    break;
                case "severity":
                case "mc_original_severity":
                    AddEnumFilters(slotDef.SlotName, Strings.EventSeverityOptions, designer);
                    break;
                case "mc_priority":
                case "mc_original_priority":
                    AddEnumFilters(slotDef.SlotName, Strings.EventPriorityOptions, designer);
                    break;
                case "mc_smc_impact":
                    AddEnumFilters(slotDef.SlotName, Strings.SmcImpactOptions, designer);
                    break;
                case "mc_event_category":
                    AddEnumFilters(slotDef.SlotName, Strings.EventCategoryOptions, designer);
                    break;
                case "mc_event_subcategory":
                    AddEnumFilters(slotDef.SlotName, Strings.EventSubcategoryOptions, designer);
                    break;
                case "mc_yesno":
                    AddEnumFilters(slotDef.SlotName, Strings.YesNoOptions, designer);
                    break;
                default:
                    // An unlisted slot name adds no filter and throws nothing. The slot keeps only
                    // the output added in RedesignFilters.
                    return;
            }
        }

        private static void AddEnumFiltersBySlotType(Slot slotDef, IActivityDesigner designer)
        {
            // Type names are matched exactly as written. Upper-case names such as "STATUS" reuse
            // the same option lists as the matching slot names in the by-name switch, while the
            // "...Options" type names each map to the Strings member of the same name.
            switch (slotDef.SlotType)
            {
                case "STATUS":
                    AddEnumFilters(slotDef.SlotName, Strings.StatusOptions, designer);
                    break;
                case "SEVERITY":
                    AddEnumFilters(slotDef.SlotName, Strings.EventSeverityOptions, designer);
                    break;
                case "MC_PRIORITY":
                    AddEnumFilters(slotDef.SlotName, Strings.EventPriorityOptions, designer);
                    break;
                case "MC_SMC_IMPACT":
                    AddEnumFilters(slotDef.SlotName, Strings.SmcImpactOptions, designer);
                    break;
                case "MC_EVENT_CATEGORY":
                    AddEnumFilters(slotDef.SlotName, Strings.EventCategoryOptions, designer);
                    break;
                case "MC_EVENT_SUBCATEGORY":
                    AddEnumFilters(slotDef.SlotName, Strings.EventSubcategoryOptions, designer);
                    break;
                case "MC_YESNO":
                    AddEnumFilters(slotDef.SlotName, Strings.YesNoOptions, designer);
                    break;
                case "McSmComponentStatusOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McSmComponentStatusOptions, designer);
                    break;
                case "SimNotificationStatusOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SimNotificationStatusOptions, designer);
                    break;
                case "BooleanOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.BooleanOptions, designer);
                    break;
                case "BaselineOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.BaselineOptions, designer);
                    break;
                case "McSmShadowRequestOpOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McSmShadowRequestOpOptions, designer);
                    break;
                case "McSmSlmAgreementTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McSmSlmAgreementTypeOptions, designer);
                    break;
                case "SimCoFunctionNotificationOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SimCoFunctionNotificationOptions, designer);
                    break;
                case "SimNotificationYesNoOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SimNotificationYesNoOptions, designer);
                    break;
                case "SimNotificationPriorityOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SimNotificationPriorityOptions, designer);
                    break;
                case "SimNotificationScheduleStatusOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SimNotificationScheduleStatusOptions, designer);
                    break;
                case "McSmSlmReviewFrequencyOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McSmSlmReviewFrequencyOptions, designer);
                    break;
                case "McSmSlmSlaStatusOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McSmSlmSlaStatusOptions, designer);
                    break;
                case "AdminOsClassOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.AdminOsClassOptions, designer);
                    break;
                case "AdminRolesOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.AdminRolesOptions, designer);
                    break;
                case "AdminCellTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.AdminCellTypeOptions, designer);
                    break;
                case "AdminUnregisterTypesOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.AdminUnregisterTypesOptions, designer);
                    break;
                case "AdminRunStatesOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.AdminRunStatesOptions, designer);
                    break;
                case "IpsResultOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.IpsResultOptions, designer);
                    break;
                case "PublishTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.PublishTypeOptions, designer);
                    break;
                case "CellPublishTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.CellPublishTypeOptions, designer);
                    break;
                case "ClassinfoTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.ClassinfoTypeOptions, designer);
                    break;
                case "EnvTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.EnvTypeOptions, designer);
                    break;
                case "SnmpEnumPeParameterStateOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SnmpEnumPeParameterStateOptions, designer);
                    break;
                case "SuppressModeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SuppressModeOptions, designer);
                    break;
                case "SuppressTypeOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.SuppressTypeOptions, designer);
                    break;
                case "PredictedSeverityOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.PredictedSeverityOptions, designer);
                    break;
                case "McLogLevelOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McLogLevelOptions, designer);
                    break;
                case "McConfigCategoryOptions":
                    AddEnumFilters(slotDef.SlotName, Strings.McConfigCategoryOptions, designer);
                    break;
                default:
                    // An unlisted enumeration type is skipped silently: the slot keeps its output
                    // but gets no filter, unlike an unknown slot type in RedesignFilters, which
                    // throws.
                    return;
            }
        }

        /// <summary>
        /// Outputs are named exactly after the slot, matching the filter names added for the same
        /// slot.
        /// </summary>
        private static void AddOutput(string outputName, IActivityDesigner designer)
        {
            designer.AddOutput(outputName);
        }

        private static void AddStringFilters(string filterName, IActivityDesigner designer)
        {
            // String slots get the string relation set, with no list browser.
            designer.AddFilter(filterName).WithRelations(Relation.SUPPORTED_RELATIONS_STRING);
        }

        private static void AddStringListFilters(string filterName, IActivityDesigner designer)
        {
            // String list slots get their own relation set, separate from plain strings.
            designer.AddFilter(filterName).WithRelations(Relation.SUPPORTED_RELATIONS_STRINGLIST);
        }

        private static void AddNumberFilters(string filterName, IActivityDesigner designer)
        {
            // Number slots get the number relation set, with free-form values and no list browser.
            designer.AddFilter(filterName).WithRelations(Relation.SUPPORTED_RELATIONS_NUMBER);
        }

        private static void AddNumberListFilters(string filterName, IActivityDesigner designer)
        {
            // Number list and enumeration list slots share this relation set, which is why one
            // method serves both branches in RedesignFilters.
            designer.AddFilter(filterName).WithRelations(Relation.SUPPORTED_RELATIONS_NUMBERLIST_ENUMLIST);
        }

        private static void AddEnumFilters(string filterName, object[] browserOptions, IActivityDesigner designer)
        {
            // This is the only filter that gets a list browser: browserOptions become the fixed
            // choices offered for the filter value, and the relations are limited to the
            // enumeration set.
            designer.AddFilter(filterName).WithRelations(Relation.SUPPORTED_RELATIONS_ENUMERATION).WithListBrowser(browserOptions);
        }
    }
}
