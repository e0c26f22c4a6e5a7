using System;
using System.Text;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class RuntimeValueExtensions
   {
      public static bool IsNullOrEmpty(this IRuntimeValue source)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         return string.IsNullOrEmpty(source.AsString());
      }

      /// <summary>
      /// Empty or null-string values return null rather than an empty Base64 string; the text is
      /// encoded as UTF-8, so non-ASCII characters are kept.
      /// </summary>
      public static string AsBase64String(this IRuntimeValue source)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         if (source.IsNullOrEmpty())
         {
            return null;
         }

         return Convert.ToBase64String(Encoding.UTF8.GetBytes(source.AsString()));
      }
   }
}
