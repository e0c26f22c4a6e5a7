/*
 * Builds the design-time shape of Orchestrator activities against a Spectrum provider: each public
 * Add method registers inputs, filters or outputs on the wrapped IActivityDesigner. Input defaults
 * come from the optional IInputCollection, so a rebuilt design keeps the values already entered,
 * and starts empty when no collection was given. Alarm and event lists come from local attribute
 * and event-type providers, and model-type lists come from files in a host folder. Model and
 * troubleshooter lists come from live GetModels queries sent through ISpectrumProvider. Several
 * inputs are marked for redesign, and methods such as AddEventAttributesForEventCode and
 * AddFiltersForGetModel take the chosen value as their argument.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    /// <summary>
    /// Holds no state beyond its collaborators: every Add call forwards straight to the designer,
    /// and nothing records what was already added.
    /// </summary>
    public class DesignContext
    {
        /// <summary>
        /// Alarm attribute list used by both the get-alarm and the monitor-alarm filters and
        /// outputs; created once per instance.
        /// </summary>
        private readonly AlarmAttributeProvider _alarmAttributeProvider = new AlarmAttributeProvider();
        /// <summary>
        /// Null when the two-argument constructor is used; GetStringValue then yields an empty
        /// string for every name.
        /// </summary>
        private readonly IInputCollection _inputs;
        private readonly EventTypeProvider _eventTypeProvider = new EventTypeProvider();
        private readonly ISpectrumProvider _provider;
        private readonly IActivityDesigner _designer;

        public DesignContext(ISpectrumProvider provider, IActivityDesigner designer)
        {
            _provider = provider;
            _designer = designer;
        }
        /// <summary>
        /// Used when the activity already has entered values, so each input added later is seeded
        /// with its stored value.
        /// </summary>
        public DesignContext(ISpectrumProvider provider, IActivityDesigner designer, IInputCollection inputs)
            : this(provider, designer)
        {
            _inputs = inputs;
        }

        /// <summary>
        /// Looks the value up by input name. With no input collection it returns string.Empty
        /// rather than null, so callers can pass the result straight to WithDefaultValue.
        /// </summary>
        public string GetStringValue(string name)
        {
            return _inputs != null
                ? _inputs.GetValue(name)
                : string.Empty;
        }

        /// <summary>
        /// True only for a non-null, non-empty stored value; always false when there is no input
        /// collection.
        /// </summary>
        public bool HasInputValue(string name)
        {
            return !string.IsNullOrEmpty(GetStringValue(name));
        }

        /// <summary>
        /// Seeds the new input with its own stored value, so redisplaying the design keeps what the
        /// user entered.
        /// </summary>
        public IActivityInput AddInput(string name)
        {
            return _designer.AddInput(name).WithDefaultValue(GetStringValue(name));
        }

        public IActivityInput AddInputWithRedesign(string name)
        {
            return _designer.AddInput(name).WithRedesign().WithDefaultValue(GetStringValue(name));
        }

        public void AddFilters(IEnumerable<AttributeInfo> attributes)
        {
            foreach (AttributeInfo attribute in attributes)
            {
                AddFilter(attribute);
            }
        }

        public void AddEqualsOnlyFilters(IEnumerable<AttributeInfo> attributes)
        {
            foreach (AttributeInfo attribute in attributes)
            {
                AddEqualsOnlyFilter(attribute);
            }
        }

        /// <summary>
        /// Both the relations and the browser follow the attribute's data type. When the attribute
        /// has choices, a list browser is attached on top.
        /// </summary>
        public void AddFilter(AttributeInfo attribute)
        {
            IActivityFilter filter = _designer.AddFilter(attribute.Label);
            filter.WithRelation(attribute.AttributeType.DataType);
            filter.WithBrowser(attribute.AttributeType.DataType);
            if (attribute.HasChoices)
            {
                // Labels are listed in the order of their underlying values, not alphabetically:
                // choices with values 3 "High" and 1 "Low" show as Low, High.
                filter.WithListBrowser(attribute.Choices.OrderBy(choice => choice.Value)
                                                .Select(choice => choice.Label));
            }
        }

        /// <summary>
        /// Same as AddFilter, except that the relation is fixed to EqualTo rather than derived from
        /// the data type.
        /// </summary>
        public void AddEqualsOnlyFilter(AttributeInfo attribute)
        {
            IActivityFilter filter = _designer.AddFilter(attribute.Label);
            filter.WithBrowser(attribute.AttributeType.DataType);
            filter.WithRelations(Relation.EqualTo);
            if (attribute.HasChoices)
            {
                filter.WithListBrowser(attribute.Choices.OrderBy(choice => choice.Value)
                                                .Select(choice => choice.Label));
            }
        }

        /// <summary>
        /// The three browser helpers differ only in the flag they add: none, redesign or not
        /// required. Each reads the current value and sets it again as the default after the list
        /// browser is attached.
        /// </summary>
        private void AddBrowser(string inputName, IEnumerable<string> names)
        {
            string currentValue = GetStringValue(inputName);
            AddInput(inputName).WithListBrowser(names).WithDefaultValue(currentValue);
        }

        private void AddWithRedesignBrowser(string inputName, IEnumerable<string> names)
        {
            string currentValue = GetStringValue(inputName);
            AddInput(inputName).WithListBrowser(names).WithDefaultValue(currentValue).WithRedesign();
        }

        private void AddBrowserNotRequired(string inputName, IEnumerable<string> names)
        {
            string currentValue = GetStringValue(inputName);
            AddInput(inputName).WithListBrowser(names).WithDefaultValue(currentValue).NotRequired();
        }

        public void AddOutputForCreateEvent()
        {
            _designer.AddOutput("Event Id");
        }

        /// <summary>
        /// Queries Spectrum for models whose attribute 0x1295d equals either "true" or "false",
        /// requests attribute 0x1006e, and offers the results as the Model Handle list.
        /// </summary>
        public void AddModelBrowser()
        {
            var trueValue = new attributevaluetype { id = "0x1295d", value = "true" };
            var attribute = new comparisonopertype {Item = trueValue, ItemElementName = ItemChoiceType.attribute};

            var falseValue = new attributevaluetype { id = "0x1295d", value = "false" };
            var falseAttribute = new comparisonopertype {Item = falseValue, ItemElementName = ItemChoiceType.attribute};

            // Items and ItemsElementName are parallel arrays for the XML choice: the element at
            // index i is serialized under the name at index i, so both arrays must keep the same
            // length and order.
            var comparison = new binaryopertype
            {
                Items = new object[] {attribute, falseAttribute},
                ItemsElementName = new ItemsChoiceType[] {ItemsChoiceType.equals, ItemsChoiceType.equals}
            };

            var filtered = new filteredmodelstype {Item = comparison, ItemElementName = ItemChoiceType1.or};

            var criteria = new searchcriteria
            {
                Item = filtered,
                ItemElementName = ItemChoiceType3.filteredmodels
            };

            var models = new modelssearch {Item = criteria};

            var targets = new targetmodels
            {
                Items = new object[]
                {
                    models
                }
            };

            var requestedAttribute = new requestedattribute
            {
                id = "0x1006e"
            };

            var modelRequest = new modelrequest
            {
                targetmodels = targets,
                requestedattribute = new[] {requestedAttribute}
            };

            // A null list or a null modelresponses array shows an error box, and no Model Handle
            // input is added at all.
            modelresponselist responseList = _provider.GetModels(modelRequest);
            if (responseList == null)
            {
                MessageBox.Show("Spectrum returned no models.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (responseList.modelresponses == null)
            {
                MessageBox.Show("Spectrum returned no models.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Each entry is the first text of the first returned attribute, followed by the model
            // handle in parentheses; for example, text router1 and mh 0x100004 give "router1
            // (0x100004)".
            List<string> modelNames = responseList.modelresponses.Select(model => model.attribute[0].Text[0] + " (" + model.mh + ")")
                                                         .ToList();

            AddBrowser("Model Handle", modelNames);
        }

        /// <summary>
        /// Searches for models whose attribute 0x10001 equals 66418, and offers them as an optional
        /// Troubleshooter Model Handle list in the same "text (mh)" form.
        /// </summary>
        public void AddTroubleShooterBrowser()
        {
            // ItemElementName is left at its default, the first enum member, attribute, which is
            // the value AddModelBrowser sets explicitly.
            var comparisonOperType = new comparisonopertype
            {
                Item = new attributevaluetype
                {
                    id = "0x10001",
                    value = "66418"
                }
            };

            var filteredModelsType = new filteredmodelstype
            {
                Item = comparisonOperType,
                ItemElementName = ItemChoiceType1.equals
            };

            var criteria = new searchcriteria
            {
                Item = filteredModelsType,
                ItemElementName = ItemChoiceType3.filteredmodels
            };

            var modelsSearch = new modelssearch
            {
                Item = criteria
            };

            var target = new targetmodels
            {
                Items = new object[]
                {
                    modelsSearch
                }
            };

            var attribute = new requestedattribute
            {
                id = "0x1006e"
            };

            var modelRequest = new modelrequest
            {
                targetmodels = target,
                requestedattribute = new[] {attribute}
            };

            // A null response or a null modelresponses array throws NullReferenceException here,
            // before any input is added.
            List<string> troubleShooterModelNames =
                _provider.GetModels(modelRequest)
                         .modelresponses.Select(model => model.attribute[0].Text[0] + " (" + model.mh + ")")
                         .ToList();

            AddBrowserNotRequired("Troubleshooter Model Handle", troubleShooterModelNames);
        }

        private void AddModelBrowserWithRedesign(IEnumerable<string> names)
        {
            string currentValue = GetStringValue("Model Handle");
            AddInput("Model Handle").WithListBrowser(names).WithDefaultValue(currentValue).WithRedesign();
        }

        /// <summary>
        /// Event codes come from the local event-type provider, in its order; the Event Code input
        /// is marked for redesign.
        /// </summary>
        public void AddEventCodeBrowser()
        {
            List<string> eventCodes = _eventTypeProvider.GetItems()
                                                       .Select(evt => evt.Code)
                                                       .ToList();
            AddEventCodeBrowser(eventCodes);
        }

        private void AddEventCodeBrowser(IEnumerable<string> names)
        {
            string currentValue = GetStringValue("Event Code");
            AddInput("Event Code").WithListBrowser(names).WithDefaultValue(currentValue).WithRedesign();
        }

        public void AddEventAttributesForEventCode(string eventCode)
        {
            // Single throws InvalidOperationException when no event type, or more than one, has
            // the given code. ToList forces the lazy Select to run; without it, AddInput would
            // never be called for the attributes.
            _eventTypeProvider.GetItems()
                             .Single(type => type.Code == eventCode)
                             .Attributes.Select(AddInput)
                             .ToList();

            // Severity is added after the event's own attributes, with a default of 0.
            AddInput("Severity")
                .WithDefaultValue(0);
        }

        public void AddFiltersForGetAlarm()
        {
            // Output-only attributes and "Model Handle of Alarmed Model" are left out of the
            // get-alarm filters.
            IEnumerable<AttributeInfo> attributes = _alarmAttributeProvider.GetItems()
                .Where(attributeInfo => !attributeInfo.OutputOnly &&
                                        attributeInfo.Label != "Model Handle of Alarmed Model");

            AddFilters(attributes);
        }

        public void AddFiltersForMonitorAlarm(MonitorType monitorType)
        {
            // Monitor filters skip output-only attributes and "Model ID" instead.
            IEnumerable<AttributeInfo> attributes = _alarmAttributeProvider.GetItems()
                .Where(attributeInfo => !attributeInfo.OutputOnly &&
                                        attributeInfo.Label != "Model ID");
            // Only New and Updated get filters; any other monitor type adds none.
            switch (monitorType)
            {
                case MonitorType.New :
                    AddFilters(attributes);
                    break;
                case MonitorType.Updated:
                    // Updated monitors restrict every filter to EqualTo, while New keeps the
                    // relations chosen from the data type.
                    AddEqualsOnlyFilters(attributes);
                    break;
            }
        }

        public void AddOutputForGetAlarm()
        {
            // Every alarm attribute becomes an output, output-only ones included, each typed by
            // its data type; Alarm Count is then added as a number.
            foreach (AttributeInfo attributeInfo in _alarmAttributeProvider.GetItems())
            {
                _designer.AddOutput(attributeInfo.Label)
                    .WithType(attributeInfo.AttributeType.DataType);
            }
            _designer.AddOutput("Alarm Count").AsNumber();
        }

        /// <summary>
        /// New and Updated expose every alarm attribute except "Model ID"; Cleared exposes only
        /// "Alarm Id". "Alarm Count" is added for every monitor type.
        /// </summary>
        public void AddOutputForMonitorAlarm(MonitorType monitorType)
        {
            switch (monitorType)
            {
                case MonitorType.New :
                case MonitorType.Updated:
                    foreach (AttributeInfo attributeInfo in _alarmAttributeProvider.GetItems()
                        .Where(attributeInfo => attributeInfo.Label != "Model ID"))
                    {
                        _designer.AddOutput(attributeInfo.Label)
                            .WithType(attributeInfo.AttributeType.DataType);
                    }
                    break;
                case MonitorType.Cleared:
                    _designer.AddOutput("Alarm Id");
                    break;
            }
            _designer.AddOutput("Alarm Count").AsNumber();
        }

        public void AddModelTypeBrowser()
        {
            // Throws ApplicationException naming the folder when it is missing. The list holds
            // bare file names in Directory.GetFiles order, which is not guaranteed to be sorted.
            if (!Directory.Exists(HostSystem.GetModelTypesFolderPath))
            {
                throw new ApplicationException(
                    string.Format("The Model Types directory does not exists: {0}",
                                  HostSystem.GetModelTypesFolderPath));
            }
            List<string> modelTypeFileNames =
                Directory.GetFiles(HostSystem.GetModelTypesFolderPath).Select(Path.GetFileName).ToList();
            AddWithRedesignBrowser("Model Type ID", modelTypeFileNames);
        }

        public void AddFiltersForGetModel(string modelTypeFileName)
        {
            // Builds a new ModelTypeAttributeProvider from the file name on every call, so the
            // filters here and the outputs in AddOutputForGetModel each load the model type
            // separately.
            var attributeProvider = new ModelTypeAttributeProvider(modelTypeFileName);
            AddFilters(attributeProvider.GetItems());
        }

        public void AddOutputForGetModel(string modelTypeFileName)
        {
            var attributeProvider = new ModelTypeAttributeProvider(modelTypeFileName);
            foreach (var attributeInfo in attributeProvider.GetItems())
            {
                _designer.AddOutput(attributeInfo.Label)
                    .WithType(attributeInfo.AttributeType.DataType);
            }
        }
        /// <summary>
        /// Offers the MonitorType enum names and sets redesign, so changing the monitor type
        /// rebuilds the design.
        /// </summary>
        public void AddMonitorTypeBrowserWithRedesign()
        {
            string currentValue = GetStringValue("Monitor Type");
            AddInput("Monitor Type")
                .WithEnumBrowser(typeof (MonitorType))
                .WithRedesign()
                .WithDefaultValue(currentValue);
        }
    }
}
