/*
 * Builds an Xrm Entity from a logical name and an attribute dictionary, and hands it over wherever
 * an Entity is expected through an implicit conversion.
 */
using Microsoft.Xrm.Sdk;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
    public class EntityInputRec
    {
        private readonly Entity _entity;

        public EntityInputRec(Metadata.IEntityInfo entityInfo, IDictionary<string, object> attributes)
            : this(entityInfo.LogicalName, attributes) { }

        public EntityInputRec(string name, IDictionary<string, object> attributes)
        {
            _entity = new Entity(name);
            foreach (var a in attributes)
            {
                // The indexer is used rather than Add, so a key is set whether or not the new
                // Entity already has it.
                _entity.Attributes[a.Key] = a.Value;
            }
        }

        public static implicit operator Entity(EntityInputRec rec)
        {
            // Returns the one wrapped instance each time, so changes made to the Entity show up in
            // later conversions.
            return rec._entity;
        }
    }
}
