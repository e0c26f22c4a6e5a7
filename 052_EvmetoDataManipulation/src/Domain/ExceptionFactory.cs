/*
 * Builds, without throwing, the exceptions that the data manipulation code raises. Each one
 * carries a fixed message that embeds the given field, parameter or input name, so callers write
 * throw ExceptionFactory.X(...), as TextWriter does for a missing mandatory input.
 */
using System;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DataManipulation.Domain
{
    public static class ExceptionFactory
    {
        public static Exception EmptyConfigurationFieldException(string name) =>
            new ConnectionException("You must specify a value for the '" + name + "' field in your connection.");

        public static Exception NoParseTextSpecificationFoundException() =>
            new InvalidOperationException("ConfigurationXml contains no <ParseText> elements.");

        public static Exception SpecifyConfigurationNameParameterException() =>
            new InvalidOperationException("ConfigurationXml contains multiple <ParseText> elements. Select a <ParseText> element by specifying the ConfigurationName parameter.");

        public static Exception ConfigurationXmlDoesNotContainParseTextSpecificationException(string name) =>
            new InvalidOperationException("ConfigurationXml does not contain a <ParseText> element with the name: " + name + ".");

        public static Exception ConfigurationXmlDoesNotContainComposeTextSpecificationException(string name) =>
            new InvalidOperationException("ConfigurationXml does not contain a <ComposeText> element with the name: " + name + ".");

        /// <summary>
        /// Returns DiscoveryException rather than Exception, so a caller gets the concrete type
        /// without a cast; EmptyComposeConfigurationException relies on this to return the same
        /// type.
        /// </summary>
        public static DiscoveryException EmptyConnectionFieldException(string name) =>
            new DiscoveryException("Design error. You must provide a value for the configuration field '" + name + "'");

        public static DiscoveryException EmptyParameterException(string name) =>
            new DiscoveryException("You must provide a value for the required parameter '" + name + "'");

        /// <summary>
        /// TextWriter passes the input's InternalId here, so the message shows the input's name
        /// when it has one and its id otherwise.
        /// </summary>
        public static Exception InputIsMandatory(string name) =>
            new InvalidOperationException("The input '" + name + "' is mandatory but no value was provided.");

        public static DiscoveryException EmptyComposeConfigurationException() =>
            EmptyParameterException("Compose Configuration");
    }
}
