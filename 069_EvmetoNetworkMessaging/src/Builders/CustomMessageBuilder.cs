using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   /// <summary>
   ///    Build a custom message template
   /// </summary>
   public class CustomMessageBuilder
   {
      /// <summary>
      ///    The template
      /// </summary>
      private readonly CustomMessage _template = new CustomMessage();

      /// <summary>
      ///    Builds this instance.
      /// </summary>
      /// <returns>The built template</returns>
      public CustomMessage Build()
      {
         // Returns the live template. Building twice gives the same object.
         return _template;
      }

      /// <summary>
      /// Include encoding information for the message
      /// </summary>
      /// <param name="value">The encoding.</param>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithEncoding(string value)
      {
         _template.Encoding = value;
         return this;
      }

      /// <summary>
      ///    Indents this new-lines by default in output
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithIndent()
      {
         // The bool goes through Indent, which stores Yes or No.
         _template.Indent = true;
         return this;
      }

      /// <summary>
      ///    Turns off indentation in output
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithoutIndent()
      {
         _template.Indent = false;
         return this;
      }

      /// <summary>
      ///    The output format. If this attribute is not set, the output format html is used if the root node of the source is
      ///    html, otherwise the output format xml is used. Use the method name to override the default output format
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder With(OutputMethod value)
      {
         _template.Method = value;
         return this;
      }

      /// <summary>
      ///    Omits the xml declaration from the XML output
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder OmitXmlDeclaration()
      {
         _template.OmitXmlDeclaration = true;
         return this;
      }

      /// <summary>
      /// The version of the output method. This information can be used by the processor. If this attribute is not set, 
      /// 1.0 is used for XML output, 4.0 is used for html output of the xhtml variation and 5.0 for use of the html5 output.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithVersion(string value)
      {
         _template.Version = value;
         return this;
      }

      /// <summary>
      /// CData elements provides a list of elements for which a section of a node-set must be gathered together as CDATA sections rather than normal text.
      /// </summary>
      /// <param name="value">A list of elements with a space as list separator</param>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithCDataElements(string value)
      {
         _template.CDataElements = value;
         return this;
      }

      /// <summary>
      /// Sets the content.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithContent(string value)
      {
         // Replaces any existing Body. The serializer, by contrast, appends.
         _template.Body = value;
         return this;
      }

      /// <summary>
      /// Includes a media type (also known as a MIME type) as content type information in the result
      /// </summary>
      /// <param name="value">The media type.</param>
      /// <returns>The current builder</returns>
      public CustomMessageBuilder WithMediaType(string value)
      {
         _template.MediaType = value;
         return this;
      }

      /// <summary>
      ///    Performs an implicit conversion from <see cref="CustomMessageBuilder" /> to <see cref="CustomMessage" />.
      /// </summary>
      /// <param name="builder">The builder.</param>
      /// <returns>A message template</returns>
      public static implicit operator CustomMessage(CustomMessageBuilder builder)
      {
         // Shares the template with the builder.
         return builder.Build();
      }
   }
}
