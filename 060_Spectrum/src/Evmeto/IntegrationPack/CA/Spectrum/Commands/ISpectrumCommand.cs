namespace Evmeto.IntegrationPack.CA.Spectrum.Commands
{
    /// <summary>
    /// Marks the commands that ExecuteContext hands to their SpectrumHandler.
    /// </summary>
    public interface ISpectrumCommand
    {
    }
}
