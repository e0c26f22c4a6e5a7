/*
 * A single tag as a name and value pair.
 */
namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public interface IAzureTag
    {
        string Name { get; }
        string Value { get; }
    }
}
