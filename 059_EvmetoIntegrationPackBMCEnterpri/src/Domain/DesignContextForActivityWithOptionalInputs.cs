/*
 * Extends the base redesign step of an Orchestrator activity so that, once the base class has
 * built its inputs, every slot of the chosen event class that the subclass does not flag as
 * required is added as a not-required input. Slot definitions are fetched through
 * EventSlotDefinitionBuilder using the inherited ImpactManagerService, then each slot is routed by
 * its type. The literal "Enumeration" type is mapped by slot name, other known enum types are
 * mapped by type name, and anything else becomes a plain input. Enum inputs get a list browser
 * backed by an option array from Strings, and four option sets also get a default value.
 */
using System;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    /// <summary>
    /// Design context that asks for the slots that are not required as optional inputs
    /// </summary>
    public abstract class DesignContextForActivityWithOptionalInputs : DesignContextBase
    {
        #region Constructors

        /// <summary>
        /// Both constructors only forward to DesignContextBase, which supplies the
        /// ImpactManagerService read when slot definitions are built.
        /// </summary>
        protected DesignContextForActivityWithOptionalInputs(WebServiceConfig config)
            : base(config)
        {
        }

        protected DesignContextForActivityWithOptionalInputs(IImpactManagerService impactManagerService)
            : base(impactManagerService)
        {
        }
        #endregion

        #region Abstract methods
        /// <summary>
        /// Returning true for a slot name keeps that slot out of the optional inputs; returning
        /// false for every name makes all slots of the event class optional.
        /// </summary>
        protected abstract bool SlotIsRequiredField(string slotName);
        #endregion

        #region Overridden methods
        public override void Redesign(string cellName, IActivityDesigner designer, IRedesignRequest request)
        {
            // The base design runs first, so the optional slots are added after whatever inputs
            // the base class creates for the same designer.
            base.Redesign(cellName, designer, request);

            // The optional inputs depend on the event class that GetEventClass reads from this
            // request, so a different class in the request yields a different set of slots.
            RedesignOptionalProperties(cellName, GetEventClass(request), designer);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Virtual, so a subclass can replace how optional inputs are gathered while still getting
        /// them called from Redesign.
        /// </summary>
        protected virtual void RedesignOptionalProperties(string cellName, string eventClass, IActivityDesigner designer)
        {
            // A new builder is created on each call, so slot definitions are fetched again for the
            // given cell and class every time the activity is redesigned.
            var eventSlotDefinitionBuilder = new EventSlotDefinitionBuilder(ImpactManagerService);
            var slotsDefs = eventSlotDefinitionBuilder.BuildSlotDefinitions(cellName, eventClass);

            foreach (Slot slot in slotsDefs)
            {
                // Skipping here is the only filter applied; every slot not flagged as required
                // reaches AddOptionalProperty.
                if (SlotIsRequiredField(slot.SlotName))
                {
                    continue;
                }

                AddOptionalProperty(slot, designer);
            }
        }

        /// <summary>
        /// The "Enumeration" check comes first and is an exact, case-sensitive match. For example,
        /// a slot named "severity" of type "Enumeration" gets the severity list with default
        /// WARNING; a slot of type "SEVERITY" reaches the same list through the type path; a slot
        /// whose type IsKnownEnumSlotType rejects becomes a plain input.
        /// </summary>
        protected static void AddOptionalProperty(Slot slotDef, IActivityDesigner designer)
        {
            if (slotDef.SlotType == "Enumeration")
            {

                // Generic enumerations carry no usable type name, so the option list has to be
                // picked from the slot name instead.
                AddOptionalEnumPropertyBySlotName(slotDef, designer);
            }
            else if (Slot.Type.IsKnownEnumSlotType(slotDef.SlotType))
            {
                // Here the slot type itself names the option set, whatever the slot is called.
                AddOptionalEnumPropertyBySlotType(slotDef, designer);
            }
            else
            {
                // Calls the string overload, so the input is added with no list browser.
                AddOptionalProperty(slotDef.SlotName, designer);
            }
        }

        /// <summary>
        /// Only the nine slot names below are handled; an "Enumeration" slot with any other name
        /// falls through the switch and no input is added for it.
        /// </summary>
        private static void AddOptionalEnumPropertyBySlotName(Slot slotDef, IActivityDesigner designer)
        {

            switch (slotDef.SlotName)
            {
                case "status":
                    // Status, severity, priority and impact lists carry defaults; the rest of the
                    // cases below leave the input empty.
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.StatusOptions, "OPEN", designer);
                    break;
                case "severity":
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.EventSeverityOptions, "WARNING", designer);
                    break;
                case "mc_original_severity":
                    // The original severity reuses the severity options but gets no default value.
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EventSeverityOptions, designer);
                    break;
                case "mc_priority":
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.EventPriorityOptions, "PRIORITY_3", designer);
                    break;
                case "mc_original_priority":
                    // The original priority likewise reuses the priority options without a
                    // default.
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EventPriorityOptions, designer);
                    break;
                case "mc_smc_impact":
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.SmcImpactOptions, "NOT_ELECTED", designer);
                    break;
                case "mc_event_category":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EventCategoryOptions, designer);
                    break;
                case "mc_event_subcategory":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EventSubcategoryOptions, designer);
                    break;
                case "mc_yesno":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.YesNoOptions, designer);
                    break;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive on the type string; if IsKnownEnumSlotType accepts
        /// a type that has no case here, the switch falls through and no input is added for that
        /// slot.
        /// </summary>
        private static void AddOptionalEnumPropertyBySlotType(Slot slotDef, IActivityDesigner designer)
        {
            switch (slotDef.SlotType)
            {
                case "STATUS":
                    // These first four cases use the same option lists and defaults as the
                    // matching slot names in the name-based path, so both routes produce the same
                    // input.
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.StatusOptions, "OPEN", designer);
                    break;
                case "SEVERITY":
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.EventSeverityOptions, "WARNING", designer);
                    break;
                case "MC_PRIORITY":
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.EventPriorityOptions, "PRIORITY_3", designer);
                    break;
                case "MC_SMC_IMPACT":
                    AddOptionalPropertyWithBrowserAndDefault(slotDef.SlotName, Strings.SmcImpactOptions, "NOT_ELECTED", designer);
                    break;
                case "MC_EVENT_CATEGORY":
                    // Category, subcategory and yes/no mirror the name-based path too, again
                    // without defaults.
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EventCategoryOptions, designer);
                    break;
                case "MC_EVENT_SUBCATEGORY":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EventSubcategoryOptions, designer);
                    break;
                case "MC_YESNO":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.YesNoOptions, designer);
                    break;
                case "McSmComponentStatusOptions":
                    // From here on each type name matches the name of its Strings option array,
                    // and every one is added with a list browser but no default.
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McSmComponentStatusOptions, designer);
                    break;
                case "SimNotificationStatusOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SimNotificationStatusOptions, designer);
                    break;
                case "BooleanOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.BooleanOptions, designer);
                    break;
                case "BaselineOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.BaselineOptions, designer);
                    break;
                case "McSmShadowRequestOpOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McSmShadowRequestOpOptions, designer);
                    break;
                case "McSmSlmAgreementTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McSmSlmAgreementTypeOptions, designer);
                    break;
                case "SimCoFunctionNotificationOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SimCoFunctionNotificationOptions, designer);
                    break;
                case "SimNotificationYesNoOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SimNotificationYesNoOptions, designer);
                    break;
                case "SimNotificationPriorityOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SimNotificationPriorityOptions, designer);
                    break;
                case "SimNotificationScheduleStatusOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SimNotificationScheduleStatusOptions, designer);
                    break;
                case "McSmSlmReviewFrequencyOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McSmSlmReviewFrequencyOptions, designer);
                    break;
                case "McSmSlmSlaStatusOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McSmSlmSlaStatusOptions, designer);
                    break;
                case "AdminOsClassOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.AdminOsClassOptions, designer);
                    break;
                case "AdminRolesOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.AdminRolesOptions, designer);
                    break;
                case "AdminCellTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.AdminCellTypeOptions, designer);
                    break;
                case "AdminUnregisterTypesOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.AdminUnregisterTypesOptions, designer);
                    break;
                case "AdminRunStatesOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.AdminRunStatesOptions, designer);
                    break;
                case "IpsResultOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.IpsResultOptions, designer);
                    break;
                case "PublishTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.PublishTypeOptions, designer);
                    break;
                case "CellPublishTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.CellPublishTypeOptions, designer);
                    break;
                case "ClassinfoTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.ClassinfoTypeOptions, designer);
                    break;
                case "EnvTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.EnvTypeOptions, designer);
                    break;
                case "SnmpEnumPeParameterStateOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SnmpEnumPeParameterStateOptions, designer);
                    break;
                case "SuppressModeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SuppressModeOptions, designer);
                    break;
                case "SuppressTypeOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.SuppressTypeOptions, designer);
                    break;
                case "PredictedSeverityOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.PredictedSeverityOptions, designer);
                    break;
                case "McLogLevelOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McLogLevelOptions, designer);
                    break;
                case "McConfigCategoryOptions":
                    AddOptionalPropertyWithBrowser(slotDef.SlotName, Strings.McConfigCategoryOptions, designer);
                    break;
            }
        }

        /// <summary>
        /// Adds a free-text input the user may leave blank.
        /// </summary>
        protected static void AddOptionalProperty(string propertyName, IActivityDesigner designer)
        {
            designer.AddInput(propertyName)
              .NotRequired();
        }

        /// <summary>
        /// Offers the given options in a list browser; no default is set, so the input starts
        /// empty.
        /// </summary>
        private static void AddOptionalPropertyWithBrowser(string propertyName, object[] options, IActivityDesigner designer)
        {
            designer.AddInput(propertyName)
               .NotRequired()
               .WithListBrowser(options);
        }

        /// <summary>
        /// The default is passed as a plain string; nothing here checks that it is one of the given
        /// options.
        /// </summary>
        private static void AddOptionalPropertyWithBrowserAndDefault(string propertyName, object[] options, string defaultValue, IActivityDesigner designer)
        {
            designer.AddInput(propertyName)
               .NotRequired()
               .WithListBrowser(options)
               .WithDefaultValue(defaultValue);
        }
        #endregion
    }
}
