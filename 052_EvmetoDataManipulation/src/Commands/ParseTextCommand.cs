/*
 * Parse-Text cmdlet: it resolves a parse specification from ConfigurationXml, either the whole
 * document or one entry chosen by ConfigurationName. It builds a data set from Text using that
 * specification's outputs, filters the set with the Filters objects and publishes the filtered set
 * as one output object. When the filter decides not to trigger, nothing is written at all.
 */
using System;
using System.Linq;
using System.Management.Automation;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Publish;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DataManipulation.Commands
{
    [OutputType(typeof(PSObject))]
    [Cmdlet("Parse", "Text")]
    public class ParseTextCommand : DataManipulationCommandBase
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string Text { get; set; }

        [Parameter(Mandatory = false)]
        [ValidateNotNullOrEmpty]
        public string ConfigurationName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public string ConfigurationXml { get; set; }

        [Parameter(Mandatory = false)]
        public PSObject[] Filters { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var parseTextSpecification = GetParseTextSpecification();

            var builder = new DataSetBuilder(parseTextSpecification.Outputs, Text);
            var set = builder.BuildSet();

            // Filters is optional, so it can be null here, and it is passed as it stands to
            // FilterDescriptorCollection.
            var filter = new DataSetFilter(set, new FilterDescriptorCollection(Filters));
            var filtered = filter.FilterSet();
            // ShouldTrigger is asked only after FilterSet has run. Returning here skips publishing
            // and WriteObject, so the pipeline receives no object rather than an empty one.
            if (!filter.ShouldTrigger())
                return;

            var publisher = new DataSetPublisher(filtered);
            var result = publisher.PublishSet();

            WriteObject(result);
        }

        /// <summary>
        /// Without ConfigurationName, ConfigurationXml is read as one parse specification. With it,
        /// the full specification is searched by Name: no match throws a configuration exception,
        /// and duplicates make Single throw.
        /// </summary>
        private ParseTextSpecification GetParseTextSpecification()
        {
            var serializer = new SpecificationSerializer();
            if (ConfigurationName.IsNullOrEmpty())
            {
                return serializer.DeserializeParseTextSpecification(ConfigurationXml);
            }

            var result = serializer.DeserializeSpecificationFromString(ConfigurationXml)
                                   .ParseTextSpecification.Where(c => c.Name == ConfigurationName);
            if (!result.Any())
            {
                throw ExceptionFactory.ConfigurationXmlDoesNotContainParseTextSpecificationException(ConfigurationName);
            }

            return result.Single();
        }
    }
}
