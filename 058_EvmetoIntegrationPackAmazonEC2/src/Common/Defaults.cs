/*
 * Holds the fallback architecture value, kept as a compile-time constant.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    public static class Defaults
    {
        public const string Architecture = "i386";
    }
}
