/*
 * Declares the Convert-XmlToJson design-time parameters: a mandatory Connection hashtable,
 * mandatory XML text, and a Skip Root parameter typed bool with no mandatory flag set. No
 * specification file is read.
 */
using System.Collections;
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.DataManipulation.Discovery
{
    public class XmlToJsonActivityDesigner : DataManipulationDesigner
    {
        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter(Names.Parameters.Connection).WithDataType(typeof(Hashtable)).IsMandatory(true);
            context.AddParameter(Names.Parameters.XmlText).IsMandatory(true);
            context.AddParameter(Names.Parameters.SkipRoot).WithDataType(typeof(bool));
        }
    }
}
