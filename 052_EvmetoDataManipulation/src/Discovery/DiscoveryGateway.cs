/*
 * Entry point for design-time discovery: DesignActivity and FinalizeActivity each pick a handler
 * by the context's activity name and delegate to it. The five recognized names map one-to-one onto
 * a designer and a finalizer. Any other name raises a DiscoveryException that names the command. A
 * new activity needs a case in both switches, or design and finalize will disagree about which
 * names exist.
 */
using System;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DataManipulation.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            CreateActivityDesigner(context).DesignActivity(context);
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            CreateActivityFinalizer(context).FinalizeActivity(context);
        }

        /// <summary>
        /// The exception is returned rather than thrown, so each switch default can write throw
        /// with it.
        /// </summary>
        private Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException("The command " + name + " is not a recognized activity.");
        }

        private DataManipulationDesigner CreateActivityDesigner(IDesignContext context)
        {
            // String switches compare exactly and case-sensitively, so "compose-text" falls to the
            // default case and throws.
            switch (context.ActivityName)
            {
                case "Compose-Text":
                    return new ComposeTextActivityDesigner();

                case "Parse-Text":
                    return new ParseTextActivityDesigner();

                case "Apply-Xslt":
                    return new ApplyXsltActivityDesigner();

                case "Convert-JsonToXml":
                    return new JsonToXmlActivityDesigner();

                case "Convert-XmlToJson":
                    return new XmlToJsonActivityDesigner();

                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        private DataManipulationFinalizer CreateActivityFinalizer(IFinalizeContext context)
        {
            switch (context.ActivityName)
            {
                case "Compose-Text":
                    return new ComposeTextActivityFinalizer();

                case "Parse-Text":
                    return new ParseTextActivityFinalizer();

                case "Apply-Xslt":
                    return new ApplyXsltActivityFinalizer();

                case "Convert-JsonToXml":
                    return new JsonToXmlActivityFinalizer();

                case "Convert-XmlToJson":
                    return new XmlToJsonActivityFinalizer();

                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }
    }
}
