/*
 * Builds the exceptions for bad connection settings and unsupported filters. The three connection
 * helpers return a ConnectionException for the caller to throw. The filter and offering helpers
 * construct an ApplicationException and throw it themselves, so the exception rises from inside
 * the call.
 */
using System;
using Evmeto.IntegrationModule.Common;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Domain
{
   public class ExceptionFactory
   {
      public static Exception InvalidConnectionException(string property)
      {
         return new ConnectionException($@"You must provide a value for the '{property}' property.");
      }

      public static Exception EmptyConfigurationFieldException(string name)
      {
         return
            new ConnectionException($"You must specify a value for the '{name}' field in your connection.");
      }

      public static Exception EmptyConfigurationCredentialsException()
      {
         return new ConnectionException("You must specify either Username/Password or ClientSecret.");
      }

      public static Exception FilterOperatorNotSupported(FilterOperator op)
      {
         throw new ApplicationException($"Filter operator is not supported: '{op}'");
      }

      public static Exception FilterNameNotSupported(string name)
      {
         throw new ApplicationException($"Filter name is not supported: '{name}'");
      }

      /// <summary>
      /// Example: offeringId 5 for request 12, whose OfferingId is 3, gives "5 is not the correct
      /// offering ID for the specified request with ID 12. The offering ID for this request is 3."
      /// </summary>
      public static Exception RequestHasInvalidOffering(Request request, int offeringId)
      {
         throw new ApplicationException($"{offeringId} is not the correct offering ID for the specified request with ID {request.Id}. The offering ID for this request is {request.OfferingId}.");
      }
   }
}
