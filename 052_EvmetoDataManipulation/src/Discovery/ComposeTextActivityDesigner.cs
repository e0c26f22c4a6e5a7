/*
 * Builds the design-time description of the Compose-Text activity. It loads the specification file
 * named in the context and offers the compose configuration names as a discovery choice. Once one
 * is selected, it adds the Connection parameter plus one dynamic parameter per input of that
 * configuration. Date and boolean inputs get a matching type, and each parameter offers values
 * drawn from the value sets its input names.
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
    public class ComposeTextActivityDesigner : DataManipulationDesigner
    {
        public override void DesignActivity(IDesignContext context)
        {
            var dataManipulationSpecification = GetDataManipulationSpecification(context);
            var configurationNames =
                dataManipulationSpecification.ComposeTextSpecification.Select(c => c.Name);

            var configurationName = context.Properties.GetValueOrDefault(Names.Parameters.ComposeConfiguration);

            context.AddDiscovery(Names.Parameters.ComposeConfiguration)
                   .WithValue(configurationName)
                   .WithValues(configurationNames);

            // Until a configuration is chosen, only the discovery list is produced, because the
            // other parameters depend on the selection.
            if(configurationName.IsNullOrEmpty())
            {
                return;
            }

            context.AddParameter(Names.Parameters.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            // Single throws if the selected name does not match exactly one compose configuration
            // in the file.
            var composeConfiguration = dataManipulationSpecification.ComposeTextSpecification
                                                                  .Where(c => c.Name == configurationName)
                                                                  .Single();
            foreach(var input in composeConfiguration.Inputs)
            {
                AddParameter(context, composeConfiguration, input);
            }
        }

        /// <summary>
        /// Each parameter is keyed by the input's InternalId and is mandatory only when the input's
        /// Mandatory is LogicOptions.Yes.
        /// </summary>
        private void AddParameter(IDesignContext context, ComposeTextSpecification composeConfiguration, Input input)
        {
            var parameter = context.AddParameter(input.InternalId)
                                   .IsDynamic(true)
                                   .WithDefaultValue(input.DefaultValue)
                                   .IsMandatory(input.Mandatory == LogicOptions.Yes);

            SetType(parameter, input);
            SetBrowser(parameter, composeConfiguration, input);
        }

        private void SetType(IActivityParameterBuilder parameter, Input input)
        {
            // Only the Date and Boolean options set a type; any other option leaves the builder's
            // type unchanged.
            switch (input.InputOption)
            {
                case InputOptions.Date:
                    parameter.WithDataType(typeof(DateTime));
                    break;

                case InputOptions.Boolean:
                    parameter.WithDataType(typeof(bool));
                    break;
            }
        }

        /// <summary>
        /// input.Values lists value set names separated by spaces. For example, "Colors Sizes"
        /// yields the contents of Colors followed by those of Sizes. A name missing from ValueSets
        /// throws KeyNotFoundException, and duplicate set names make ToDictionary throw.
        /// </summary>
        private void SetBrowser(IActivityParameterBuilder parameter, ComposeTextSpecification composeConfiguration, Input input)
        {
            var valueSetLookup = composeConfiguration.ValueSets.ToDictionary(
                x => x.Name,
                x => x.Values.Select(y => y.Content));

            var items = new List<string>();
            foreach (var oneSet in input.Values.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                items.AddRange(valueSetLookup[oneSet]);
            }
            parameter.WithValues(items);
        }
    }
}
