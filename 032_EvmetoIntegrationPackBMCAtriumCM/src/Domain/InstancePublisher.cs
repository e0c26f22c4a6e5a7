using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Extensions;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain
{
    /// <summary>
    /// Class representing a publisher used to publish Atrium CMDB instances.
    /// </summary>
    public class InstancePublisher
    {
        private readonly IActivityResponse _response;

        private readonly List<AttributeInfo> _attributes;

        /// <summary>
        ///  Creates new instance of the <c>InstancePublisher</c> class.
        /// </summary>
        public InstancePublisher(IActivityResponse response, IEnumerable<AttributeInfo> attributes)
        {
            _response = response;
            // Copied to a list so the attribute sequence is enumerated only once.
            _attributes = attributes.ToList();
        }

        /// <summary>
        /// Publishes the specified range of instance instance objects.
        /// </summary>
        /// <param name="instances">The collection of instance info to publish.</param>
        /// <returns>The number of objects published.</returns>
        public int PublishRange(IEnumerable<InstanceInfo> instances)
        {
            // return result
            int result = 0;
            foreach (var instanceInfo in instances)
            {
                // An exception here stops the loop; entries already published stay published and
                // no count is returned.
                Publish(instanceInfo);

                // increment number of instances published
                result++;
            }

            return result;
        }

        /// <summary>
        /// Publishes the specified instance object.
        /// </summary>
        /// <param name="instance">The instance info objects to publish.</param>
        public void Publish(InstanceInfo instance)
        {
            try
            {
                DoPublish(instance);

            }
            catch (Exception exception)
            {
                // Wraps any failure with the record's id; if the id itself can't be read, that
                // exception replaces the original.
                var instanceId = (string)instance.GetValue(_attributes.GetInstanceId()).Value;
                throw ExceptionFactory.PublishInstanceException(instanceId, exception);
            }
        }

        private void DoPublish(InstanceInfo instance)
        {
            var output = new Dictionary<string, object>();
            foreach (var attributeInfo in _attributes)
            {
                RemedyValue value;
                // Attributes the instance has no value for are left out of the output, not
                // published empty.
                if (instance.TryGetValue(attributeInfo.Name, out value))
                {
                    // Converted with the attribute's limits so each value fits the attribute's
                    // declared type.
                    output[attributeInfo.Name] = value.ToOrchestratorValue(attributeInfo.Limits);
                }
            }

            _response.Publish(output);
        }
    }
}
