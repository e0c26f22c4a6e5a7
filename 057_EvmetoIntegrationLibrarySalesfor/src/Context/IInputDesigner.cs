/*
 * Fluent builder for a single input. Each call returns the designer, so the value type, whether it
 * is required, the browser kind, allowed and default values, redesign and password masking can be
 * chained on one DesignInput result.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Salesforce.Ip.Common.Context
{
    public interface IInputDesigner
    {
        IInputDesigner AsString();
        IInputDesigner AsInt32();
        IInputDesigner AsInt64();
        IInputDesigner AsDouble();
        IInputDesigner AsBool();
        IInputDesigner NotRequired();
        IInputDesigner WithAllowedValues(IList<String> list);
        IInputDesigner WithListBrowser(IEnumerable<string> list);
        IInputDesigner WithEnumBrowser(Type type);
        IInputDesigner WithBoolBrowser();
        IInputDesigner WithFileBrowser();
        IInputDesigner WithFolderBrowser();
        IInputDesigner WithDateTimeBrowser();
        IInputDesigner WithDefaultValue(Object defaultValue);
        IInputDesigner WithRedesign();
        IInputDesigner PasswordProtect();
    }
}
