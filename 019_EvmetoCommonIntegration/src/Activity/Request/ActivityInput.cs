/*
 * Wraps another IActivityInput and forwards each setup call to it. Each method returns this
 * wrapper rather than the inner object's result, so chained calls keep going through the wrapper.
 * The last default value set is stored, so it can be read back through DefaultValue. Both
 * WithDefaultValue and the DefaultValue setter end up in the same setter, so the stored value and
 * the forwarded one stay in step.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class ActivityInput : IActivityInput
    {
        /// <summary>
        /// The input every call is forwarded to. Its return values are ignored.
        /// </summary>
        private readonly IActivityInput _adaptee;
        /// <summary>
        /// The last default value set through this wrapper. It stays null until one is set.
        /// </summary>
        private object _defaultValue;

        public ActivityInput(IActivityInput adaptee)
        {
            _adaptee = adaptee;
        }

        public object DefaultValue
        {
            get { return _defaultValue; }
            // Stores the value first, then passes it on. Reading DefaultValue afterwards returns
            // what was last set, whatever the inner input does with it.
            set
            {
                _defaultValue = value;
                _adaptee.WithDefaultValue(value);
            }
        }

        public IActivityInput PasswordProtect()
        {
            _adaptee.PasswordProtect();
            // Returning this rather than the inner object's result keeps later chained calls on
            // the wrapper, so their default values are still recorded.
            return this;
        }

        public IActivityInput NotRequired()
        {
            _adaptee.NotRequired();
            return this;
        }

        public IActivityInput WithListBrowser(IEnumerable options)
        {
            _adaptee.WithListBrowser(options);
            return this;
        }

        public IActivityInput WithListBrowser(params object[] options)
        {
            // Without the cast, the array would bind to the params overload. The cast sends it to
            // the inner input's IEnumerable overload instead.
            _adaptee.WithListBrowser((IEnumerable)options);
            return this;
        }

        public IActivityInput WithEnumBrowser(Type enumType)
        {
            _adaptee.WithEnumBrowser(enumType);
            return this;
        }

        public IActivityInput WithDefaultValue(object defaultValue)
        {
            // Goes through the property setter so the default is both stored and forwarded.
            DefaultValue = defaultValue;
            return this;
        }

        public IActivityInput WithFileBrowser()
        {
            _adaptee.WithFileBrowser();
            return this;
        }

        public IActivityInput WithFolderBrowser()
        {
            _adaptee.WithFolderBrowser();
            return this;
        }

        public IActivityInput WithDateTimeBrowser()
        {
            _adaptee.WithDateTimeBrowser();
            return this;
        }

        public IActivityInput WithComputerBrowser()
        {
            _adaptee.WithComputerBrowser();
            return this;
        }

        public IActivityInput WithBooleanBrowser()
        {
            _adaptee.WithBooleanBrowser();
            return this;
        }

        public IActivityInput WithRedesign()
        {
            _adaptee.WithRedesign();
            return this;
        }
    }
}
