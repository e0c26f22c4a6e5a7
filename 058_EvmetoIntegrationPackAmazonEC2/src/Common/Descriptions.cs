/*
 * Holds shared input description text, kept as compile-time constants.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    public static class Descriptions
    {
        public const string DestinationCidrBlock = "The CIDR range for the route to delete.";
    }
}
