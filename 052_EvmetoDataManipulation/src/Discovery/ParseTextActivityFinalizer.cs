/*
 * Turns a designed Parse-Text activity into a command call. It requires the chosen parse
 * configuration and the specification file, binds Connection and Text directly, and renders the
 * activity's filters as a PowerShell expression for Filters. It embeds the chosen ParseText
 * element's XML as the constant ConfigurationXml. ConfigurationName is not set, so
 * ParseTextCommand reads that XML as one parse specification.
 */
using System.Collections.Generic;
using System.Xml;
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DataManipulation.Discovery
{
    public class ParseTextActivityFinalizer : DataManipulationFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            var parseConfiguration = context.Properties.GetValueOrDefault(Names.Parameters.ParseConfiguration);
            if(parseConfiguration.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyParameterException(Names.Parameters.ParseConfiguration);
            }

            context.Properties.TryGetValue(Names.Configuration.SpecificationFile, out var specFile);
            if (specFile == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException(Names.Configuration.SpecificationFile);
            }

            var formatter = new PowerShellFormatProvider();
            var activityBuilder = context.UseParameterSet("Default")
                                         .SetParameter(Names.Parameters.Connection).ToParameter(Names.Parameters.Connection)
                                         .SetParameter("Text").ToParameter("Text")
                                         .SetParameter("Filters").ToFilterExpression(formatter);

            var document = new XmlDocument();
            document.Load(specFile);
            var nsmgr = new XmlNamespaceManager(document.NameTable);
            nsmgr.AddNamespace("ka", "http://www.evmeto.com");
            // If no ParseText element has that name attribute, SelectSingleNode returns null and
            // reading OuterXml throws NullReferenceException.
            var configurationNode = document.DocumentElement.SelectSingleNode(
                "/ka:DataManipulation/ka:ParseText[@name='"+parseConfiguration+"']", nsmgr);

            activityBuilder.SetParameter("ConfigurationXml").ToConstantValue(configurationNode.OuterXml);
        }
    }
}
