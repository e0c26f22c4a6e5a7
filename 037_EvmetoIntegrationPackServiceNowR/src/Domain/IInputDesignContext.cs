/*
 * Fluent builder for a single designer input: each method sets one aspect, such as a browser, a
 * default, redesign or optionality, and returns the context so calls chain, as in
 * AddInput(...).WithTableBrowser().WithRedesign().
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    public interface IInputDesignContext
    {
        IInputDesignContext WithTableBrowser();
        IInputDesignContext WithImportSetBrowser();
        IInputDesignContext WithTableOrViewBrowser();
        /// <summary>
        /// The supplied values become the choices offered, as with the sorted media types for
        /// Content Type.
        /// </summary>
        IInputDesignContext WithListBrowser(IEnumerable<object> values);
        IInputDesignContext WithRedesign();
        IInputDesignContext WithDefaultValue(object value);
        IInputDesignContext WithField(FieldInfo fieldInfo);
        IInputDesignContext NotRequired();
        IInputDesignContext WithFolderBrowser();
        IInputDesignContext WithFileBrowser();
        /// <summary>
        /// The table name scopes the picker to that table's fields.
        /// </summary>
        IInputDesignContext WithFieldBrowser(string tableName);
    }
}
