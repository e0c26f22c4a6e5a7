/*
 * Finds the latest Updated timestamp in a set of ServiceNow records. When the set is empty it
 * falls back to the earliest DateTime value, with kind UTC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class ServiceNowRecordExtensions
   {
      public static DateTime GetLastModifiedTime(this IEnumerable<ServiceNowRecord> source)
      {
         if (source == null)
         {
            throw new ArgumentNullException("source");
         }

         // Sorting and then taking the last item gives the maximum; ties do not matter because
         // only the timestamp is returned.
         var lastRecord = source.OrderBy(x => x.Updated).LastOrDefault();
         if (lastRecord != null)
         {
            return lastRecord.Updated;
         }

         // Return the minimum possible date
         return new DateTime(0, DateTimeKind.Utc);
      }
   }
}
