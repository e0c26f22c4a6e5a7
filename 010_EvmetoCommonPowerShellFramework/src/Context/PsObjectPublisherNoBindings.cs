/*
 * Publishes each PowerShell result object without output bindings. Each property becomes a field
 * under its own PowerShell name, and every value gets the one serialize mode, JSON by default.
 * Then it publishes warnings and, when a name is set, the count of objects published. The count
 * grows in PublishObjects, so it must run first.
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
    public class PsObjectPublisherNoBindings : PsObjectPublisherBase
    {
        /// <summary>
        /// Applied to every property of every object; there is no per-property choice here.
        /// </summary>
        private readonly OutputSerializeType _serialize;
        public int ItemCount { get; private set; }
        public string ItemCountPublishName { get; set; }

        public PsObjectPublisherNoBindings(PsResponse psResponse)
            : this(psResponse, OutputSerializeType.Json)
        {
        }

        public PsObjectPublisherNoBindings(PsResponse psResponse, OutputSerializeType serialize) : base(psResponse)
        {
            _serialize = serialize;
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
            foreach (IPsObject psObj in PsResponse.PsObjects)
            {
                // A null data set, from a non-PsObject or a property-less object, is still passed
                // to Publish and still counted.
                var data = CreatePublishDataSet(_serialize, psObj);
                response.Publish((IDictionary)data);
                ItemCount++;
            }
        }

        /// <summary>
        /// Returns null when the object is not a PsObject or has no underlying properties.
        /// </summary>
        private IDictionary<String, object> CreatePublishDataSet(OutputSerializeType serialize, IPsObject obj)
        {
            var psObject = obj as PsObject;

            if (psObject == null)
            {
                return null;
            }

            var properties = psObject.InternalPsObject?.Properties;

            if (properties == null)
            {
                return null;
            }

            // Each value is fetched again by name through obj.GetValue; ToDictionary throws if two
            // properties share a name.
            return properties.ToDictionary(x => x.Name, x => GetPublishValue(x.Name, serialize, obj));
        }

        /// <summary>
        /// With Json, a string value comes out as quoted JSON text; Csv joins collections with
        /// commas; otherwise the raw value is published.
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
