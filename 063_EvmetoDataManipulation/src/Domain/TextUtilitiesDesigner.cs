/*
 * Translates a specification's inputs, outputs and named value sets into calls on an Orchestrator
 * activity designer, in fluent style. AddValues stores the value sets, and GetValues looks them up
 * whenever an input or a filtered output names them. AddValues therefore has to run before any
 * AddInputs or AddOutputs call that references sets. Inputs get a default value, an optional typed
 * browser, optional list values and an optional not-required flag; outputs get a type, an optional
 * filter with values and a description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.DataManipulation.Domain.Specification;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Domain
{
    public class TextUtilitiesDesigner
    {
        private readonly IActivityDesigner _designer;
        /// <summary>
        /// Maps a set name to the contents of its values; it stays null until AddValues is called.
        /// </summary>
        private IDictionary<string, IEnumerable<string>> _valueSets;

        public TextUtilitiesDesigner(IActivityDesigner designer)
        {
            _designer = designer;
        }

        public TextUtilitiesDesigner AddConfiguration(string configurationId, IEnumerable<string> configurations)
        {
            // Configuration inputs offer a list browser and are marked for redesign.
            _designer.AddInput(configurationId)
                     .WithListBrowser(configurations)
                     .WithRedesign();

            return this;
        }

        public TextUtilitiesDesigner AddConfigurationWithDefaultValue(string configurationId, IEnumerable<string> configurations, string defaultValue)
        {
            // The input is kept in a variable so the default value can be set after the browser
            // chain.
            var input = _designer.AddInput(configurationId);
            input.WithListBrowser(configurations).WithRedesign();
            input.WithDefaultValue(defaultValue);
            return this;
        }

        public TextUtilitiesDesigner AddInputs(IEnumerable<Input> inputs)
        {
            foreach (var input in inputs)
            {
                AddInput(input);
            }
            return this;
        }

        public TextUtilitiesDesigner AddInput(Input input)
        {
            var qikInput = _designer.AddInput(input.InternalId);
            qikInput.WithDefaultValue(input.DefaultValue);
            ConfigureInput(qikInput, input);
            return this;
        }

        private void ConfigureInput(IActivityInput qikInput, Input input)
        {
            switch (input.InputOption)
            {
                // Only these five options pick a special browser; any other option leaves the
                // input without one.
                case InputOptions.Boolean:
                    qikInput.WithBooleanBrowser();
                    break;
                case InputOptions.Computer:
                    qikInput.WithComputerBrowser();
                    break;
                case InputOptions.Date:
                    qikInput.WithDateTimeBrowser();
                    break;
                case InputOptions.File:
                    qikInput.WithFileBrowser();
                    break;
                case InputOptions.Folder:
                    qikInput.WithFolderBrowser();
                    break;
            }

            // An empty Values string splits into no names and gives an empty array, so no list
            // browser is added; when there are values, the list browser comes in addition to any
            // browser chosen above.
            var values = GetValues(input.Values);
            if (values.Length > 0)
            {
                qikInput.WithListBrowser(values);
            }

            // Only an explicit No relaxes the input; any other Mandatory value leaves the
            // designer's default.
            if (input.Mandatory == LogicOptions.No)
            {
                qikInput.NotRequired();
            }
        }

        public TextUtilitiesDesigner AddValues(IEnumerable<ValueSet> valueSets)
        {
            // Duplicate set names make ToDictionary throw. The Select is deferred, so the contents
            // are read only when GetValues copies them.
            _valueSets = valueSets.ToDictionary(x => x.Name, x => x.Values.Select(y => y.Content));
            return this;
        }

        public TextUtilitiesDesigner AddOutputs(IEnumerable<Output> outputs)
        {
            foreach (var output in outputs)
            {
                AddOutput(output);
            }
            return this;
        }

        public TextUtilitiesDesigner AddOutput(Output customOutput)
        {
            var qikOutput = _designer.AddOutput(customOutput.Name);
            ConfigureOutput(qikOutput, customOutput);
            return this;
        }

        private void ConfigureOutput(IActivityOutput qikOutput, Output output)
        {
            switch (output.OutputOption)
            {
                case OutputOptions.String:
                    qikOutput.AsString();
                    break;
                case OutputOptions.Number:
                    qikOutput.AsNumber();
                    break;
                case OutputOptions.Date:
                    qikOutput.AsDateTime();
                    break;
                // Any option not listed above falls back to a string output.
                default:
                    qikOutput.AsString();
                    break;
            }

            // A filter is created only when Filtered is Yes, and it gets a list browser only when
            // Values names at least one set.
            if (output.Filtered == LogicOptions.Yes)
            {
                var qikFilter = qikOutput.WithFilter();
                ConfigureFilterBrowserWithValues(qikFilter, output);
            }

            if (!string.IsNullOrEmpty(output.Description))
            {
                qikOutput.WithDescription(output.Description);
            }
        }

        private void ConfigureFilterBrowserWithValues(IActivityFilter filter, Output output)
        {
            if (!string.IsNullOrEmpty(output.Values))
            {
                var values = GetValues(output.Values);
                filter.WithListBrowser(values);
            }
        }

        private string[] GetValues(string names)
        {
            var values = new List<string>();

            // Names are separated by spaces with empty entries dropped, so "colors  sizes" yields
            // the contents of set colors followed by those of sizes. An unknown name makes the
            // dictionary lookup throw KeyNotFoundException.
            foreach (var name in names.Split(new []{' '}, StringSplitOptions.RemoveEmptyEntries))
            {
                values.AddRange(_valueSets[name]);
            }

            return values.ToArray();
        }
    }
}
