/*
 * Maps the designer's display names onto the "Default" parameter set by pairing each target
 * parameter with a designer parameter: Connection with "Connection", Xslt with "XSLT" and XmlInput
 * with "XML Input". The display names must stay in step with those in ApplyXsltActivityDesigner.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DataManipulation.Discovery
{
    public class ApplyXsltActivityFinalizer : DataManipulationFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                   .SetParameter("Connection")
                        .ToParameter("Connection")
                   .SetParameter("Xslt")
                        .ToParameter("XSLT")
                   .SetParameter("XmlInput")
                        .ToParameter("XML Input");
        }
    }
}
