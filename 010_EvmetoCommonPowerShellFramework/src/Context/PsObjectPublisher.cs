/*
 * Publishes each PowerShell result object as one data set, with one field per output binding. Then
 * it publishes the warnings and, when a name is set, the number of objects published. ItemCount
 * grows inside PublishObjects, so the count step must run after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmeto.Common.PowerShellFramework.Bind;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public class PsObjectPublisher : PsObjectPublisherBase
    {
        private readonly IEnumerable<OutputBinding> _bindings;
        /// <summary>
        /// Never reset, so calling Publish twice on one instance adds to the earlier total.
        /// </summary>
        public int ItemCount { get; private set; }
        /// <summary>
        /// When this is null or empty, no count is published.
        /// </summary>
        public string ItemCountPublishName { get; set; }

        public PsObjectPublisher(PsResponse psResponse, IEnumerable<OutputBinding> bindings) : base(psResponse)
        {
            _bindings = bindings;
        }

        public override void Publish(IActivityResponse response)
        {
            PublishObjects(response);
            PublishWarnings(response);
            PublishItemCount(response);
        }

        private void PublishItemCount(IActivityResponse response)
        {
            if (!string.IsNullOrEmpty(ItemCountPublishName))
            {
                response.Publish(ItemCountPublishName, ItemCount);
            }
        }

        private void PublishObjects(IActivityResponse response)
        {
            foreach (var psObj in PsResponse.PsObjects)
            {
                var data = CreatePublishDataSet(psObj);
                response.Publish((IDictionary)data);
                ItemCount++;
            }
        }

        /// <summary>
        /// Keys are binding display names and values are read from the binding's PropertyName; for
        /// example, binding "Server Name" on property ComputerName gives one entry under "Server
        /// Name".
        /// </summary>
        private IDictionary<String, object> CreatePublishDataSet(IPsObject psObj)
        {
            return _bindings.ToDictionary(x => x.DisplayName, x => GetPublishValue(x.PropertyName, x.SerializeType, psObj));
        }

        /// <summary>
        /// Json and Csv serialize the raw property value to text; any other setting publishes the
        /// raw value unchanged.
        /// </summary>
        protected virtual object GetPublishValue(string propertyName, OutputSerializeType serialize, IPsObject obj)
        {
            object value = obj.GetValue(propertyName);

            switch (serialize)
            {
                case OutputSerializeType.Json:
                    return JsonSerialize(value);

                case OutputSerializeType.Csv:
                    return CsvSerialize(value);
            }

            return value;
        }
    }
}
