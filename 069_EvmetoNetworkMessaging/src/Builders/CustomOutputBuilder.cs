using System.Text.RegularExpressions;
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   /// <summary>
   ///    Build an output definition
   /// </summary>
   public class CustomOutputBuilder
   {
      /// <summary>
      ///    The output
      /// </summary>
      private readonly CustomOutput _configuration;

      /// <summary>
      ///    Initializes a new instance of the <see cref="CustomOutputBuilder" /> class.
      /// </summary>
      /// <param name="id">The configuration id.</param>
      public CustomOutputBuilder(string id)
      {
         // The id becomes the output's name attribute.
         _configuration = new CustomOutput
                           {
                              Name = id
                           };
      }

      /// <summary>
      ///    Withes the description.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithDescription(string value)
      {
         _configuration.Description = value;
         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder With(OutputStyle value)
      {
         _configuration.Style = value;
         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder With(ParserStyle value)
      {
         _configuration.Parser = value;
         return this;
      }

      /// <summary>
      ///    Includes filter values for correlation
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithFiltering()
      {
         // Filtering is already on by default, so this only restores it.
         _configuration.Filtered = YesNoType.Yes;
         return this;
      }

      /// <summary>
      ///    Withes the regex.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithRegex(string value)
      {
         // Sets the parser and the select text together. Calling With(ParserStyle) afterwards can
         // leave an expression that does not match the parser.
         return With(ParserStyle.Regex)
            .WithSelect(value);
      }

      /// <summary>
      ///    Withes the options.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder With(RegexOptions value)
      {
         // Flags replace any earlier value rather than being combined with it.
         _configuration.RegexOptions = value;
         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithXPath(string value)
      {
         // XPath is already the default parser. This mainly sets the expression.
         return With(ParserStyle.Xpath)
            .WithSelect(value);
      }

      /// <summary>
      ///    Sets the select expression
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithSelect(string value)
      {
         // Stored as the element's text content in XML.
         _configuration.Select = value;
         return this;
      }

      /// <summary>
      ///    Includes the value for correlation
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithCorrelation()
      {
         _configuration.Correlated = YesNoType.Yes;
         return this;
      }

      /// <summary>
      ///    Excludes the value from correlation
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithoutCorrelation()
      {
         _configuration.Correlated = YesNoType.No;
         return this;
      }

      /// <summary>
      ///    Withes the values.
      /// </summary>
      /// <param name="values">The values.</param>
      /// <returns>The current builder</returns>
      public CustomOutputBuilder WithValues(string values)
      {
         // Name of a value set defined on the owning request or monitor.
         _configuration.Values = values;

         return this;
      }

      /// <summary>
      ///    Builds this instance.
      /// </summary>
      /// <returns>The built output</returns>
      public CustomOutput Build()
      {
         return _configuration;
      }

      /// <summary>
      ///    Performs an implicit conversion from <see cref="CustomOutputBuilder" /> to <see cref="CustomOutput" />.
      /// </summary>
      /// <param name="builder">The builder.</param>
      /// <returns>An output definition</returns>
      public static implicit operator CustomOutput(CustomOutputBuilder builder)
      {
         // Shares the live output object with the builder.
         return builder.Build();
      }
   }
}
