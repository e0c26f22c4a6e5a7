/*
 * Gives read access to a retrieved Entity's attributes, pairing each raw value with that
 * attribute's metadata from IEntityInfo in an AttributeOutputValue. The indexer wraps a single
 * attribute anew on every call. AttributeValues builds the full list on first access and keeps it.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
using Microsoft.Xrm.Sdk;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Data
{
    public class EntityOutputRec
    {
        private readonly Entity _entity;
        private readonly IEntityInfo _entityInfo;
        private ICollection<Data.AttributeOutputValue> _attributeValues;

        public EntityOutputRec(Entity entity, IEntityInfo entityInfo)
        {
            _entity = entity;
            _entityInfo = entityInfo;
        }

        public ICollection<string> AttributeKeys
        {
            // Live view of the entity's keys, unlike AttributeValues, which is built only once.
            get { return _entity.Attributes.Keys; }
        }

        public ICollection<Data.AttributeOutputValue> AttributeValues
        {
            // Built on first read and then reused, so attributes added to the entity afterwards
            // are missing from this list; each pair's value is passed directly to avoid a second
            // lookup by name.
            get { return _attributeValues ?? (_attributeValues = _entity.Attributes.Select(a => AttributeValue(a.Key, a.Value)).ToList()); }
        }

        public Data.AttributeOutputValue this[string attributeName]
        {
            get { return AttributeValue(attributeName); }
        }

        private Data.AttributeOutputValue AttributeValue(string attrName)
        {
            return new Data.AttributeOutputValue(_entity[attrName], _entityInfo.GetAttr(attrName));
        }

        private Data.AttributeOutputValue AttributeValue(string attrName, object attrValue)
        {
            return new Data.AttributeOutputValue(attrValue, _entityInfo.GetAttr(attrName));
        }
    }
}
