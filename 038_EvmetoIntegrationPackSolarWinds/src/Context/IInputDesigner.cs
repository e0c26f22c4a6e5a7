/*
 * Fluent builder for one designer input, in which every method returns an IInputDesigner so calls
 * chain, for example DesignInput(name).AsInt32().NotRequired().WithDefaultValue(30). The As
 * methods pick the value type, the With methods attach a browser, allowed values or a default, and
 * PasswordProtect marks the input as protected.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    public interface IInputDesigner
    {
        IInputDesigner AsString();

        IInputDesigner AsInt32();

        IInputDesigner AsInt64();

        IInputDesigner AsDecimal();

        IInputDesigner AsDouble();

        IInputDesigner AsBool();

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
