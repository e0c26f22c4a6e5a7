/*
 * Turns a designed Compose-Text activity into a command call. It requires a chosen compose
 * configuration and a specification file, binds Connection and Values onto the command's
 * parameters, and embeds the chosen ComposeText element's XML as the constant ConfigurationXml.
 * ConfigurationName is not set, so ComposeTextCommand later reads that XML as one compose
 * specification.
 */
using System.Collections.Generic;
using System.Xml;
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DataManipulation.Discovery
{
    public class ComposeTextActivityFinalizer : DataManipulationFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var composeConfiguration = context.Properties.GetValueOrDefault(Names.Parameters.ComposeConfiguration);
            if(composeConfiguration.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyComposeConfigurationException();
            }

            context.Properties.TryGetValue(Names.Configuration.SpecificationFile, out var specFile);
            if (specFile == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException(Names.Configuration.SpecificationFile);
            }

            var activityBuilder = context.UseParameterSet("Default")
                                         .SetParameter("Connection").ToParameter("Connection")
                                         .SetParameter("Values").ToHashTableExpression(new PowerShellFormatProvider());

            var document = new XmlDocument();
            document.Load(specFile);
            var nsmgr = new XmlNamespaceManager(document.NameTable);
            nsmgr.AddNamespace("ka", "http://www.evmeto.com");
            // The XPath picks the ComposeText element under the root whose name attribute equals
            // the chosen configuration. If none matches, configurationNode is null and reading
            // OuterXml throws NullReferenceException.
            var configurationNode = document.DocumentElement.SelectSingleNode(
                "/ka:DataManipulation/ka:ComposeText[@name='"+composeConfiguration+"']", nsmgr);

            activityBuilder.SetParameter("ConfigurationXml").ToConstantValue(configurationNode.OuterXml);
        }
    }
}
