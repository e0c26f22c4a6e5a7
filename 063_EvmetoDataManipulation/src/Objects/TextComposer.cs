/*
 * Orchestrator activity that builds text from a named compose configuration in the specification
 * file. Design offers a picker of configuration names. Redesign adds the chosen configuration's
 * value sets, its inputs and two outputs. Execute reads the declared inputs into a DataBus, lets
 * the domain TextWriter render the template into a string, and publishes the text plus the
 * template's method. Each entry point reloads the specification, so edits to the file show up on
 * the next call.
 */
using System.IO;
using System.Linq;
using System.Text;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Qik;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Objects
{
    [Activity(@"Text Composer", Description = @"Compose text from custom inputs.",
        ShowInputs = true, ShowFilters = false)]
    public class TextComposer : TextBase, IActivityWithRedesign
    {
        public void Design(IActivityDesigner designer)
        {
            var specification = LoadSpecification();
            var configurationNames = specification.ComposeTextSpecification.Select(c => c.Name);

            WithDesigner(designer).AddConfiguration("Compose Configuration", configurationNames);
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            var specification = LoadSpecification();
            var configurationName = request.Inputs["Compose Configuration"].AsString();

            // Single throws when no configuration has the chosen name or when several share it.
            var composeSpecification =
                specification.ComposeTextSpecification.Where(c => c.Name == configurationName).Single();

            // Inside this scope, anything logged through Logger while inputs are read and text is
            // written goes to this response.
            using (new OpalisLogger(response))
            {
                var dataBus = new DataBus(request, response);
                dataBus.ReadInputs(composeSpecification.Inputs);

                var builder = new StringBuilder();
                // The writer is disposed before the builder is read; the builder keeps its
                // contents, so the full text is published.
                using (var stringWriter = new StringWriter(builder))
                {
                    var writer = new Domain.TextWriter(composeSpecification, dataBus);
                    writer.Write(stringWriter);
                }

                response.Publish("Output Text", builder.ToString());
                response.Publish("Output Type", composeSpecification.TextTemplate.Method);
            }
        }

        /// <summary>
        /// Redesign shows the picker, and adds the chosen configuration's inputs and outputs once a
        /// name is present.
        /// </summary>
        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            var specification = LoadSpecification();
            var configurationNames = specification.ComposeTextSpecification.Select(c => c.Name);
            // An absent selection becomes null, which is then passed as the picker's default
            // value.
            var configurationName = request.RedesignInputs.Contains("Compose Configuration") ? request.RedesignInputs["Compose Configuration"].AsString() : null;

            WithDesigner(designer).AddConfigurationWithDefaultValue("Compose Configuration", configurationNames,
                configurationName);

            if (!request.RedesignInputs.Contains("Compose Configuration"))
                return;

            var composeSpecification =
                specification.ComposeTextSpecification.Where(c => c.Name == configurationName).Single();
            WithDesigner(designer).AddValues(composeSpecification.ValueSets).AddInputs(composeSpecification.Inputs);

            designer.AddOutput("Output Text");
            designer.AddOutput("Output Type");
        }
    }
}
