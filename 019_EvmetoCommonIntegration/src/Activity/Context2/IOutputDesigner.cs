/*
 * Fluent contract that sets a published output's type and returns the designer so that calls
 * chain.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    public interface IOutputDesigner
    {
        IOutputDesigner AsNumber();
        IOutputDesigner AsString();
        IOutputDesigner AsDateTime();
        IOutputDesigner AsBool();
    }
}
