/*
 * Builds the design-time description of the Parse-Text activity from the specification file. The
 * parse configuration names become a discovery choice, and once one is chosen the activity gets
 * Connection and Text parameters. It also gets a filter for each output marked Filtered, an output
 * for each output whose Correlated is No, and a final Correlated output. Filters are typed as
 * DateTime or long by the output option and offer values from the value sets they reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DataManipulation.Discovery
{
    public class ParseTextActivityDesigner : DataManipulationDesigner
    {
        public override void DesignActivity(IDesignContext context)
        {
            var dataManipulationSpecification = GetDataManipulationSpecification(context);
            var configurationNames =
                dataManipulationSpecification.ParseTextSpecification.Select(c => c.Name);

            var configurationName = context.Properties.GetValueOrDefault(Names.Parameters.ParseConfiguration);

            context.AddDiscovery(Names.Parameters.ParseConfiguration)
                   .WithValue(configurationName)
                   .WithValues(configurationNames);

            // Without a selection, only the discovery list is produced.
            if(configurationName.IsNullOrEmpty())
            {
                return;
            }

            context.AddParameter(Names.Parameters.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter(Names.Parameters.Text).IsMandatory(true);

            // Single throws unless exactly one parse configuration carries the selected name.
            var parseConfiguration = dataManipulationSpecification.ParseTextSpecification
                                                                  .Where(c => c.Name == configurationName)
                                                                  .Single();
            // The Filtered and Correlated flags are checked independently, so one output can
            // become a filter, an output, both or neither.
            foreach(var output in parseConfiguration.Outputs)
            {
                AddFilter(context, parseConfiguration, output);
                AddOutput(context, output);
            }

            // Added on every call once a configuration is chosen, whether or not any output is
            // correlated.
            context.AddOutput("Correlated");
        }

        private void AddFilter(IDesignContext context, ParseTextSpecification parseConfiguration, Output output)
        {
            if(output.Filtered == LogicOptions.Yes)
            {
                var filter = context.AddFilter(output.Name);

                switch (output.OutputOption)
                {
                    case OutputOptions.Date:
                        filter.WithDataType(typeof(DateTime));
                        break;

                    case OutputOptions.Number:
                        filter.WithDataType(typeof(long));
                        break;
                }

                SetBrowser(filter, parseConfiguration, output);
            }
        }

        private void AddOutput(IDesignContext context, Output output)
        {
            if (output.Correlated == LogicOptions.No)
            {
                context.AddOutput(output.Name);
            }
        }

        /// <summary>
        /// output.Values lists value set names separated by spaces, and their contents are
        /// concatenated in that order. A name missing from ValueSets throws KeyNotFoundException.
        /// </summary>
        private void SetBrowser(IActivityFilterBuilder filter, ParseTextSpecification parseConfiguration, Output output)
        {
            var valueSetLookup = parseConfiguration.ValueSets.ToDictionary(
                x => x.Name,
                x => x.Values.Select(y => y.Content));

            var items = new List<string>();
            foreach (var oneSet in output.Values.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                items.AddRange(valueSetLookup[oneSet]);
            }
            filter.WithValues(items);
        }
    }
}
