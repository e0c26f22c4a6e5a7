/*
 * Builder for a single designer input. Each call sets one aspect, such as a browser, a default,
 * optionality or redesign on change, and returns an IInputDesignContext so calls can chain.
 * WithNamespace and WithClassName scope browsers that depend on a class.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IInputDesignContext
    {
        IInputDesignContext WithNamespace(string namespaceName);
        IInputDesignContext WithClassName(string className);
        IInputDesignContext WithNamespaceBrowser();
        IInputDesignContext WithDatasetBrowser();
        IInputDesignContext WithClassBrowser();
        IInputDesignContext WithRedesign();
        IInputDesignContext WithOptional();
        IInputDesignContext WithListBrowser(IEnumerable<object> options);
        IInputDesignContext WithBooleanBrowser();
        IInputDesignContext WithDateTimeBrowser();
        IInputDesignContext WithAttributeBrowser();
        IInputDesignContext WithDefaultValue(object value);
    }
}
