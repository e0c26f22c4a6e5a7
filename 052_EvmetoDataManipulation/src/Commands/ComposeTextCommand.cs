/*
 * Compose-Text cmdlet: after the license check, it picks a compose specification out of
 * ConfigurationXml and hands it, with the Values hashtable, to the domain TextWriter. The writer
 * writes into an in-memory StringBuilder, and that text is emitted as one string.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Text;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DataManipulation.Commands
{
    [OutputType(typeof(string))]
    [Cmdlet("Compose", "Text")]
    public class ComposeTextCommand : DataManipulationCommandBase
    {
        [Parameter(Mandatory = false)]
        [ValidateNotNull]
        public string ConfigurationName { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public Hashtable Values { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public string ConfigurationXml { get; set; }

        protected override void ProcessRecord()
        {
            ValidateLicense();

            var composeConfiguration = GetComposeTextSpecification();

            var sb = new StringBuilder();
            using (var stringWriter = new StringWriter(sb))
            {
                // Qualified as Domain.TextWriter because System.IO, which is also imported, has
                // its own TextWriter and the bare name would be ambiguous.
                var textWriter = new Domain.TextWriter(composeConfiguration, Values);
                textWriter.Write(stringWriter);
            }

            WriteObject(sb.ToString());
        }

        /// <summary>
        /// When ConfigurationName is null or empty, the whole ConfigurationXml is read as one
        /// compose specification. Otherwise it is read as a full specification and the entry whose
        /// Name equals ConfigurationName is returned. No match throws a configuration exception,
        /// and more than one match makes Single throw.
        /// </summary>
        private ComposeTextSpecification GetComposeTextSpecification()
        {
            var serializer = new SpecificationSerializer();
            if (ConfigurationName.IsNullOrEmpty())
            {
                return serializer.DeserializeComposeTextSpecification(ConfigurationXml);
            }

            var result = serializer.DeserializeSpecificationFromString(ConfigurationXml)
                                   .ComposeTextSpecification.Where(c => c.Name == ConfigurationName);
            if (!result.Any())
            {
                throw ExceptionFactory.ConfigurationXmlDoesNotContainComposeTextSpecificationException(ConfigurationName);
            }

            return result.Single();
        }
    }
}
