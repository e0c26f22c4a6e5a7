/*
 * Builds an activity's design-time inputs, filters and outputs from the field list that the
 * explorer returns for a ServiceNow table. Each public table method quietly skips a null or empty
 * table name, parses the name, filters the fields, and hands them to AddFields, AddFilters or
 * AddOutputs. Every input it creates takes its default from the current input collection, so
 * values the user has already entered survive a rebuild of the designer. The designer, the input
 * collection and the explorer are shared by every call, and WithImportSet passes this context and
 * the explorer on to an import-set designer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Data;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    /// <summary>
    /// Provides designers for inputs and outputs, and gives the activity designer access to the current state of the input fields.
    /// </summary>
    public class DesignContext
    {
        private readonly IActivityDesigner _designer;
        private readonly IInputCollection _inputs;
        private readonly IServiceNowExplorer _explorer;

        public DesignContext(IActivityDesigner designer, IInputCollection inputs, IServiceNowExplorer explorer)
        {
            _designer = designer;
            _inputs = inputs;
            _explorer = explorer;
        }

        /// <summary>
        ///  Creates a designer which allows the user to add input fields with the context of the specified table.
        /// </summary>
        public ImportSetDesignContext WithImportSet(string importSetTable)
        {
            return new ImportSetDesignContext(this, _explorer, importSetTable);
        }

        /// <summary>
        /// Gets the current value of an input field.
        /// </summary>
        public IRuntimeValue GetValue(string name)
        {
            IRuntimeValue value;
            // An absent name gives NullRuntimeValue.Instance rather than null, so callers such as
            // AddInput can call AsString on the result without a null check.
            return _inputs.TryGetValue(name, out value) ? value : NullRuntimeValue.Instance;
        }

        public void AddInputsForInsert(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                return;
            }

            var table = tableName.ParseTableName();
            // sys_id and read-only fields are left out, so only fields the user can write become
            // inputs; ToList keeps the field list from being enumerated twice.
            var editableFields = _explorer.ListFields(table).Where(x => !x.Element.Equals("sys_id") && !x.ReadOnly).ToList();

            // Mandatory fields are added before optional ones, so required inputs are listed first
            // in the designer.
            AddFields(editableFields.Where(x => x.Mandatory));

            // Only the optional group is marked not required; the mandatory inputs keep the
            // designer's default.
            AddFields(editableFields.Where(x => !x.Mandatory))
                .NotRequired();
        }

        public void AddInputsForUpdate(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                return;
            }

            var table = tableName.ParseTableName();
            var editableFields = _explorer.ListFields(table).Where(x => !x.Element.Equals("sys_id") && !x.ReadOnly);

            // On update every editable field is optional, including mandatory ones, so the user
            // supplies only the fields that change.
            AddFields(editableFields)
                .NotRequired();
        }

        public void AddFiltersForTable(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                return;
            }

            var table = tableName.ParseTableName();
            AddFilters(_explorer.ListFields(table));
        }

        public void AddFiltersForMonitor(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                return;
            }

            var table = tableName.ParseTableName();
            // The monitor variant leaves out the created and updated timestamp fields as filters.
            AddFilters(_explorer.ListFields(table), forMonitor: true);
        }

        public void AddOutputsForTable(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                return;
            }

            var table = tableName.ParseTableName();
            // Encrypted fields are not exposed as outputs.
            AddOutputs(_explorer.ListFields(table).Where(x => !x.FieldType.IsEncrypted));
        }

        /// <summary>
        /// Adds an input to the activity, and initializes the default value based on the current input field collection.
        /// </summary>
        public IInputDesignContext AddInput(string name)
        {
            IActivityInput input = _designer.AddInput(name);

            // The default is the input's current value as a string; a missing input gives
            // NullRuntimeValue's string form.
            string value = GetValue(name).AsString();
            input.WithDefaultValue(value);

            return new InputDesignContext(_explorer, input);
        }

        public IActivityOutput AddOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        /// <summary>
        /// Generates the input tasks for a collection of fields.
        /// </summary>
        public IEnumerable<IInputDesignContext> AddFields(IEnumerable<FieldInfo> fields)
        {
            // ToList runs the Select at once, so every input is added to the designer here rather
            // than only when a caller enumerates the result.
            return fields.Select(x => AddInput(x.Label).WithField(x)).ToList();
        }
        
        private void AddOutputs(IEnumerable<FieldInfo> fields)
        {
            foreach (FieldInfo field in fields)
            {
                AddOutput(field);
            }
        }

        private void AddFilters(IEnumerable<FieldInfo> fields, bool forMonitor = false)
        {
            foreach (FieldInfo field in fields)
            {
                // forMonitor is set only by AddFiltersForMonitor, so these two timestamp fields
                // are skipped only there.
                if (forMonitor && (field.Element == "sys_created_on" || field.Element == "sys_updated_on"))
                {
                    continue;
                }
                
                AddFilter(field);
            }
        }

        private void AddFilter(FieldInfo field)
        {
            IActivityFilter filter = AddFilter(field.Label);
            // WithType first picks the relations allowed for the field type; choice fields then
            // also get a list browser.
            filter.WithType(field.FieldType);

            if (field.HasChoices)
            {
                // Choice labels are sorted by Sequence, so the browser shows them in ServiceNow's
                // order and not alphabetically.
                filter.WithListBrowser(field.Choices.OrderBy(choice => choice.Sequence).Select(choice => choice.Label));
            }
        }
        
        private IActivityFilter AddFilter(string name)
        {
            return _designer.AddFilter(name);
        }
        
        private void AddCorellatedData(Type type)
        {
            _designer.AddCorellatedData(type);
        }
        
        private void AddOutput(FieldInfo field)
        {
            IActivityOutput output = _designer.AddOutput(field.Label);
            
            // A choice field is published as a string no matter what its underlying type is.
            if (field.HasChoices)
            {
                output.AsString();
            }
            else
            {
                output.WithType(field.FieldType);
            }

            output.WithDescription(field.Hint);
        }
    }
}
