/*
 * Fluent builder for one designer input. Each method returns a context, so settings such as a
 * browser, the redesign flag, a default value or optional status can be chained after AddInput.
 * WithField returns the concrete InputDesignContext rather than the interface.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Domain;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public interface IInputDesignContext
    {
        IInputDesignContext WithTableBrowser();
        IInputDesignContext WithImportSetBrowser();
        IInputDesignContext WithTableOrViewBrowser();
        IInputDesignContext WithScriptedWebServiceBrowser();
        IInputDesignContext WithListBrowser(IEnumerable<object> values);
        IInputDesignContext WithRedesign();
        IInputDesignContext WithDefaultValue(object value);
        InputDesignContext WithField(FieldInfo fieldInfo);

        IInputDesignContext NotRequired();

        IInputDesignContext WithFolderBrowser();

        IInputDesignContext WithFileBrowser();

        IInputDesignContext WithFieldBrowser(string tableName);

        IInputDesignContext UsingImportSets(bool value = true);

        IInputDesignContext WithImportSetBrower();
    }
}
