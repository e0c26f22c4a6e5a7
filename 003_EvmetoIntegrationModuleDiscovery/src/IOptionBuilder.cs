/*
 * Both methods return the same interface, so options and display names chain.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    public interface IOptionBuilder
    {
        IOptionBuilder WithOption(object value);
        IOptionBuilder WithDisplayName(string displayName);
    }
}
