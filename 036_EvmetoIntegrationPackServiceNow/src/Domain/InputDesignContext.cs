/*
 * Configures how one activity input appears in the designer through a chainable wrapper that
 * forwards each setting to the IActivityInput and returns itself. The browser methods query the
 * ServiceNow provider for tables, views, import sets, fields or web services, sort the names and
 * pass them on as a list browser. WithField turns field metadata into either a choice list or a
 * typed input.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class InputDesignContext : IInputDesignContext
    {
        private readonly IServiceNowProvider _provider;
        private readonly IActivityInput _activityInput;

        public InputDesignContext(IServiceNowProvider provider, IActivityInput activityInput)
        {
            _provider = provider;
            _activityInput = activityInput;
        }

        public IInputDesignContext NotRequired()
        {
            _activityInput.NotRequired();
            return this;
        }

        public IInputDesignContext WithFileBrowser()
        {
            _activityInput.WithFileBrowser();
            return this;
        }

        public IInputDesignContext WithFolderBrowser()
        {
            _activityInput.WithFolderBrowser();
            return this;
        }

        public IInputDesignContext UsingImportSets(bool value = true)
        {
            return this;
        }

        public IInputDesignContext WithTableBrowser()
        {
            var tables = _provider.GetTableDisplayNames();
            return WithListBrowser(tables.OrderBy(x => x));
        }

        public IInputDesignContext WithImportSetBrower()
        {
            var importSets = _provider.GetImportSets();
            return WithListBrowser(importSets.OrderBy(x => x));
        }

        public IInputDesignContext WithImportSetBrowser()
        {
            var importSets = _provider.GetImportSets();
            return WithListBrowser(importSets.OrderBy(x => x));
        }

        public IInputDesignContext WithTableOrViewBrowser()
        {
            // Table and view names are merged before sorting, so both kinds appear in one
            // alphabetical list.
            var values = _provider.GetTableDisplayNames().Concat(_provider.GetViewDisplayNames()).ToList();
            values.Sort();
            return WithListBrowser(values);
        }

        public IInputDesignContext WithFieldBrowser(string tableName)
        {
            // With no table chosen yet, no browser is added and the input keeps its current
            // settings.
            if (string.IsNullOrEmpty(tableName))
                return this;

            // The input holds a display name, so it is turned into the system name before asking
            // for that table's fields.
            var table = ServiceNowUtils.GetSystemNameFromDisplayName(tableName);
            // Labels are shown, not element names, and a duplicate label appears once per field
            // that has it.
            var fields = _provider.GetTableOrViewClient(table).GetFieldsForPublishing().OrderBy(x => x.Label).Select(x => x.Label);
            return WithListBrowser(fields);
        }

        public IInputDesignContext WithScriptedWebServiceBrowser()
        {
            var values = _provider.GetSystemWebServices().OrderBy(x => x.Name).Select(x => x.Name);
            return WithListBrowser(values);
        }

        public IInputDesignContext WithListBrowser(IEnumerable<object> values)
        {
            _activityInput.WithListBrowser(values);
            return this;
        }

        public IInputDesignContext WithDefaultValue(object value)
        {
            _activityInput.WithDefaultValue(value);
            return this;
        }

        public IInputDesignContext WithRedesign()
        {
            _activityInput.WithRedesign();
            return this;
        }

        public InputDesignContext WithField(FieldInfo fieldInfo)
        {
            if (fieldInfo.HasChoices)
            {
                // Choice labels are listed in their Sequence order rather than alphabetically; a
                // field with choices gets no type set.
                WithListBrowser(fieldInfo.Choices.OrderBy(choice => choice.Sequence).Select(choice => choice.Label));
            }
            else
            {
                // Without choices, the input takes the field's data type instead of a list
                // browser.
                _activityInput.WithType(fieldInfo.FieldType);
            }

            return this;
        }
    }
}
