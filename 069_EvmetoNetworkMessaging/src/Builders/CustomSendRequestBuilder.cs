using Evmeto.NetworkMessaging.Configuration;

namespace Evmeto.NetworkMessaging.Builders
{
   /// <summary>
   ///    Create custom integration pack configuration
   /// </summary>
   public class CustomSendRequestBuilder
   {
      /// <summary>
      ///    The request
      /// </summary>
      private readonly CustomSendRequest _configuration = new CustomSendRequest();

      /// <summary>
      ///    Builds this instance.
      /// </summary>
      /// <returns>The built configuration</returns>
      public CustomSendRequest Build()
      {
         return _configuration;
      }

      /// <summary>
      ///    Performs an implicit conversion from <see cref="CustomSendRequestBuilder" /> to <see cref="CustomSendRequest" />.
      /// </summary>
      /// <param name="builder">The builder.</param>
      /// <returns>A built configuration</returns>
      public static implicit operator CustomSendRequest(CustomSendRequestBuilder builder)
      {
         return builder.Build();
      }

      /// <summary>
      ///    Withes the request path.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder WithPathTemplate(string value)
      {
          // Replaces the whole path template with a new one that holds only this body.
          _configuration.PathTemplate = new CustomPath {Body = value};
         return this;
      }

      /// <summary>
      ///    Withes the added input.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(CustomInput value)
      {
         // Inputs are kept in the order added, and duplicate ids are not rejected.
         _configuration.Inputs.Add(value);
         return this;
      }

      /// <summary>
      ///    Withes the added output.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(CustomOutput value)
      {
         _configuration.Outputs.Add(value);
         return this;
      }

      /// <summary>
      ///    Withes the added header.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(CustomHeader value)
      {
         _configuration.Headers.Add(value);
         return this;
      }

      /// <summary>
      ///    Doeses the not use cookies.
      /// </summary>
      /// <returns></returns>
      public CustomSendRequestBuilder WithoutCookies()
      {
         _configuration.CookiesEnabled = YesNoType.No;

         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(AttributeSet value)
      {
         _configuration.AttributeSets.Add(value);

         return this;
      }

      /// <summary>
      /// Adds a value set that already exists. The same instance may also be added elsewhere.
      /// </summary>
      public CustomSendRequestBuilder With(ValueSet value)
      {
         _configuration.ValueSets.Add(value);

         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(CustomVariable value)
      {
         _configuration.Variables.Add(value);
         return this;
      }

      /// <summary>
      ///    Adds a value set.
      /// </summary>
      /// <param name="name">The name of the value set.</param>
      /// <param name="values">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder WithValueSet(string name, params string[] values)
      {
         // Builds the set from the params array. A call with no values gives an empty set.
         var set = new ValueSet(name, values);
         _configuration.ValueSets.Add(set);

         return this;
      }

      /// <summary>
      ///    Doeses the use cookies.
      /// </summary>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder WithCookies()
      {
         _configuration.CookiesEnabled = YesNoType.Yes;

         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(RequestMethod value)
      {
         _configuration.Method = value;
         return this;
      }

      /// <summary>
      ///    Withes the timeout.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder WithTimeout(int value)
      {
         // Stored without a range check. Zero or negative values are passed through as given.
         _configuration.Timeout = value;
         return this;
      }

      /// <summary>
      ///    Withes the user agent.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder WithUserAgent(string value)
      {
         _configuration.UserAgent = value;
         return this;
      }

      /// <summary>
      /// Adds an HTTP content-type header to the request.
      /// </summary>
      /// <param name="value">the HTTP content type.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder WithContentType(string value)
      {
         _configuration.ContentType = value;
         return this;
      }

      /// <summary>
      ///    Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns>The current builder</returns>
      public CustomSendRequestBuilder With(CustomMessage value)
      {
         // Replaces the default template. Passing null leaves the request with no template.
         _configuration.MessageTemplate = value;
         return this;
      }

      /// <summary>
      /// Withes the specified value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <returns></returns>
      public CustomSendRequestBuilder With(RequestAuthenticationLevel value)
      {
         _configuration.AuthenticationLevel = value;
         return this;
      }

      public CustomSendRequestBuilder With(RequestImpersonationLevel value)
      {
         _configuration.ImpersonationLevel= value;
         return this;
      }
   }
}
