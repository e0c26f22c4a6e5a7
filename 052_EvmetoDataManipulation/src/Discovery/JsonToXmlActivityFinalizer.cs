/*
 * Binds the designed Convert-JsonToXml activity to the command's Default parameter set. Each
 * cmdlet parameter is named through nameof on JsonToXmlCommand and mapped to the activity
 * parameter with the matching display name from Names, so renaming a cmdlet property is caught
 * when compiling.
 */
using Evmeto.DataManipulation.Domain;
using Evmeto.IntegrationModule.Discovery;
using Commands = Evmeto.DataManipulation.Commands;

namespace Evmeto.DataManipulation.Discovery
{
    public class JsonToXmlActivityFinalizer : DataManipulationFinalizer
    {
        public override void FinalizeActivity(IFinalizeContext context)
        {
            context.UseParameterSet("Default")
                   .SetParameter("Connection").ToParameter("Connection")
                   .SetParameter(nameof(Commands.JsonToXmlCommand.JsonText)).ToParameter(Names.Parameters.JsonText)
                   .SetParameter(nameof(Commands.JsonToXmlCommand.RootElementName)).ToParameter(Names.Parameters.RootElementName)
                   .SetParameter(nameof(Commands.JsonToXmlCommand.ArrayElementName)).ToParameter(Names.Parameters.ArrayElementName);
        }
    }
}
