/*
 * Reads activity inputs from an Orchestrator request or input collection. GetInput requires the
 * input to exist and pairs it with its name, so VerifyNotEmpty can name it in an error. The
 * GetValue overloads look up by name or by a field's label and return an empty string when the
 * input is absent.
 */
using System;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class RequestExtensions
   {
      public static KeyValuePair<string, IRuntimeValue> GetInput(this IActivityRequest request, string name)
      {
         if (request.Inputs.Contains(name))
         {
            return new KeyValuePair<string, IRuntimeValue>(name, request.Inputs[name]);
         }

         throw new KeyNotFoundException(string.Format("The input '{0}' was not provided.", name));
      }

      /// <summary>
      /// Passes the lookup to the input collection overloads, matching on the field's Label.
      /// </summary>
      public static string GetValue(this IActivityRequest request, FieldInfo field)
      {
         return request.Inputs.GetValue(field);
      }

      public static string GetValue(this IInputCollection inputs, FieldInfo field)
      {
         return inputs.GetValue(field.Label);
      }

      public static string GetValue(this IInputCollection inputs, string  name)
      {
         if (inputs.Contains(name))
         {
            return inputs[name].AsString();
         }

         return string.Empty;
      }

      public static KeyValuePair<string, IRuntimeValue> VerifyNotEmpty(this KeyValuePair<string, IRuntimeValue> input)
      {
         // Only the string form is checked, so an input that is present but holds an empty or null
         // string fails here. ApplicationException names the input key.
         if (string.IsNullOrEmpty(input.Value.AsString()))
         {
            throw new ApplicationException(String.Format("You must provide a value for the '{0}' field.", input.Key));
         }

         return input;
      }
   }
}
