namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    /// <summary>
    /// The Nagios XI side of the design-time context; the commands design through IDesignContext
    /// alone, so it adds no members.
    /// </summary>
    public interface INagiosXiDesignContext
    {
    }
}
