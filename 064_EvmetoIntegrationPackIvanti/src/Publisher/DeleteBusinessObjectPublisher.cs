/*
 * Publishes the record ID of a deleted business object.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class DeleteBusinessObjectPublisher : IPublisher
    {
        protected BusinessObject BusinessObject { get; }
        protected string RecId { get; }

        public DeleteBusinessObjectPublisher(BusinessObject businessObject, string recId)
        {
            BusinessObject = businessObject;
            RecId = recId;
        }

        public void Publish(IActivityResponse response)
        {
            // The output name is the business object's RecId field display name, so it varies by
            // object type.
            response.Publish(BusinessObject.RecIdField.DisplayName, RecId);
        }
    }
}
