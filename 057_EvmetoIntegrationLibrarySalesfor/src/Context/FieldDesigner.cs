/*
 * Turns an object's field schema into an activity design: outputs for the fields to publish,
 * filters for the fields to filter by, and inputs for the fields to set. The static entry points
 * wrap a design context in a FieldDesigner, and the context's SchemaProvider and DataProvider are
 * asked about referenced objects and reference picklists while designing. Each field's type string
 * picks the kind of output, filter or input. IFieldSupport, a publish-all flag and a flag that
 * lets CreatedDate and LastModifiedDate be filters decide which fields take part.
 */
namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evmeto.IntegrationLibrary.Salesforce.Extensions;
    using Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Command;
    using Evmeto.IntegrationLibrary.Salesforce.Service;
    using Evmeto.IntegrationLibrary.Salesforce.Service.Data;
    using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

    public class FieldDesigner
    {
        private readonly IDesignContext _ctx;

        public FieldDesigner(IDesignContext ctx)
        {
            _ctx = ctx;
        }

        public static void DesignOutputsAndFilters(
            IDesignContext ctx,
            ObjectInfo obj,
            IFieldSupport fieldSupport,
            bool publishAllFields,
            bool includeTimestampFilters)
        {
            var designer = new FieldDesigner(ctx);
            designer.DesignOutputsAndFilters(obj, fieldSupport, publishAllFields, includeTimestampFilters);
        }

        /// <summary>
        /// Applies the same rule as DesignOutputsAndFilters, but a reference field that yields up
        /// to two outputs there gives one entry here.
        /// </summary>
        public static IList<FieldInfo> GetPublishFields(ObjectInfo obj, IFieldSupport fieldSupport, bool publishAllFields)
        {
            return obj.Fields.Where(
                    field => ShouldPublishField(field, fieldSupport, publishAllFields)).ToList();
        }

        /// <summary>
        /// Returns labels, not names, of fields that are sortable and that fieldSupport accepts for
        /// ordering.
        /// </summary>
        public static IList<string> GetOrderByFields(ObjectInfo obj, IFieldSupport fieldSupport)
        {
            return obj.Fields.Where(
                    field => ShouldOrderBy(field, fieldSupport))
                .Select(field => field.Label).ToList();
        }

        private void DesignOutputsAndFilters(ObjectInfo obj, IFieldSupport fieldSupport, bool publishAllFields, bool includeTimestampFilters)
        {
            // The record count output is designed for every object, even one with no publishable
            // fields.
            _ctx.DesignOutput("Number of Records").AsNumber();

            // One pass over the fields; each field may get an output, a filter, both, or neither.
            foreach (var field in obj.Fields)
            {
                if (ShouldPublishField(field, fieldSupport, publishAllFields))
                {
                    DesignOutput(field, obj);
                }

                if (ShouldFilterBy(field, fieldSupport, includeTimestampFilters))
                {
                    DesignFilter(field, obj);
                }
            }
        }

        private bool ShouldFilterBy(FieldInfo field, IFieldSupport fieldSupport, bool includeRecordTimestampFilters)
        {
            // Timestamp fields are left out unless the flag is set. For example, a filterable
            // CreatedDate gets no filter when the flag is off.
            return field.Filterable && fieldSupport.IsSupportedForFilter(field) && (includeRecordTimestampFilters || !IsRecordTimestampField(field));
        }

        private static bool IsRecordTimestampField(FieldInfo field)
        {
            return field.Name == "CreatedDate" || field.Name == "LastModifiedDate";
        }

        public static bool ShouldPublishField(FieldInfo field, IFieldSupport fieldSupport, bool publishAllFields)
        {
            // Without publishAllFields, only summary fields are published, and every field must
            // also pass fieldSupport's output check.
            return fieldSupport.IsSupportedForOutput(field) && (publishAllFields || IsSummaryField(field));
        }

        private static bool ShouldOrderBy(FieldInfo field, IFieldSupport fieldSupport)
        {
            return field.Sortable && fieldSupport.IsSupportedForOrderBy(field);
        }

        private void DesignOutput(FieldInfo field, ObjectInfo obj)
        {
            // A supported reference field gets outputs named after the referenced object's id and
            // name fields instead of one output under its own label.
            if (field.IsSupportedRefField())
            {
                DesignRefFieldOutputs(field, obj);
                return;
            }

            DesignOutput(field.Label, field.Type);
        }

        private void DesignRefFieldOutputs(FieldInfo field, ObjectInfo obj)
        {
            var targetObj = field.GetTargetObj();
            // refObj may be null, in which case RefOutputName falls back to the field's own label.
            var refObj = _ctx.SchemaProvider.GetObjectDetails(targetObj);

            var outputName = RefOutputIdFieldName(field, refObj);

            // verify that the ref object has a valid id (e.g Home page references)
            if (!outputName.IsNullOrEmpty())
            {
                DesignOutput(outputName, field.Type);
            }

            var picklist = GetReferencePicklist(field, obj);
            // if the reference supports a name field (e.g. account name) then design that name output too
            if (picklist != null && picklist.Items.Any())
            {
                outputName = RefOutputNameFieldName(field, refObj);
                if (!outputName.IsNullOrEmpty())
                {
                    DesignOutput(outputName, field.Type);
                }
            }
        }

        private ReferencePicklist GetReferencePicklist(FieldInfo field, ObjectInfo obj)
        {
            return _ctx.DataProvider.GetRefFieldPicklist(obj, field);
        }

        public static string RefOutputIdFieldName(FieldInfo field, ObjectInfo refObj)
        {
            return RefOutputName(field, refObj, idField: true);
        }

        public static string RefOutputNameFieldName(FieldInfo field, ObjectInfo refObj)
        {
            return RefOutputName(field, refObj, idField: false);
        }

        private static string RefOutputName(FieldInfo field, ObjectInfo refObj, bool idField)
        {
            // For example, a field labelled Owner whose target's id field is labelled User ID
            // gives "Owner (User ID)". A null refObj gives just the label. A refObj lacking the
            // wanted id or name field gives null, which callers take as "design no output".
            if (refObj == null)
            {
                return field.Label;
            }

            string refFieldLabel;
            if (idField)
            {
                var refField = refObj.GetIdField();
                if (refField == null)
                {
                    return null;
                }

                refFieldLabel = refField.Label;
            }
            else
            {
                var refField = refObj.GetNameField();
                if (refField == null)
                {
                    return null;
                }

                refFieldLabel = refField.Label;
            }

            return String.Format("{0} ({1})", field.Label, refFieldLabel);
        }

        private void DesignOutput(string name, string fieldType)
        {
            var outputDesigner = _ctx.DesignOutput(name);

            // Any type not listed, such as boolean or id, becomes a string output.
            switch (fieldType)
            {
                case "datetime":
                case "date":
                case "time":
                    outputDesigner.AsDateTime();
                    break;
                case "currency":
                case "byte":
                case "int":
                case "double":
                case "percent":
                    outputDesigner.AsNumber();
                    break;
                default:
                    outputDesigner.AsString();
                    break;
            }
        }

        private void DesignFilter(FieldInfo field, ObjectInfo obj)
        {
            var filterDesigner = _ctx.DesignFilter(field.Label);

            // String-like types are checked before the switch, so they get text relations whatever
            // their type name. A type matched by no case still gets a filter, but no relations or
            // browser are set for it here.
            if (FieldType.IsStringType(field.Type))
            {
                filterDesigner.AsString();
            }
            else
            {
                switch (field.Type)
                {
                    case "id":
                        filterDesigner.AsId();
                        break;
                    case "datetime":
                    case "date":
                    case "time":
                        filterDesigner.AsDatetime();
                        break;
                    case "boolean":
                        filterDesigner.AsBoolean();
                        break;
                    case "currency":
                    case "byte":
                    case "percent":
                    case "int":
                    case "double":
                        filterDesigner.AsNumeric();
                        break;
                    case "reference":
                        // Reference filters compare by id. A list browser is added only when the
                        // data provider returns at least one display value.
                        filterDesigner = filterDesigner.AsId();
                        var items = GetBrowserList(field, obj);
                        if (items != null && items.Count > 0)
                        {
                            filterDesigner.WithListBrowser(items);
                        }

                        break;
                    case "picklist":
                    case "combobox":
                        // Picklist and combobox filters compare as text and offer the field's
                        // picklist labels.
                        filterDesigner.AsString().WithListBrowser(field.GetPicklistLabels());
                        break;
                }
            }
        }

        private IList<string> GetBrowserList(FieldInfo field, ObjectInfo obj)
        {
            var refFieldPicklist = _ctx.DataProvider.GetRefFieldPicklist(obj, field);
            // Returns null when the data provider gives no picklist; callers check for that before
            // adding a browser.
            return refFieldPicklist?.GetItemDisplayValues();
        }

        private static bool IsSummaryField(FieldInfo field)
        {
            // Summary fields are the ones published without publishAllFields: the id, the name
            // field, external ids, unique fields, and both record timestamps.
            return field.Type == "id"
                || field.NameField
                || field.ExternalId
                || field.Unique
                || field.Name == "CreatedDate"
                || field.Name == "LastModifiedDate";
        }

        /// <summary>
        /// Designs an input under the field's label for each field that shouldDesignField accepts,
        /// passing on whether isOptionalField marks it optional.
        /// </summary>
        public static void DesignFieldInputs(IDesignContext ctx, ObjectInfo obj, Func<FieldInfo, bool> shouldDesignField, Func<FieldInfo, bool> isOptionalField)
        {
            var designer = new FieldDesigner(ctx);
            foreach (var field in obj.Fields.Where(shouldDesignField))
            {
                var input = ctx.DesignInput(field.Label);
                designer.DesignFieldInput(field, obj, input, isOptionalField.Invoke(field));
            }
        }

        public IInputDesigner DesignFieldInput(FieldInfo field, ObjectInfo obj, IInputDesigner input, bool isOptionalField)
        {
            // The order of checks decides the type: a type that IsStringType accepts takes this
            // branch even if a later branch names it. A type matched by no branch keeps the input
            // as passed in, apart from the optional flag.
            if (FieldType.IsStringType(field.Type))
            {
                input = input.AsString();
            }
            else if (field.Type == "id")
            {
                input = input.AsString();
            }
            else if (field.Type == "reference")
            {
                input = input.AsString();
                var items = GetBrowserList(field, obj);
                if (items != null && items.Count > 0)
                {
                    // The first reference item is offered as the default. With an InputDesigner,
                    // it replaces an existing value only if that value is null or not allowed.
                    input.WithListBrowser(items).WithDefaultValue(items.FirstOrDefault());
                }
            }
            else if (FieldType.IsPicklistType(field.Type))
            {
                var items = field.GetPicklistLabels();
                var defaultLabel = field.GetPicklistLabelDefault();
                input = input.AsString().WithListBrowser(items).WithDefaultValue(defaultLabel);
            }
            else if (field.Type == "datetime" || field.Type == "date" || field.Type == "time")
            {
                input = input.AsString().WithDateTimeBrowser();
            }
            else if (field.Type == "boolean")
            {
                input = input.AsBool().WithBoolBrowser();
            }
            else if (field.Type == "byte")
            {
                input = input.AsInt32();
            }
            else if (field.Type == "int")
            {
                input = input.AsInt32();
            }
            else if (field.Type == "double" || field.Type == "currency" || field.Type == "percent")
            {
                input = input.AsDouble();
            }

            // Optional inputs are marked not required after their type and default are set.
            if (input != null & isOptionalField)
            {
                input.NotRequired();
            }

            return input;
        }
    }
}
