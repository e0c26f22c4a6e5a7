/*
 * Names the two letter cases, lowercase and uppercase, as enum values.
 */
namespace Evmeto.IntegrationPack.TextManipulation.Activities
{
    public enum Case
    {
        Lowercase,
        Uppercase
    }
}
