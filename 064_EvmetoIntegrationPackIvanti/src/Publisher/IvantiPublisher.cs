/*
 * Base publisher that holds a business object and one record and, by default, publishes the whole
 * record as a single dictionary.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public abstract class IvantiPublisher : IPublisher
    {
        protected BusinessObject BusinessObject { get; }
        protected IDictionary<string, object> Record { get; }

        protected IvantiPublisher(BusinessObject businessObject, IDictionary<string, object> record)
        {
            BusinessObject = businessObject;
            Record = record;
        }

        /// <summary>
        /// Publish the response.
        /// </summary>
        /// <param name="response">The response.</param>
        public virtual void Publish(IActivityResponse response)
        {
            // Record must also implement non-generic IDictionary for this cast; subclasses such as
            // CreateObjectPublisher override this to publish a filtered set.
            response.Publish((System.Collections.IDictionary)Record);
        }
    }
}
