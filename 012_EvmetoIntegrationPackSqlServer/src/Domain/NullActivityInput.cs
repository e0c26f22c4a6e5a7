/*
 * An IActivityInput that registers nothing. Every configuration method returns the same instance,
 * so a fluent chain can keep going with no effect.
 */
using System.Collections;
using System.Linq;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    using Microsoft.SystemCenter.Orchestrator.Integration;

    public class NullActivityInput : IActivityInput
    {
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
            // The options are still enumerated and the list is discarded, so a lazy sequence is
            // evaluated and a null argument throws ArgumentNullException.
            options.Cast<object>().ToList();
            return this;
        }

        public IActivityInput WithListBrowser(params object[] options)
        {
            return this;
        }

        public IActivityInput WithEnumBrowser(System.Type enumType)
        {
            return this;
        }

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

        public IActivityInput WithRedesign()
        {
            return this;
        }
    }
}
