using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// A context in which a ServiceNow activities can be designed
    /// </summary>
    public class DesignContext 
    {
        readonly IServiceNowProvider _provider;
        readonly IActivityDesigner _designer;
        readonly IInputCollection _inputs;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignContext"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="designer">The designer.</param>
        /// <param name="inputs">The inputs.</param>
        public DesignContext(IServiceNowProvider provider, IActivityDesigner designer, IInputCollection inputs)
        {
            _provider = provider;
            _designer = designer;
            _inputs = inputs;
        }

        /// <summary>
        /// Configures the context for designing import set table activities.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IImportSetDesignContext WithImportSet(string name)
        {
            // The import set context adds its inputs through this instance, so they go to the same
            // designer and input collection.
            return new ImportSetDesignContext(this, _provider, name);
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IRuntimeValue GetValue(string name)
        {
            IRuntimeValue value;
            // A name missing from the collection yields the null value object instead of failing,
            // so callers need no check first.
            return _inputs.TryGetValue(name, out value) ? value : NullRuntimeValue.Instance;
        }

        /// <summary>
        /// Adds the inputs for insert.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        public void AddInputsForInsert(string tableName)
        {
            // An empty table name means nothing is chosen yet, so no inputs are added.
            if (string.IsNullOrEmpty(tableName))
                return;

            var systemTableName = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);
            // sys_id and read-only fields are left out because they cannot be set on insert.
            var tableFields = GetTableClient(systemTableName).GetFieldsForInsert().Where(x => !x.Element.Equals("sys_id") && !x.ReadOnly).ToList();
            AddFields(tableFields.Where(x => x.Mandatory));
            // Mandatory fields go first and stay required; the optional ones follow so the
            // designer lists required inputs at the top.
            AddFields(tableFields.Where(x => !x.Mandatory)).NotRequired();
        }

        /// <summary>
        /// Adds the inputs for update.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        public void AddInputsForUpdate(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
                return;

            var systemTableName = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);
            var tableFields = _provider.GetTableOrViewClient(systemTableName).GetFieldsForUpdate().Where(x => !x.Element.Equals("sys_id") && !x.ReadOnly);
            // Every updatable field is optional, since an update only sends the fields that are
            // given.
            AddFields(tableFields).NotRequired();
        }

        /// <summary>
        /// Adds the inputs for scripted web service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        public void AddInputsForScriptedWebService(string serviceName)
        {
            // An empty name means no service is chosen, so no inputs are added.
            if (string.IsNullOrEmpty(serviceName))
                return;

            var inputs = GetScriptedWebServiceInputs(serviceName);
            foreach (var input in inputs)
                AddInput(input);
        }

        /// <summary>
        /// Adds the outputs for scripted web service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        public void AddOutputsForScriptedWebService(string serviceName)
        {
            // An empty name means no service is chosen, so no outputs are added.
            if (string.IsNullOrEmpty(serviceName))
                return;

            var outputs = GetScriptedWebServiceOutputs(serviceName);
            foreach (var output in outputs)
                AddOutput(output);
        }

        /// <summary>
        /// Adds the filters for table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        public void AddFiltersForTable(string tableName)
        {
            // An empty name means no table is chosen, so no filters are added.
            if (string.IsNullOrEmpty(tableName))
                return;

            var systemTableName = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);
            var client = _provider.GetTableOrViewClient(systemTableName);
            AddFilters(client.GetFieldsForPublishing());
        }

        /// <summary>
        /// Adds the outputs for table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        public void AddOutputsForTable(string tableName)
        {
            // An empty name means no table is chosen, so no outputs are added.
            if (string.IsNullOrEmpty(tableName))
                return;

            var systemTableName = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);
            var client = _provider.GetTableOrViewClient(systemTableName);
            AddOutputs(client.GetFieldsForPublishing());
        }

        /// <summary>
        /// Gets the scripted web service inputs.
        /// </summary>
        /// <param name="webServiceName">Name of the web service.</param>
        /// <returns></returns>
        public IEnumerable<string> GetScriptedWebServiceInputs(string webServiceName)
        {
            return _provider.GetSystemWebServiceInputs(webServiceName);
        }

        /// <summary>
        /// Gets the scripted web service outputs.
        /// </summary>
        /// <param name="webServiceName">Name of the web service.</param>
        /// <returns></returns>
        public IEnumerable<string> GetScriptedWebServiceOutputs(string webServiceName)
        {
            return _provider.GetSystemWebServiceOutputs(webServiceName);
        }

        /// <summary>
        /// Adds the input.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IInputDesignContext AddInput(string name)
        {
            var input = _designer.AddInput(name);

            // A value already entered for this input becomes its default, so redesigning the
            // activity keeps what the user typed.
            var value = GetValue(name).AsString();
            input.WithDefaultValue(value);

            return new InputDesignContext(_provider, input);
        }

        /// <summary>
        /// Adds the output.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public IActivityOutput AddOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        /// <summary>
        /// Adds the fields.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public IEnumerable<IInputDesignContext> AddFields(IEnumerable<FieldInfo> fields)
        {
            // ToList runs the query at once, so every input is added now even if the result is
            // never enumerated.
            return fields.Select(x => AddInput(x.Label).WithField(x)).ToList();
        }

        /// <summary>
        /// Adds the outputs.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public void AddOutputs(IEnumerable<FieldInfo> fields)
        {
            foreach (var field in fields)
                AddOutput(field);
        }

        /// <summary>
        /// Adds the filters.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public void AddFilters(IEnumerable<FieldInfo> fields)
        {
            foreach (var field in fields)
                AddFilter(field);
        }

        /// <summary>
        /// Adds the filter.
        /// </summary>
        /// <param name="field">The field.</param>
        public void AddFilter(FieldInfo field)
        {
            // Adds the filter and takes the field's type; choice fields also get a picker of their
            // labels in sequence order.
            var filter = AddFilter(field.Label);
            filter.WithType(field.FieldType);

            if (!field.HasChoices) 
                return;

            // Choices are sorted by their sequence so the picker shows them in the platform's
            // order, not in the order they were returned.
            var choices = field.Choices.OrderBy(choice => choice.Sequence).Select(choice => choice.Label);
            filter.WithListBrowser(choices);
        }

        /// <summary>
        /// Adds the filter.
        /// </summary>
        /// <param name="name">The name.</param>
        public IActivityFilter AddFilter(string name)
        {
            return _designer.AddFilter(name);
        }

        /// <summary>
        /// Adds the corellated data.
        /// </summary>
        /// <param name="type">The type.</param>
        public void AddCorellatedData(Type type)
        {
            _designer.AddCorellatedData(type);
        }

        void AddOutput(FieldInfo field)
        {
            var output = _designer.AddOutput(field.Label);

            // Choice fields are published as strings, since the output carries the choice label
            // rather than the field's own type.
            if (field.HasChoices) 
                output.AsString();
            else
                output.WithType(field.FieldType);

            output.WithDescription(field.Hint);
        }

        /// <summary>
        /// Gets the table client.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public ITableOrViewClient GetTableClient(string name)
        {
            return _provider.GetTableOrViewClient(name);
        }
    }
}
