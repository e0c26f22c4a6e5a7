/*
 * Orchestrator activity that parses input text with a named parse configuration from the
 * specification file and publishes the fields it declares. Execute builds a data set from the
 * configuration's outputs and the text, narrows it with the request's filters, and publishes the
 * rows plus a correlated count. Design and Redesign follow the composer's pattern: first a picker
 * of configuration names, then, once a name is chosen, value sets, outputs, the Text input and the
 * count output.
 */
using System.Linq;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Publish;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Objects
{
    [Activity(@"Text Parser", Description = @"Parses a text and publishes custom published data.")]
    public class TextParser : TextBase, IActivityWithRedesign
    {
        public void Design(IActivityDesigner designer)
        {
            var specification = LoadSpecification();
            var configurationNames = specification.ParseTextSpecification.Select(c => c.Name);

            WithDesigner(designer).AddConfiguration("Parse Configuration", configurationNames);
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var specification = LoadSpecification();
            var configurationName = request.Inputs["Parse Configuration"].AsString();
            // Single throws when no parse configuration has that name or when several do.
            var parseSpecification = specification.ParseTextSpecification.Where(c => c.Name == configurationName).Single();
            
            using (new OpalisLogger(response))
            {
                var text = request.Inputs["Text"].AsString();
                var builder = new DataSetBuilder(parseSpecification.Outputs, text);

                var filter = new DataSetFilter(builder.BuildSet(), request.Filters);
                var filtered = filter.FilterSet();
                // When the filter says not to trigger, the activity returns without publishing
                // anything, including the count.
                if (!filter.ShouldTrigger())
                    return;

                var publisher = new DataSetPublisher(filtered, response);

                publisher.PublishSet();

                // The count is read from the same publisher after PublishSet has run.
                response.Publish("Correlated Data Count", publisher.CorrelatedSetCount);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            var specification = LoadSpecification();
            var configurationNames = specification.ParseTextSpecification.Select(c => c.Name);
            // An absent selection yields null, which is passed as the picker's default.
            var configurationName = request.RedesignInputs.Contains("Parse Configuration") ? request.RedesignInputs["Parse Configuration"].AsString() : null;

            WithDesigner(designer).AddConfigurationWithDefaultValue("Parse Configuration", configurationNames, configurationName);

            if (!request.RedesignInputs.Contains("Parse Configuration"))
                return;

            var parseSpecification = specification.ParseTextSpecification.Where(c => c.Name == configurationName).Single();
            WithDesigner(designer).AddValues(parseSpecification.ValueSets).AddOutputs(parseSpecification.Outputs);

            designer.AddInput("Text");
            designer.AddOutput("Correlated Data Count");
        }
    }
}
