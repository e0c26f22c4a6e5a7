/*
 * Formats DateTime values for ServiceNow and Orchestrator. It also adds Glide time or duration
 * values by casting them to TimeSpan.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class DateTimeExtensions
   {
      /// <summary>
      /// Writes the value as it is, with no time zone conversion, in the space-separated layout
      /// that ParseServiceNowDateTimeUtc reads back.
      /// </summary>
      public static string ToServiceNowFormat(this DateTime source)
      {
         return source.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Differs from the ServiceNow form only by the literal T between date and time, the layout
      /// ParseOrchestratorNowDateTime expects.
      /// </summary>
      public static string ToOrchestratorString(this DateTime source)
      {
         return source.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Relies on an explicit conversion from GlideTime to TimeSpan, which that type must define
      /// for the cast to compile.
      /// </summary>
      public static DateTime Add(this DateTime source, GlideTime time)
      {
         return source.Add((TimeSpan)time);
      }

      public static DateTime Add(this DateTime source, GlideDuration duration)
      {
         return source.Add((TimeSpan)duration);
      }
   }
}
