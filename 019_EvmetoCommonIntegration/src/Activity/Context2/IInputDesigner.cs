/*
 * Fluent contract for configuring one activity input: its type, whether it is required, its
 * allowed values, its browser kind, its default value, redesign and password protection. In
 * InputDesigner the type methods also set the default from any redesign value. Every method
 * returns the designer so that calls chain.
 */
namespace Evmeto.Common.Integration.Activity.Context2
{
    using System;
    using System.Collections.Generic;

    public interface IInputDesigner
    {
        IInputDesigner AsString();
        IInputDesigner AsByte();
        IInputDesigner AsInt16();
        IInputDesigner AsInt32();
        IInputDesigner AsInt64();
        IInputDesigner AsDecimal();
        IInputDesigner AsDouble();
        IInputDesigner AsBool();
        IInputDesigner AsDateTime();
        IInputDesigner NotRequired();
        IInputDesigner WithAllowedValues(IList<string> list);
        IInputDesigner WithListBrowser(IEnumerable<string> list);
        IInputDesigner WithEnumBrowser(Type type);
        IInputDesigner WithBoolBrowser();
        IInputDesigner WithFileBrowser();
        IInputDesigner WithFolderBrowser();
        IInputDesigner WithDateTimeBrowser();
        IInputDesigner WithDefaultValue(object defaultValue);
        IInputDesigner WithRedesign();
        IInputDesigner PasswordProtect();
    }
}
