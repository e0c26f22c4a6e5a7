/*
 * Publishes a newly created record, limited to fields flagged PublishOnCreate.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class CreateObjectPublisher : IvantiPublisher
    {
        public CreateObjectPublisher(BusinessObject businessObject, IDictionary<string, object> record)
            : base(businessObject, record)
        {
        }

        public override void Publish(IActivityResponse response)
        {
            var dict = new Dictionary<string, object>();

            foreach (var field in BusinessObject.Fields)
            {
                // Record is keyed by field Name and the output by DisplayName; absent fields are
                // skipped, and two fields sharing a display name would make Add throw.
                if (field.PublishOnCreate && Record.TryGetValue(field.Name, out var value))
                {
                    dict.Add(field.DisplayName, value);
                }
            }

            // All values go out in one Publish call.
            response.Publish(dict);
        }
    }
}
