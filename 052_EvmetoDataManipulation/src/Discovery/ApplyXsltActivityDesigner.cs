/*
 * Declares the three inputs the XSLT activity requires: a connection, the XSLT and the XML input.
 * The finalizer maps these display names onto the names of the "Default" parameter set.
 */
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.DataManipulation.Discovery
{
    public class ApplyXsltActivityDesigner : DataManipulationDesigner
    {
        public override void DesignActivity(IDesignContext context)
        {
            // The connection is typed as a Hashtable. The other two parameters set no data type.
            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            context.AddParameter("XSLT")
                .IsMandatory(true);

            context.AddParameter("XML Input")
                .IsMandatory(true);
        }
    }
}
