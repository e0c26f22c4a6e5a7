/*
 * Fluent builder that sets an output's published type. The extensions map every numeric kind onto
 * AsNumber.
 */
namespace Evmeto.IntegrationPack.Ivanti.Context
{
    public interface IOutputDesigner
    {
        IOutputDesigner AsNumber();
        IOutputDesigner AsString();
        IOutputDesigner AsDateTime();
        IOutputDesigner AsBool();
    }
}
