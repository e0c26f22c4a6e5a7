/*
 * Wraps the field reference entries found under "visibleFieldNames"; the getter creates an empty
 * list on first read, so a missing or null array still yields a non-null, empty list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Models
{

    [JsonObject(MemberSerialization.OptIn)]
    public sealed class AutoCompleteData
    {    
        private List<FieldReferenceData> _visibleFieldNames;
        
        /// <summary>
        /// Gets list of visible field names.
        /// </summary>
        [JsonProperty("visibleFieldNames")]
        public List<FieldReferenceData> VisibleFieldNames
        {
            get { return _visibleFieldNames ?? (_visibleFieldNames = new List<FieldReferenceData>()); }
            set { _visibleFieldNames = value; }
        }
    }
}
