/*
 * Fluent builder for a discovery input, obtained from IDesignContext.AddDiscovery. Setters return
 * the builder for chaining, except WithOption, which moves to an IOptionBuilder.
 */
namespace Evmeto.IntegrationModule.Discovery
{
    using System;
    using System.Collections.Generic;

    public interface IDiscoveryParameterBuilder
    {
        IDiscoveryParameterBuilder IsOptional(bool value = true);

        IDiscoveryParameterBuilder WithDescription(string description);

        /// <summary>
        /// The filter argument is optional and defaults to null; WithFolderBrowser takes no
        /// argument at all.
        /// </summary>
        IDiscoveryParameterBuilder WithFileBrowser(string filter = null);

        IDiscoveryParameterBuilder WithFolderBrowser();

        IOptionBuilder WithOption(object value);

        IDiscoveryParameterBuilder WithOptions(params object[] values);

        IDiscoveryParameterBuilder WithOptions(IEnumerable<object> values);

        IDiscoveryParameterBuilder WithValue(object value);

        [Obsolete]
        IDiscoveryParameterBuilder WithValues(IEnumerable<object> values);

        [Obsolete]
        IDiscoveryParameterBuilder WithValues(params object[] values);
    }
}
