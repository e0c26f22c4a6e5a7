/*
 * Names one location three ways.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureLocation
    {
        string Name { get; }
        string DisplayName { get; }
        string RegionName { get; }
    }
}
