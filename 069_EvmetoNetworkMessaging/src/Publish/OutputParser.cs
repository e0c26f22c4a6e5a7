/*
 * Base class for parsers that turn response text into a sequence of strings. It holds the output
 * configuration for subclasses, and GetParser picks the regex or XPath subclass from the Parser
 * style.
 */
using System;
using System.Collections.Generic;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Publish
{
    public abstract class OutputParser
    {
        protected Configuration.CustomOutput Configuration { get; private set; }

        protected OutputParser(Configuration.CustomOutput configuration)
        {
            Configuration = configuration;
        }

        public abstract IEnumerable<string> Parse(string text);

        public static OutputParser GetParser(Configuration.CustomOutput configuration)
        {
            if (configuration.Parser == ParserStyle.Regex)
            {
                return new RegexOutputParser(configuration);
            }

            // Any style other than Regex or Xpath throws ApplicationException.
            if (configuration.Parser != ParserStyle.Xpath)
            {
                throw new ApplicationException("Unknown output parser");
            }

            return new XPathOutputParser(configuration);
        }
    }
}
