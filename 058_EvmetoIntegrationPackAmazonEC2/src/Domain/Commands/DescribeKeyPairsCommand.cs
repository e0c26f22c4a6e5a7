/*
 * Lists EC2 key pairs, optionally filtered by fingerprint or name. Each pair's name and
 * fingerprint is published as a row, and the value PublishRange returns is published as Key Pair
 * Count.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    using global::Amazon.EC2.Model;
    using global::Amazon.Runtime;
    using Extensions;
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using System.Collections.Generic;
    using System.Linq;

    public class DescribeKeyPairsCommand : CommandBase
    {
        /// <summary>
        /// Read-only static table shared by DoDesign and DoExecute, so the filter names registered
        /// at design time match those read at run time.
        /// </summary>
        private static readonly List<FilterMap> Filters = new List<FilterMap>
        {
            new FilterMap("Key Fingerprint", "fingerprint"),
            new FilterMap("Key Pair Name", "key-name"),
        };

        protected override void DoDesign(IDesignContext context)
        {
            context.WithFilters(Filters);
            context.WithOutput("Key Pair Count").AsNumber();
            context.WithOutput("Key Pair Name");
            context.WithOutput("Key Fingerprint");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new DescribeKeyPairsRequest { Filters = context.GetFilters(Filters) };
            var result = context.DescribeKeyPairs(request);
            var output = result.KeyPairs.Select(ToDictionary);

            context.Publish("Key Pair Count", context.PublishRange(output));

            return result.ResponseMetadata;
        }

        /// <summary>
        /// The keys match the two text outputs declared in DoDesign.
        /// </summary>
        private static Dictionary<string, object> ToDictionary(KeyPairInfo keyPair)
        {
            return new Dictionary<string, object>
            {
                { "Key Pair Name", keyPair.KeyName },
                { "Key Fingerprint", keyPair.KeyFingerprint },
            };
        }
    }
}
