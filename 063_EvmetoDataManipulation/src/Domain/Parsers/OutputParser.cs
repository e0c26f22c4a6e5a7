/*
 * Base for parsers that turn text into a sequence of strings according to an Output configuration,
 * with a factory that picks the concrete parser. Subclasses read Select and related settings from
 * the protected Configuration, which is set at construction.
 */
using System;
using System.Collections.Generic;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public abstract class OutputParser
    {
        protected OutputParser(Output configuration)
        {
            Configuration = configuration;
        }

        protected Output Configuration { get; private set; }

        public abstract IEnumerable<string> Parse(string text);

        public static OutputParser GetParser(Output configuration)
        {
            if (configuration.ParserOption == ParserOptions.Split)
            {
                return new SplitOutputParser(configuration);
            }

            if (configuration.ParserOption == ParserOptions.Regex)
            {
                return new RegexOutputParser(configuration);
            }

            if (configuration.ParserOption == ParserOptions.Xpath)
            {
                return new XPathOutputParser(configuration);
            }
            
            // Any ParserOption other than Split, Regex or Xpath ends here.
            throw new ApplicationException("Unknown output parser");
        }
    }
}
