/*
 * Binds the designed Convert-XmlToJson activity to the command's Default parameter set, mapping
 * Connection, XmlText and SkipRoot onto the activity parameters with matching display names.
 * nameof keeps these names in step with XmlToJsonCommand.
 */
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Discovery;
using Commands = Evmeto.DataManipulation.Commands;

namespace Evmeto.DataManipulation.Discovery
{
    public class XmlToJsonActivityFinalizer : DataManipulationFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                   .SetParameter("Connection").ToParameter("Connection")
                   .SetParameter(nameof(Commands.XmlToJsonCommand.XmlText)).ToParameter(Names.Parameters.XmlText)
                   .SetParameter(nameof(Commands.XmlToJsonCommand.SkipRoot)).ToParameter(Names.Parameters.SkipRoot);
        }
    }
}
