/*
 * Converts PowerShell filter objects into query filters. The parser yields descriptors; for each
 * one, the name is resolved to an API field ID, the operator is mapped to its query token and the
 * value is formatted as text. The result is a list of Filter pairs whose key has the form
 * filter.{field}.{operator}.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management.Automation;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.IntegrationModule.Common;
using Filter = Evmeto.AutomationPortal.Core.Domain.Filter;

namespace Evmeto.AutomationPortal.Domain
{
   public class FilterBuilder
   {
      public static IList<Filter> BuildFilters(PSObject[] psObjFilters)
      {
         var filters = new List<Filter>();

         // Null input gives an empty list rather than an error.
         if (psObjFilters == null)
         {
            return filters;
         }

         var parser = new FilterDescriptorParser();
         var descriptors = parser.ParseFilters(psObjFilters);
         foreach (var fd in descriptors)
         {
            var key = FieldIdResolver.Resolve(fd.Name);
            // Example: the name "Service Name" with operator Contains and value HR gives the key
            // "filter.serviceName.contains" with the value "HR".
            var name = $"filter.{key}.{GetFilterOperator(fd)}";
            var value = FormatValue(fd.Value);
            filters.Add(new Filter(name, value));
         }

         return filters;
      }

      /// <summary>
      /// Each supported FilterOperator maps to exactly one token; any other value ends in an
      /// ApplicationException raised from the factory.
      /// </summary>
      private static string GetFilterOperator(FilterDescriptor fd)
      {
         Ensure.Any.IsNotNull(fd, nameof(fd));

         switch (fd.Operator)
         {
            case FilterOperator.EqualTo:
               return "eq";
            case FilterOperator.NotEqualTo:
               return "ne";
            case FilterOperator.Contains:
               return "contains";
            case FilterOperator.DoesNotContain:
               return "notContains";
            case FilterOperator.StartsWith:
               return "startsWith";
            case FilterOperator.EndsWith:
               return "endsWith";
            case FilterOperator.GreaterThan:
               return "gt";
            case FilterOperator.LessThan:
               return "lt";
            case FilterOperator.GreaterThanOrEqualTo:
               return "gte";
            case FilterOperator.LessThanOrEqualTo:
               return "lte";
            default:
               throw ExceptionFactory.FilterOperatorNotSupported(fd.Operator);
         }
      }

      /// <summary>
      /// Date-like values become ISO 8601 round-trip text in UTC, so every caller sends times in
      /// one zone; a null value fails the Ensure check.
      /// </summary>
      private static string FormatValue(object value)
      {
         Ensure.Any.IsNotNull(value, nameof(value));

         var type = value.GetType();

         // A DateTime whose kind is Unspecified is treated as local time by ToUniversalTime.
         if (type == typeof(DateTime))
         {
            var dt = (DateTime)value;
            return dt.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture);
         }

         if (type == typeof(DateTimeOffset))
         {
            var dt = ((DateTimeOffset)value).UtcDateTime;
            return dt.ToString("O", CultureInfo.InvariantCulture);
         }

         // A TimeSpan is read as a time of day on today's UTC date, so 09:30 becomes today at
         // 09:30 UTC. The date already has Utc kind, so ToUniversalTime leaves it unchanged.
         if (type == typeof(TimeSpan))
         {
            var dt = DateTimeOffset.Now.UtcDateTime;
            dt = dt.Date + (TimeSpan)value;
            return dt.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture);
         }

         // Any other type uses its own ToString, so numbers are formatted in the current culture.
         return value.ToString();
      }
   }
}
