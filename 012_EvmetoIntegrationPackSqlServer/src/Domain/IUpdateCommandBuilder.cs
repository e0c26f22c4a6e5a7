/*
 * Nullable Top and Percent, each left unset unless assigned.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IUpdateCommandBuilder
    {
        int? Top { get; set; }
        bool? Percent { get; set; }
    }
}
