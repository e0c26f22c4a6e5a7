/*
 * Publishes the record ID and related record ID of a newly created relation.
 */
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Relation = Evmeto.IntegrationLibrary.Ivanti.Metadata.Relation;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class CreateRelationPublisher : IPublisher
    {
        protected BusinessObject BusinessObject { get; }
        protected string RecId { get; }
        protected Relation Relation { get; }
        protected string RelatedRecId { get; }

        public CreateRelationPublisher(BusinessObject businessObject, string recId, Relation relation, string relatedRecId)
        {
            BusinessObject = businessObject;
            RecId = recId;
            Relation = relation;
            RelatedRecId = relatedRecId;
        }

        public void Publish(IActivityResponse response)
        {
            // The record ID goes out under the business object's RecId display name and the
            // related ID under the relation's related-object display name, so two values are
            // published.
            response.Publish(BusinessObject.RecIdField.DisplayName, RecId);
            response.Publish(Relation.RelatedBusinessObjectIdDisplayName, RelatedRecId);
        }
    }
}
