/*
 * Converts raw runtime values into the typed pieces that EC2 requests need: string lists, port
 * ranges, tags and SDK enum constants. Most methods check for emptiness first and return a neutral
 * result, such as null, a 0 to 0 range or no tags, instead of failing.
 */
using Amazon.EC2;
using Amazon.EC2.Model;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Linq;
using Evmeto.Common.Extensions;
using Evmeto.Common.Integration.Extensions;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Amazon.EC2.Extensions
{
    public static class RuntimeValueExtensions
    {
        public static List<string> AsStringList(this IRuntimeValue source)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (source.IsNullOrEmpty())
            {
                return null;
            }

            // Splits on commas and on spaces alike and drops empty parts, so "a, b" and "a b" both
            // give [a, b].
            return source.AsString().Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static PortRange AsPortRange(this IRuntimeValue source)
        {
            if (source == null) throw new ArgumentNullException("source");

            if (source.IsNullOrEmpty())
            {
                return new PortRange { From = 0, To = 0 };
            }
            var ports = source.AsString()
                .Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)
                .Select(x => Convert.ToInt32(x))
                .ToList();
            // One number gives a single port, so "80" becomes 80 to 80; two numbers give a span,
            // so "1000-2000" becomes 1000 to 2000; three or more throw. Non-numeric parts already
            // throw from Convert.ToInt32.
            switch (ports.Count)
            {
                case 1: return new PortRange { From = ports[0], To = ports[0] };
                case 2: return new PortRange { From = ports[0], To = ports[1] };
                default: throw new FormatException("The value {0} is not a valid port range.".FormatWith(source.AsString()));
            }
        }

        /// <summary>
        /// This is an iterator method, so even the null check does not run until the caller
        /// enumerates.
        /// </summary>
        public static IEnumerable<Tag> AsTags(this IRuntimeValue source)
        {
            if (source == null) throw new ArgumentNullException("source");
            if (source.IsNullOrEmpty()) yield break;
            var keyPairs = source.AsString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (var kvp in keyPairs)
            {
                // Only an entry with exactly one '=' gets a value: "Env=prod" gives key Env and
                // value prod, while "Env" gives key Env with no value. Keys are trimmed; values
                // are not.
                var split = kvp.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (split.Length == 0) continue;
                var tag = new Tag() { Key = split[0].Trim() };
                if (split.Length == 2)
                {
                    tag.Value = split[1];
                }
                yield return tag;
            }
        }

        public static VolumeType AsVolumeType(this IRuntimeValue value)
        {
            return VolumeType.FindValue(value.AsString());
        }

        public static InstanceType AsInstanceType(this IRuntimeValue value)
        {
            return InstanceType.FindValue(value.AsString());
        }
    }
}
