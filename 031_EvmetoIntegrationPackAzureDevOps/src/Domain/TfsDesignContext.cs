/*
 * Builds an activity's inputs, outputs and filters from the field metadata of a Team Foundation
 * collection. Callers first set Collection, and for create and update also Project and
 * WorkItemType, through the fluent With setters. They then call one of the builder methods.
 * WithInputsForCreate and WithInputsForUpdate turn the editable fields of one work item type into
 * inputs. WithFiltersForGet turns every field definition in the collection into an output and, for
 * queryable fields, a filter. All metadata comes from the TFS client, and every declaration goes
 * to the wrapped activity designer.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    public class TfsDesignContext : ITfsDesignContext
    {
        /// <summary>
        /// Receives every input, output and filter this context declares.
        /// </summary>
        private readonly IActivityDesigner _activityDesigner;
        /// <summary>
        /// Supplies field collections, field definitions, allowed values and the area and iteration
        /// names that the builder methods need.
        /// </summary>
        private readonly ITfsClient _tfsClient;

        public string Collection { get; set; }
        public string Project { get; set; }
        public string WorkItemType { get; set; }

        public TfsDesignContext(IActivityDesigner activityDesigner, 
                                ITfsClient tfsClient)
        {
            _activityDesigner = activityDesigner;
            _tfsClient = tfsClient;
        }

        /// <summary>
        /// The three setters only store a value and return this, so calls can be chained; nothing
        /// is checked until a builder method uses the values.
        /// </summary>
        public ITfsDesignContext WithCollection(string collection)
        {
            Collection = collection;
            return this;
        }

        public ITfsDesignContext WithProject(string project)
        {
            Project = project;
            return this;
        }
            
        public ITfsDesignContext WithWorkItemType(string workItemType)
        {
            WorkItemType = workItemType;
            return this;
        }

        /// <summary>
        /// Fields that pass CanCreate become inputs, optional unless IsFieldRequired says
        /// otherwise, with list or date browsers added by AddBrowsers.
        /// </summary>
        public ITfsDesignContext WithInputsForCreate()
        {
            var workItemFields = _tfsClient.GetWorkItemFieldCollection(Collection, Project, WorkItemType);
            
            foreach (Field field in workItemFields)
            {
                if (!CanCreate(field))
                    continue;

                var input = AddInput(field);

                if (!IsFieldRequired(field))
                    input.NotRequired();

                AddBrowsers(field, input);
            }

            return this;
        }

        private static bool CanCreate(Field field)
        {
            // Remove Created Date from list, cannot be set
            if (field.Name.Equals("Created Date", System.StringComparison.OrdinalIgnoreCase))
                return false;

            // Remove Changed Date from list, cannot be set
            if (field.Name.Equals("Changed Date", System.StringComparison.OrdinalIgnoreCase))
                return false;

            // After the two named exclusions, only fields that are not computed and are editable
            // are kept.
            return (!field.IsComputed) && field.IsEditable;
        }

        /// <summary>
        /// Uses the same scheme as create, but also excludes Created By, and every input is
        /// optional, so an update changes only the fields that are supplied.
        /// </summary>
        public ITfsDesignContext WithInputsForUpdate()
        {
            var workItemFields = _tfsClient.GetWorkItemFieldCollection(Collection, Project, WorkItemType);
            
            foreach (Field field in workItemFields)
            {
                if (!CanUpdate(field))
                    continue;

                var input = AddInput(field);
                input.NotRequired();

                AddBrowsers(field, input);
            }

            return this;
        }

        private static bool CanUpdate(Field field)
        {
            // Remove Created Date from list, cannot be set
            if (field.Name.Equals("Created Date", System.StringComparison.OrdinalIgnoreCase))
                return false;

            // Remove Created By from list, cannot be set
            if (field.Name.Equals("Created By", System.StringComparison.OrdinalIgnoreCase))
                return false;

            // Remove Changed Date from list, cannot be set
            if (field.Name.Equals("Changed Date", System.StringComparison.OrdinalIgnoreCase))
                return false;

            return (!field.IsComputed) && field.IsEditable;
        }

        /// <summary>
        /// Works on the collection's field definitions rather than on one work item type's fields,
        /// so only Collection needs to be set before this call.
        /// </summary>
        public ITfsDesignContext WithFiltersForGet()
        {
            // Include system fields
            var fields = _tfsClient.GetAllWorkItemFieldDefinitionCollection(Collection);

            foreach (FieldDefinition field in fields)
            {
                // Every definition gets an output, whether it can be queried or not. Integer and
                // Double become numbers, DateTime becomes a date, and any other type becomes a
                // string.
                var output = _activityDesigner.AddOutput(RenameField(field));

                switch (field.FieldType)
                {
                    case (FieldType.DateTime):
                        output.AsDateTime();
                        break;
                    case (FieldType.Integer):
                    case (FieldType.Double):
                        output.AsNumber();
                        break;
                    default:
                        output.AsString();
                        break;
                }


                //https://docs.microsoft.com/en-gb/vsts/integrate/concepts/define-work-item-field
                //Fields that can be used in queries
                if (field.IsQueryable)
                {
                    // The filter uses the same renamed field name as its output, so ID appears as
                    // Work Item Id in both places.
                    var filter = _activityDesigner.AddFilter(RenameField(field));

                    // An allowed-values list, when present, is offered as a list browser on the
                    // filter.
                    if (field.AllowedValues.Count > 0)
                        filter.WithListBrowser(field.AllowedValues);

                    if (field.SystemType == typeof(System.DateTime))
                        filter.WithDateTimeBrowser();

                    // The relations depend on the field type. For example, an Integer field allows
                    // equal, not equal and the four ordering comparisons, while Html and History
                    // allow only contains and does-not-contain.
                    switch (field.FieldType)
                    {
                        case (FieldType.TreePath):
                        case (FieldType.Guid):
                            filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);
                            break;
                        case (FieldType.Boolean):
                            filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo);
                            filter.WithBooleanBrowser();
                            break;
                        case (FieldType.DateTime):
                            filter.WithRelations(Relation.After | Relation.Before);
                            break;
                        case (FieldType.Integer):
                        case (FieldType.Double):
                            filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.LessThan | Relation.LessThanOrEqualTo | Relation.GreaterThan | Relation.GreaterThanOrEqualTo);
                            break;
                        case (FieldType.String):
                        case (FieldType.PlainText):
                            filter.WithRelations(Relation.EqualTo | Relation.NotEqualTo | Relation.Contains | Relation.DoesNotContain);
                            break;
                        case (FieldType.Html):
                        case (FieldType.History):
                            filter.WithRelations(Relation.Contains | Relation.DoesNotContain);
                            break;
                        // Any other field type gets a filter with no relations set here.
                        default:
                            break;
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Only the field named ID is renamed, to Work Item Id; every other name passes through
        /// unchanged.
        /// </summary>
        private string RenameField(FieldDefinition field)
        {
            if (field.Name == "ID")
                return "Work Item Id";

            return field.Name;
        }


        /// <summary>
        /// Iteration ID and Area ID are never required, because they are shown as path inputs named
        /// Iteration and Area.
        /// </summary>
        private bool IsFieldRequired(Field field)
        {
            if (field.Name == "Iteration ID" || field.Name == "Area ID")
                return false;

            return field.IsRequired;
        }

        /// <summary>
        /// Iteration ID and Area ID become inputs named Iteration and Area; every other field keeps
        /// its own name.
        /// </summary>
        private IActivityInput AddInput(Field field)
        {
            //Special case for Iteration and Area Path, which return nodes rather than paths from the API
            if (field.Name == "Iteration ID")
                return _activityDesigner.AddInput("Iteration");

            if (field.Name == "Area ID")
                return _activityDesigner.AddInput("Area");

            return _activityDesigner.AddInput(field.Name);
        }

        /// <summary>
        /// An allowed-values list takes priority. The iteration and area lists are used only when
        /// the field has no such list, and a null list from the client adds no browser.
        /// </summary>
        private void AddBrowsers(Field field, IActivityInput input)
        {
            if (field.HasAllowedValuesList)
            {
                var allowedValues = _tfsClient.GetAllowedValues(Collection, field.Name);

                if (allowedValues != null)
                    input.WithListBrowser(allowedValues);
            }
            else if (field.Name == "Iteration ID")
            {
                // HACK: get the list of iteration paths instead
                IEnumerable<string> values = _tfsClient.GetIterationNames(Collection, Project);
                input.WithListBrowser(values);
            }
            else if (field.Name == "Area ID")
            {
                // HACK: get the list of area paths instead
                IEnumerable<string> values = _tfsClient.GetAreaNames(Collection, Project);
                input.WithListBrowser(values);
            }

            // The date-time browser is checked separately from the list branches, so a date field
            // can get both.
            if (field.FieldDefinition.SystemType == typeof(System.DateTime))
                input.WithDateTimeBrowser();
        }
    }
}
