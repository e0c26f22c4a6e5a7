/*
 * Orders severity from Error, value 0, through Warning to Info, value 2.
 */
namespace Evmeto.DataManipulation.Domain
{
    public enum EventSeverity
    {
        Error,
        Warning,
        Info
    }
}
