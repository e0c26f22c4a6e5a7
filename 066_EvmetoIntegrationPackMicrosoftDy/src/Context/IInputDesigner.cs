using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Microsoft.Dynamics.Context
{
    /// <summary>
    /// Capture designer configuration of how input will be presented to the designer.
    /// </summary>
    public interface IInputDesigner
    {
        /// <summary>
        /// The As methods set the value type the input is presented as.
        /// </summary>
        IInputDesigner AsString();
        IInputDesigner AsInt32();
        IInputDesigner AsInt64();
        IInputDesigner AsDecimal();
        IInputDesigner AsDouble();
        IInputDesigner AsBool();

        /// <summary>
        /// Inputs are required unless this is called.
        /// </summary>
        IInputDesigner NotRequired();

        /// <summary>
        /// This input will have a dropdown of specified options.
        /// </summary>
        IInputDesigner WithAllowedValues(IList<string> list);

        /// <summary>
        /// This input will have a dropdown of specified options available in the designer, but does NOT restrict the input to those options alone.
        /// </summary>
        /// <param name="list">
        /// Values to add to the dropdown list.
        /// </param>
        IInputDesigner WithListBrowser(IEnumerable<string> list);

        /// <summary>
        /// This input will have a dropdown of options based on the provides enum type.
        /// The names used verbatim, without splitting words.
        /// </summary>
        /// <param name="type">
        /// The enum type to get allowed values from.
        /// </param>
        IInputDesigner WithEnumBrowser(Type type);

        /// <summary>
        /// This input will have a True/False dropdown presented to the user in the designer.
        /// </summary>
        IInputDesigner WithBoolBrowser();
        /// <summary>
        /// The Browser methods only change how the designer offers a value to pick.
        /// </summary>
        IInputDesigner WithFileBrowser();
        IInputDesigner WithFolderBrowser();
        IInputDesigner WithDateTimeBrowser();

        /// <summary>
        /// This input will be set to the default value provided.
        /// </summary>
        IInputDesigner WithDefaultValue(object defaultValue);

        /// <summary>
        /// Causes a redeisn in the designer when this input is changed.
        /// </summary>
        IInputDesigner WithRedesign();

        /// <summary>
        /// The input value will be shown as password protected (different to masked input).
        /// </summary>
        IInputDesigner PasswordProtect();
    }
}
