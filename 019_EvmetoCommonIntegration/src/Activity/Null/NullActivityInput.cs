/*
 * An IActivityInput that accepts every setup call, discards its argument and returns itself.
 * Fluent input definitions can therefore run against it with no effect. Its private constructor
 * leaves Instance as the only object of this type.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Collections;

namespace Evmeto.Common.Integration.Activity.Null
{
    public class NullActivityInput : IActivityInput
    {
        /// <summary>
        /// Private so that callers go through Instance.
        /// </summary>
        private NullActivityInput()
        {
        }

        public static readonly NullActivityInput Instance = new NullActivityInput();

        public IActivityInput PasswordProtect()
        {
            return this;
        }

        public IActivityInput NotRequired()
        {
            return this;
        }

        public IActivityInput WithListBrowser(IEnumerable options)
        {
            return this;
        }

        public IActivityInput WithListBrowser(params object[] options)
        {
            return this;
        }

        public IActivityInput WithEnumBrowser(Type enumType)
        {
            return this;
        }

        /// <summary>
        /// The default value is dropped. Unlike ActivityInput, nothing remembers it, so it cannot
        /// be read back.
        /// </summary>
        public IActivityInput WithDefaultValue(object defaultValue)
        {
            return this;
        }

        public IActivityInput WithFileBrowser()
        {
            return this;
        }

        public IActivityInput WithFolderBrowser()
        {
            return this;
        }

        public IActivityInput WithDateTimeBrowser()
        {
            return this;
        }

        public IActivityInput WithComputerBrowser()
        {
            return this;
        }

        public IActivityInput WithBooleanBrowser()
        {
            return this;
        }

        /// <summary>
        /// Like every other method here, this changes nothing and only keeps the chain going.
        /// </summary>
        public IActivityInput WithRedesign()
        {
            return this;
        }
    }
}
