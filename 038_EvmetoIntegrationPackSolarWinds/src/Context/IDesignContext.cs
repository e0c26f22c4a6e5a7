namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    /// <summary>
    /// Design-time context of the activities: designer access plus the SolarWinds service and the
    /// configured field lists.
    /// </summary>
    public interface IDesignContext : IDesignContextBase, ISolarWindsContext
    {
    }
}
