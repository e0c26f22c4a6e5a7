/*
 * Carries the id of the single alarm to look up.
 */
namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    public class GetAlarmByIdCommand:ISpectrumCommand
    {
        public string Id { get; set; }
    }
}
