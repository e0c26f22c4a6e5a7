/*
 * Picks the field value mapper for a Jira REST API version and forwards both mapping calls to it.
 */
using System.Collections;
using System.Collections.Generic;
using Evmeto.Atlassian.Jira.Core.Models;

namespace Evmeto.Atlassian.Jira.Internal
{
    public sealed class FieldValueMapper
    {
        private readonly FieldValueMapperBase _impl;

        public FieldValueMapper(int version, IDictionary<string, InputFieldMetadata> fields)
        {
            // Only version 2 gets the V2 mapper. Any other number, including 3 and unexpected
            // values such as 0, gets the V3 mapper.
            if (version == 2)
            {
                _impl = new FieldValueMapperV2(fields);
            }
            else
            {
                _impl = new FieldValueMapperV3(fields);
            }
        }

        #region Public Methods

        public object MapFieldValue(string fieldId, object value)
        {
            return _impl.MapFieldValue(fieldId, value);
        }

        public IDictionary<string, object> MapFieldValues(Hashtable values)
        {
            return _impl.MapFieldValues(values);
        }

        #endregion
    }
}
