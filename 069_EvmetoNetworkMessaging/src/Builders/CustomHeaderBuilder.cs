/*
 * Builds a CustomHeader fluently: the constructor sets its name, WithValue sets its value, and
 * Build or the implicit conversion return the same instance each time.
 */
using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   public class CustomHeaderBuilder
   {
      private readonly CustomHeader _header;

      public CustomHeaderBuilder(string name)
      {
         _header = new CustomHeader
                    {
                        Name = name
                    };
      }

      /// <summary>
      /// A second call overwrites the first; if never called, Value stays empty, as CustomHeader's
      /// constructor sets it.
      /// </summary>
      public CustomHeaderBuilder WithValue(string value)
      {
         _header.Value = value;
         return this;
      }

      public CustomHeader Build()
      {
         return _header;
      }

      public static implicit operator CustomHeader(CustomHeaderBuilder builder)
      {
         return builder.Build();
      }
   }
}
