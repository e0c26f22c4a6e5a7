/*
 * Fluent builder for one activity input. As* calls choose the value type; With* calls add
 * browsers, defaults, allowed values or redesign; NotRequired and PasswordProtect change how the
 * input is entered.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Ivanti.Context
{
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

        /// <summary>
        /// Applied to the relationship selector, whose chosen value decides which further inputs
        /// and outputs that designer adds.
        /// </summary>
        IInputDesigner WithRedesign();

        IInputDesigner PasswordProtect();
    }
}
