/*
 * Turns request and monitor configuration into inputs and outputs on the one IActivityDesigner
 * given at construction. Design first loads the named value sets into a lookup. It then adds each
 * input or output and sets its browser, type, filter, requirement and description from the
 * configured style. List-style inputs and filtered outputs take their choices from that lookup by
 * name, so AddValues must run before any of them; Design keeps this order, and the public
 * ConfigureInput and ConfigureOutput rely on a prior Design call having filled it.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.NetworkMessaging.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.NetworkMessaging.Activities
{
    public class InputOutputBuilder
    {
        readonly IActivityDesigner _designer;
        /// <summary>
        /// Maps each value-set name to the contents of its values. It is replaced on every Design
        /// call, and ToDictionary throws if two sets share a name.
        /// </summary>
        IDictionary<string, IEnumerable<string>> _valueSets;

        /// <param name="designer">Inputs and Outputs will be added to this designer</param>
        public InputOutputBuilder(IActivityDesigner designer)
        {
            _designer = designer;
        }

        /// <summary>
        /// Adds a list-browser input whose choices are the given configuration names; WithRedesign
        /// makes a change of choice rerun the activity's redesign.
        /// </summary>
        public void AddConfiguration(string configurationId, IEnumerable<string> configurations)
        {
            _designer.AddInput(configurationId).WithListBrowser(configurations).WithRedesign();
        }

        /// <summary>
        /// Works like AddConfiguration but also preselects defaultValue, so a redesign pass can
        /// keep the earlier pick.
        /// </summary>
        public void AddConfigurationWithDefaultValue(string configurationId, IEnumerable<string> configurations, string defaultValue)
        {
            var input = _designer.AddInput(configurationId);
            input.WithListBrowser(configurations).WithRedesign();
            input.WithDefaultValue(defaultValue);
        }

        public void Design(CustomSendRequest request)
        {
            AddValues(request.ValueSets);
            AddInputs(request.Inputs);
            AddOutputs(request.Outputs);
        }

        /// <summary>
        /// Monitors get no custom inputs here, only value sets and outputs.
        /// </summary>
        public void Design(MonitorRequestConfiguration monitor)
        {
            AddValues(monitor.ValueSets);
            AddOutputs(monitor.Outputs);
        }

        void AddValues(IEnumerable<ValueSet> valueSets)
        {
            // Select projects each set's values lazily, so their contents are read when GetValues
            // enumerates them.
            _valueSets = valueSets.ToDictionary(x => x.Name, x => x.Values.Select(y => y.Content));
        }

        void AddInputs(IEnumerable<CustomInput> inputs)
        {
            foreach (var input in inputs)
            {
                AddInput(input);
            }
        }

        void AddInput(CustomInput input)
        {
            var qikInput = _designer.AddInput(input.InternalId);
            // The default value is set before the style, so every custom input carries it whatever
            // browser it gets.
            qikInput.WithDefaultValue(input.DefaultValue);
            ConfigureInput(qikInput, input);
        }

        public void ConfigureInput(IActivityInput qikInput, CustomInput input)
        {
            var inputValueType = input.Style;
            // A style without a case here gets no browser and stays a plain input.
            switch (inputValueType)
            {
                case InputStyle.Boolean:
                    qikInput.WithBooleanBrowser();
                    break;
                case InputStyle.Computer:
                    qikInput.WithComputerBrowser();
                    break;
                case InputStyle.Date:
                    qikInput.WithDateTimeBrowser();
                    break;
                case InputStyle.File:
                    qikInput.WithFileBrowser();
                    break;
                case InputStyle.Folder:
                    qikInput.WithFolderBrowser();
                    break;
                case InputStyle.List:
                    qikInput.WithListBrowser(GetValues(input.Values));
                    break;
            }
            // Inputs are required unless the configuration marks them mandatory="no".
            if (input.Mandatory == YesNoType.No)
            {
                qikInput.NotRequired();
            }
        }

        /// <summary>
        /// Joins the value sets named in a space-separated list, in order: "colors sizes" yields
        /// every colors value followed by every sizes value. A name missing from _valueSets makes
        /// the indexer throw KeyNotFoundException.
        /// </summary>
        string[] GetValues(string names)
        {
            var valueList = new List<string>();
            foreach (var valueSetName in names.Split(' '))
            {
                valueList.AddRange(_valueSets[valueSetName]);
            }
            return valueList.ToArray();
        }

        void AddOutputs(IEnumerable<CustomOutput> outputs)
        {
            foreach (var output in outputs)
            {
                AddOutput(output);
            }
        }

        void AddOutput(CustomOutput customOutput)
        {
            IActivityOutput qikOutput = _designer.AddOutput(customOutput.Name);
            ConfigureOutput(qikOutput, customOutput);
        }

        public void ConfigureOutput(IActivityOutput qikOutput, CustomOutput customOutput)
        {
            OutputStyle outputValueType = customOutput.Style;
            // Any style not listed falls back to string, the same as String.
            switch (outputValueType)
            {
                case OutputStyle.String:
                    qikOutput.AsString();
                    break;
                case OutputStyle.Number:
                    qikOutput.AsNumber();
                    break;
                case OutputStyle.Date:
                    qikOutput.AsDateTime();
                    break;
                default:
                    qikOutput.AsString();
                    break;
            }

            // Only outputs marked filtered get a filter, and only those with a Values list get
            // choices in it.
            if (customOutput.Filtered == YesNoType.Yes)
            {
                IActivityFilter filter = qikOutput.WithFilter();
                ConfigureFilterBrowserWithValues(filter, customOutput);
            }
            if (!string.IsNullOrEmpty(customOutput.Description))
            {
                qikOutput.WithDescription(customOutput.Description);
            }
        }

        /// <summary>
        /// With empty or null Values the filter keeps its plain editor.
        /// </summary>
        void ConfigureFilterBrowserWithValues(IActivityFilter filter, CustomOutput customOutput)
        {
            if (!string.IsNullOrEmpty(customOutput.Values))
            {
                filter.WithListBrowser(GetValues(customOutput.Values));
            }
        }
    }

}
