using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   /// <summary>
   ///    Build a custom path template
   /// </summary>
   public sealed class CustomQueryBuilder
   {
      /// <summary>
      ///    The template
      /// </summary>
      private readonly CustomPath _template = new CustomPath();

      /// <summary>
      ///    Builds this instance.
      /// </summary>
      /// <returns>The built template</returns>
      public CustomPath Build()
      {
         // Returns the live path template.
         return _template;
      }

      /// <summary>
      /// Sets the content.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomQueryBuilder WithContent(string value)
      {
         // Overwrites any Body set earlier.
         _template.Body = value;
         return this;
      }

      /// <summary>
      ///    Performs an implicit conversion from <see cref="CustomQueryBuilder" /> to <see cref="CustomPath" />.
      /// </summary>
      /// <param name="builder">The builder.</param>
      /// <returns>A path template</returns>
      public static implicit operator CustomPath(CustomQueryBuilder builder)
      {
         // Shares the template with the builder.
         return builder.Build();
      }
   }
}
