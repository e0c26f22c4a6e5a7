using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   /// <summary>
   ///    Build an input definition
   /// </summary>
   public class CustomInputBuilder
   {
      /// <summary>
      ///    The input
      /// </summary>
      private readonly CustomInput _configuration;

      /// <summary>
      ///    Initializes a new instance of the <see cref="CustomInputBuilder" /> class.
      /// </summary>
      /// <param name="id">The id.</param>
      public CustomInputBuilder(string id)
      {
         // Only the id is set. Every other setting keeps the CustomInput defaults, including being
         // mandatory.
         _configuration = new CustomInput
                           {
                              Id = id
                           };
      }

      /// <summary>
      ///    Withes the default.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomInputBuilder WithDefaultValue(string value)
      {
         _configuration.DefaultValue = value;

         return this;
      }

      /// <summary>
      ///    Withes the display.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomInputBuilder WithDisplay(string value)
      {
         // Sets Name, which then takes priority over Id in InternalId.
         _configuration.Name = value;

         return this;
      }

      /// <summary>
      ///    Mandatories this instance.
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomInputBuilder Mandatory()
      {
         // Same as the default. It matters only after an earlier Optional call.
         _configuration.Mandatory = YesNoType.Yes;

         return this;
      }

      /// <summary>
      ///    Optionals this instance.
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomInputBuilder Optional()
      {
         _configuration.Mandatory = YesNoType.No;

         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomInputBuilder WithType(InputStyle value)
      {
         _configuration.Style = value;
         return this;
      }

      /// <summary>
      ///    Withes the format.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomInputBuilder WithFormat(string value)
      {
         _configuration.Format = value;
         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomInputBuilder WithValues(string value)
      {
         // Expects the name of a value set, written to useValueSets.
         _configuration.Values = value;

         return this;
      }

      /// <summary>
      ///    Builds this instance.
      /// </summary>
      /// <returns>The custom input result</returns>
      public CustomInput Build()
      {
         return _configuration;
      }

      /// <summary>
      ///    Performs an implicit conversion from <see cref="CustomInputBuilder" /> to <see cref="CustomInput" />.
      /// </summary>
      /// <param name="builder">The builder.</param>
      /// <returns>An input definition</returns>
      public static implicit operator CustomInput(CustomInputBuilder builder)
      {
         // The builder and every conversion share one CustomInput, so further builder calls affect
         // what was already converted.
         return builder.Build();
      }
   }
}
