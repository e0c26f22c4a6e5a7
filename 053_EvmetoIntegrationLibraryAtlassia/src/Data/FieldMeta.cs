/*
 * Describes one field from create, edit or transition metadata and classifies it by its Schema. It
 * answers which CLR type a caller should supply, and whether the field can be filtered, shown as
 * output or set as input. RequestPropertyFactory also calls it to turn a supplied name or value
 * into the id of a matching allowed value. Schema.Type drives each decision, Schema.Items refines
 * arrays and Schema.Custom excludes particular custom field types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationLibrary.Atlassian.Jira.Data
{
    public class FieldMeta
    {
        public string Id { get; set; }
        public bool Required { get; set; }
        public bool Custom { get; set; }
        public bool Orderable { get; set; }
        public bool Navigable { get; set; }
        public bool Searchable { get; set; }
        public Schema Schema { get; set; }
        public string Name { get; set; }
        public string AutoCompleteUrl { get; set; }
        public bool HasDefaultValue { get; set; }
        public List<string> Operations { get; set; }
        public List<AllowedValue> AllowedValues { get; set; }
        public List<string> ClauseNames { get; set; }
        
        /// <summary>
        /// The first allowed value decides which property to match. If it has a Name, the text is
        /// compared with Name; failing that, if it has a Value, with Value. The comparison is exact
        /// and case-sensitive, and the Id of the first match is returned. The result is null when
        /// the list is null or empty, when the first entry has neither property, or when nothing
        /// matches; with choices named High and Low, asking for Medium gives null.
        /// </summary>
        public string GetAllowedValueId(string name)
        {
            if (!string.IsNullOrEmpty(AllowedValues?.FirstOrDefault()?.Name))
            {
                return AllowedValues.Where(x => x.Name == name).Select(x => x.Id).FirstOrDefault();
            }
            if (!string.IsNullOrEmpty(AllowedValues?.FirstOrDefault()?.Value))
            {
                return AllowedValues.Where(x => x.Value == name).Select(x => x.Id).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Schema must be non-null. The type returned matches what
        /// RequestPropertyFactory.BuildProperty converts the value to. Arrays of the listed item
        /// kinds become string[], and other arrays and unknown types fall back to string.
        /// </summary>
        public Type ToClrType()
        {
            var schemaType = Schema.Type;

            switch (schemaType)
            {
                case "timetracking":
                    // The PSObject must carry OriginalEstimate and RemainingEstimate properties,
                    // which BuildTimeTrackingProperty reads.
                    return typeof(System.Management.Automation.PSObject);
                case "date":
                case "datetime":
                    return typeof(DateTime);
                case "number":
                    return typeof(double);
                case "array":

                    switch (Schema.Items)
                    {
                        case "component":
                        case "user":
                        case "group":
                        case "version":
                        case "option":
                        case "string":
                            return typeof(string[]);
                    }
                    break;
            }

            return typeof(string);
        }

        /// <summary>
        /// ClauseNames and Schema must be non-null. The field needs at least one clause name and
        /// Searchable set, and is then excluded only as an array of issuelinks or as a
        /// securitylevel.
        /// </summary>
        public bool FilterSupported()
        {
            if (!ClauseNames.Any() || !Searchable)
            {
                return false;
            }

            switch (Schema.Type)
            {
                case "array":

                    if (Schema.Items == "issuelinks")
                    {
                        return false;
                    }
                    break;
                case "securitylevel":
                    return false;
            }

            return true;

        }

        /// <summary>
        /// Navigable is checked before Schema, so a field that is not navigable is rejected even
        /// when it has no schema.
        /// </summary>
        public bool OutputSupported()
        {
            if (!Navigable)
            {
                return false;
            }

            if (Schema == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The code checks the schema type twice. The first switch rejects specific custom field
        /// types that would otherwise be accepted. The second accepts only the kinds
        /// RequestPropertyFactory can build, and anything not matched by either returns false.
        /// </summary>
        public bool InputSupported()
        {
            if (Schema == null)
            {
                return false;
            }

            var schemaType = Schema.Type;

            switch (schemaType)
            {
                case "array":

                    if (Schema.Items == "string" && Schema.Custom == "com.pyxis.greenhopper.jira:gh-sprint")
                    {
                        return false;
                    }

                    break;

                case "string":
                    switch (Schema.Custom)
                    {
                        case "com.atlassian.jirafisheyeplugin:jobcheckbox":
                        case "com.atlassian.jirafisheyeplugin:hiddenjobswitch":
                        case "com.atlassian.jira.plugin.system.customfieldtypes:readonlyfield":
                            return false;
                    }
                    break;
                case "version":
                    if (Schema.Custom == "com.pyxis.greenhopper.jira:greenhopper-releasedmultiversionhistory")
                    {
                        return false;
                    }
                    break;
            }


            switch (schemaType)
            {
                case "option":
                case "string":
                case "number":
                case "option-with-child":
                case "timetracking":
                case "group":
                case "user":
                case "date":
                case "resolution":
                case "priority":
                case "datetime":
                case "securitylevel":
                case "version":
                case "issuelink":

                    // A field with no Operations list counts as settable; a field with a list must
                    // include "set".
                    return Operations?.Contains("set") ?? true;

                // A project-typed field is settable only as this custom field type; any other
                // project field falls through to false.
                case "project":
                    if (Schema.Custom == "com.atlassian.jira.plugin.system.customfieldtypes:project")
                    {
                        return true;
                    }

                    break;

                case "array":

                    switch (Schema.Items)
                    {
                        case "component":
                        case "user":
                        case "group":
                        case "version":
                        case "option":
                        case "string":
                            return Operations?.Contains("set") ?? true;
                    }
                    break;
            }

            return false;
        }
    }
}
