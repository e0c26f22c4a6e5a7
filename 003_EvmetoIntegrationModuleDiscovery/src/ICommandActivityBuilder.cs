/*
 * SetParameter starts binding one named parameter and returns a builder for its source.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    public interface ICommandActivityBuilder
    {
        ICommandParameterBuilder SetParameter(string name);
    }
}
