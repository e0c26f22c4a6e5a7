/*
 * Nullable, so Top and Percent can each be left unset.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface IDeleteCommandBuilder
    {
        int? Top { get; set; }
        bool? Percent { get; set; }

    }
}
