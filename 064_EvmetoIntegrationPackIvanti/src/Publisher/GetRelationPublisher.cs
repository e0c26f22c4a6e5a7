/*
 * Publishes the records reached through one relation from a given record, each as its related
 * record ID. It also publishes a relationship count and the source record ID.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Ivanti.Metadata;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Relation = Evmeto.IntegrationLibrary.Ivanti.Metadata.Relation;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class GetRelationPublisher : IPublisher
    {
        protected BusinessObject BusinessObject { get; }
        protected Relation Relation { get; }
        protected IEnumerable<IDictionary<string, object>> RelatedBusinessObjects { get; }
        protected string RecId { get; }

        public GetRelationPublisher(BusinessObject businessObject, string recId, Relation relation, IEnumerable<IDictionary<string, object>> relatedBusinessObjects)
        {
            BusinessObject = businessObject;
            RelatedBusinessObjects = relatedBusinessObjects;
            Relation = relation;
            RecId = recId;
        }

        public void Publish(IActivityResponse response)
        {
            if (RelatedBusinessObjects.Any())
            {
                foreach (var relatedBusinessObject in RelatedBusinessObjects)
                {
                    var po = new Dictionary<string, object>();
                    // A related object without a "RecId" key still yields a Publish call, with an
                    // empty dictionary.
                    if (relatedBusinessObject.TryGetValue("RecId", out var relatedRecId))
                    {
                        po.Add(Relation.RelatedBusinessObjectIdDisplayName, relatedRecId);
                    }

                    response.Publish(po);
                    // The count is published after each related object, each time with the full
                    // total; Any and Count each walk the sequence, so it is enumerated several
                    // times.
                    response.Publish("Relationship Count", RelatedBusinessObjects.Count());
                }
            }
            else
            {
                response.Publish("Relationship Count", 0);
            }

            // Published in both branches, so the source record ID is always in the output.
            response.Publish(BusinessObject.RecIdField.DisplayName, RecId);
        }
    }
}
