using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   /// <summary>
   /// Builds a MonitorRequestConfiguration. Its name, authentication scheme and response keep their
   /// defaults.
   /// </summary>
   public class MonitorRequestBuilder
   {
      private readonly MonitorRequestConfiguration _configuration = new MonitorRequestConfiguration();
      public MonitorRequestConfiguration Build()
      {
         return _configuration;
      }

      /// <summary>
      ///    Performs an implicit conversion from <see cref="MonitorRequestBuilder" /> to <see cref="MonitorRequestConfiguration" />.
      /// </summary>
      /// <param name="builder">The builder.</param>
      /// <returns>A built configuration</returns>
      public static implicit operator MonitorRequestConfiguration(MonitorRequestBuilder builder)
      {
         return builder.Build();
      }

      public MonitorRequestBuilder With(CustomOutput output)
      {
         // Outputs are kept in the order added. A null output is stored as given.
         _configuration.Outputs.Add(output);

         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public MonitorRequestBuilder With(ValueSet value)
      {
         // Makes the set available to this monitor's outputs by name.
         _configuration.ValueSets.Add(value);

         return this;
      }
   }
}
