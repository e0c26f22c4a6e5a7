/*
 * Declares the Convert-JsonToXml design-time parameters: a mandatory Connection hashtable,
 * mandatory JSON text, and optional root and array element names. No specification file is read.
 */
using System.Collections;
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DataManipulation.Discovery
{
    public class JsonToXmlActivityDesigner : DataManipulationDesigner
    {
        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter(Names.Parameters.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter(Names.Parameters.JsonText).IsMandatory(true);
            context.AddParameter(Names.Parameters.RootElementName).IsMandatory(false);
            context.AddParameter(Names.Parameters.ArrayElementName).IsMandatory(false);
        }
    }
}
