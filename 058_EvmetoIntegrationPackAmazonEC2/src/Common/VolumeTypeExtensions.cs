/*
 * Turns an EC2 VolumeType into a display label by looking up its string value in a small table
 * that is built on each call; for example, Io1 gives "Provisioned IOPS (SSD)".
 */
using Amazon.EC2;

namespace Evmeto.IntegrationPack.Amazon.EC2.Common
{
    using System.Collections.Generic;

    public static class VolumeTypeExtensions
    {
        public static string GetDisplayName(VolumeType volumeType)
        {
            string result;

            if (
                !new Dictionary<string, string>
                {
                    {VolumeType.Standard.Value, "Magnetic"},
                    {VolumeType.Io1.Value, "Provisioned IOPS (SSD)"},
                    {VolumeType.Gp2.Value, "General Purpose (SSD)"}
                }.TryGetValue(volumeType.Value, out result))
            {
                // Any type value outside the three listed gets this fallback instead of an
                // exception.
                return "Unknown";
            }

            return result;
        }
    }
}
