/*
 * Describes one object schema and provides lookups over its Fields list. The Find methods return
 * null when the list is null or empty, and otherwise a lazily filtered sequence. The Get methods
 * take the first match: GetIdField and GetNameField return null when nothing matches, while
 * GetFieldByName and GetFieldByLabel throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject
{
    public class ObjectInfo
    {
        public bool Createable { get; set;}
        public bool Custom { get; set;}
        public bool Deletable { get; set;}
        public bool Queryable { get; set;}
        public bool Retrieveable { get; set;}
        public bool? ReferencePicklist { get; set; }
        public bool Updateable { get; set;}

        public string Name { get; set;}
        public string Label { get; set;}
        public string LabelPlural { get; set;}

        public List<FieldInfo> Fields { get; set;}

        public FieldInfo GetIdField()
        {
            // FindFields returns null when there are no fields, so that case is checked before
            // FirstOrDefault is called.
            IEnumerable<FieldInfo> idFields = FindFields(f => f.IsIdField());
            if (idFields == null)
            {
                return null;
            }

            return idFields.FirstOrDefault();
        }

        public FieldInfo GetNameField()
        {
            IEnumerable<FieldInfo> nameFields = FindFields(field => field.NameField);
            if (nameFields == null)
            {
                return null;
            }

            return nameFields.FirstOrDefault();
        }

        public FieldInfo GetFieldByName(string fieldName)
        {
            // The null-conditional call absorbs the null from FindFieldsByName; when several
            // fields share a name, the first in list order is returned.
            FieldInfo f = FindFieldsByName(fieldName)?.FirstOrDefault();
            if (f == null)
            {
                throw new ArgumentException("Object '{0} [{1}]' does not cotain field with name '{2}'".FormatWith(Label, Name, fieldName));
            }

            return f;
        }

        public FieldInfo GetFieldByLabel(string fieldLabel)
        {
            FieldInfo f = FindFieldsByLabel(fieldLabel)?.FirstOrDefault();
            if (f == null)
            {
                throw new ArgumentException("Object '{0} [{1}]' does not cotain field with label '{2}'".FormatWith(Label, Name, fieldLabel));
            }

            return f;
        }

        public IEnumerable<FieldInfo> FindFieldsByName(string fieldName)
        {
            if (HasFields())
            {
                // The name comparison is ordinal and case-sensitive, and the filter runs only when
                // the result is enumerated, so later changes to Fields show up in it.
                return Fields.Where(f => f.Name == fieldName);
            }

            return null;
        }

        public IEnumerable<FieldInfo> FindFieldsByLabel(string fieldLabel)
        {
            if (HasFields())
            {
                return Fields.Where(f => f.Label == fieldLabel);
            }

            return null;
        }

        public IEnumerable<FieldInfo> FindFields(Func<FieldInfo, bool> predicate)
        {
            if (HasFields())
            {
                return Fields.Where(predicate);
            }

            return null;
        }

        public bool HasFields()
        {
            // An empty list counts as having no fields, so the Find methods return null for it as
            // well.
            return Fields != null && Fields.Count > 0;
        }
    }
}
