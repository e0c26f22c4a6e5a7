/*
 * Base for the three ways of pulling values out of a text: split, regular expression and XPath.
 * Each subclass reads its pattern from the shared Output configuration. GetParser picks the
 * subclass from ParserOption, and callers then enumerate Parse for the values.
 */
using System;
using System.Collections.Generic;
using Evmeto.DataManipulation.Domain.Specification;

namespace Evmeto.DataManipulation.Domain.Parsers
{
    public abstract class OutputParser
    {
        public abstract IEnumerable<string> Parse(string text);

        protected OutputParser(Output configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Set once by the constructor; subclasses read Select and RegexOptions from it.
        /// </summary>
        protected Output Configuration { get; private set; }

        /// <summary>
        /// A ParserOption that is not Split, Regex or Xpath throws ApplicationException.
        /// </summary>
        public static OutputParser GetParser(Output configuration)
        {
            if (configuration.ParserOption == ParserOptions.Split)
                return new SplitOutputParser(configuration);

            if (configuration.ParserOption == ParserOptions.Regex)
                return new RegexOutputParser(configuration);

            if (configuration.ParserOption == ParserOptions.Xpath)
                return new XPathOutputParser(configuration);

            throw new ApplicationException("Unknown output parser");
        }
    }
}
