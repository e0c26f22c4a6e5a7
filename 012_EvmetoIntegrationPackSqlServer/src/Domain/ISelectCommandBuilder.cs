/*
 * The value options are nullable, so each can stay unset; the select activities assign them only
 * for defined inputs.
 */
namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface ISelectCommandBuilder
    {
        int? Top { get; set; }
        string OrderBy { get; set; }
        bool? Ascending { get; set; }
        bool? WithTies { get; set; }
        bool? Percent { get; set; }
        int? Offset { get; set; }
        int? FetchNext { get; set; }
    }
}
