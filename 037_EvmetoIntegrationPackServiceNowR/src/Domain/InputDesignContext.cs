/*
 * Adapts the Orchestrator activity input to a fluent design interface. Every method applies one
 * setting to the wrapped IActivityInput and returns the same context, so callers can chain
 * settings on a single input. The table, import-set and table-or-view browsers ask the ServiceNow
 * explorer for names and pass them to the list browser in sorted order. The field browser does the
 * same with the field labels of one table. WithField chooses between a list of choice labels and a
 * typed input, depending on whether the field defines choices.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationPack.ServiceNow.Rest.Extensions;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public class InputDesignContext : IInputDesignContext
    {
        private readonly IServiceNowExplorer _explorer;
        private readonly IActivityInput _activityInput;

        public InputDesignContext(IServiceNowExplorer explorer, IActivityInput activityInput)
        {
            _explorer = explorer;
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

        public IInputDesignContext WithTableBrowser()
        {
            var tables = _explorer.ListTableNames();

            return WithListBrowser(tables.OrderBy(x => x));
        }

        public IInputDesignContext WithImportSetBrowser()
        {
            var tables = _explorer.ListImportSetTableNames();

            return WithListBrowser(tables.OrderBy(x => x));
        }

        public IInputDesignContext WithTableOrViewBrowser()
        {
            var tables = _explorer.ListTableAndViewNames();

            return WithListBrowser(tables.OrderBy(x => x));
        }

        public IInputDesignContext WithFieldBrowser(string tableName)
        {
            // A null or empty table name leaves the input without a browser and makes no explorer
            // call.
            if (string.IsNullOrEmpty(tableName))
            {
                return this;
            }

            // The raw name goes through ParseTableName before the lookup. The user picks from
            // field labels, not element names, and those labels are sorted alphabetically.
            var parsedTableName = ServiceNowUtils.ParseTableName(tableName);
            var fields = _explorer.ListFields(parsedTableName)
                                 .OrderBy(x => x.Label)
                                 .Select(x => x.Label);
            

            return WithListBrowser(fields);
        }

        public IInputDesignContext WithListBrowser(IEnumerable<object> values)
        {
            // IEnumerable<object> already implements IEnumerable, so this cast yields null only
            // when values itself is null.
            _activityInput.WithListBrowser(values as IEnumerable);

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
            // Choice fields become a list of choice labels in Sequence order. For example, labels
            // High (sequence 2) and Low (sequence 1) are shown as Low, then High. Other fields get
            // their input type from FieldType instead.
            if(fieldInfo.HasChoices)
            {
                WithListBrowser(fieldInfo.Choices.OrderBy(choice => choice.Sequence)
                                                 .Select(choice => choice.Label));
            }
            else
            {
                _activityInput.WithType(fieldInfo.FieldType);
            }

            return this;
        }

        /// <summary>
        /// Callers holding an IInputDesignContext reach this explicit implementation, which has the
        /// same body as the public WithField but returns the interface type.
        /// </summary>
        IInputDesignContext IInputDesignContext.WithField(FieldInfo fieldInfo)
        {
            if (fieldInfo.HasChoices)
            {
                WithListBrowser(fieldInfo.Choices.OrderBy(choice => choice.Sequence)
                                                 .Select(choice => choice.Label));
            }
            else
            {
                _activityInput.WithType(fieldInfo.FieldType);
            }

            return this;
        }
    }
}
