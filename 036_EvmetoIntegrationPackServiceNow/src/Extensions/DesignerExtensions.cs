/*
 * Helps describe Orchestrator activities at design time by mapping a field's .NET type onto the
 * kind of input, filter or published output the designer shows. Inputs get a boolean or date
 * picker. Filters get the comparison relations that suit numbers, dates, booleans, Glide times or
 * text, and outputs are published as number, date or string. The FieldType overloads pass their
 * DataType on to the Type overloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Extensions
{
   public static class DesignerExtensions
   {
      /// <summary>
      /// Adds one published output per field, in enumeration order, and returns the designer so
      /// calls can be chained.
      /// </summary>
      public static IActivityDesigner AddFields(this IActivityDesigner source, IEnumerable<FieldInfo> fields)
      {
         foreach (var field in fields)
         {
            AddField(source, field);
         }

         return source;
      }

      /// <summary>
      /// Fields with choices are published as strings whatever their type; other fields take their
      /// output kind from WithType. Every field gets its hint as the description.
      /// </summary>
      public static IActivityDesigner AddField(this IActivityDesigner source, FieldInfo field)
      {
         var output = source.AddOutput(field.Label);

         if (field.HasChoices)
         {
            output.AsString();
         }
         else
         {
            output.WithType(field.FieldType);
         }

         output.WithDescription(field.Hint);

         return source;
      }

      public static IActivityInput WithType(this IActivityInput input, FieldType fieldType)
      {
         return input.WithType(fieldType.DataType);
      }

      /// <summary>
      /// Only booleans and dates get a browser; every other type keeps a plain input and is
      /// returned unchanged.
      /// </summary>
      public static IActivityInput WithType(this IActivityInput input, Type type)
      {
         switch (Type.GetTypeCode(type))
         {
            case TypeCode.Boolean:
               return input.WithBooleanBrowser();

            case TypeCode.DateTime:
               return input.WithDateTimeBrowser();

            //https://docs.microsoft.com/en-us/system-center/orchestrator/integration/dateTime?view=monitor-2019#withdatetimebrowser
            default:
               return input;
         }
      }

      /// <summary>
      /// ToList makes NotRequired run on every item right away; a bare Select would do nothing
      /// until someone enumerated the result.
      /// </summary>
      public static IEnumerable<IInputDesignContext> NotRequired(this IEnumerable<IInputDesignContext> source)
      {
         return source.Select(x => x.NotRequired()).ToList();
      }

      public static IActivityFilter WithType(this IActivityFilter filter, FieldType fieldType)
      {
         return filter.WithType(fieldType.DataType);
      }

      public static IActivityFilter WithType(this IActivityFilter filter, Type type)
      {
         // Glide time and duration are checked first because they are not primitive types.
         // Type.GetTypeCode reports Object for them, so they would otherwise fall into the text
         // relations below.
         if (type == typeof(GlideTime) || type == typeof(GlideDuration))
         {
            filter.WithRelations(
                Relation.Equals
                | Relation.NotEquals
                | Relation.GreaterThan
                | Relation.GreaterThanOrEqualTo
                | Relation.LessThan
                | Relation.LessThanOrEqualTo
                );

            return filter;
         }

         switch (Type.GetTypeCode(type))
         {
            // Booleans allow only equality tests and use a true/false picker.
            case TypeCode.Boolean:
               filter.WithRelations(Relation.Equals | Relation.NotEquals);
               return filter.WithBooleanBrowser();

            // All numeric type codes share the six ordering and equality relations and get no
            // browser.
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
               return filter.WithRelations(
                  Relation.Equals
                  | Relation.NotEquals
                  | Relation.GreaterThan
                  | Relation.GreaterThanOrEqualTo
                  | Relation.LessThan
                  | Relation.LessThanOrEqualTo
                  );

            case TypeCode.DateTime:
               filter.WithRelations(
                     Relation.Equals
                     | Relation.NotEquals
                     | Relation.GreaterThan
                     | Relation.GreaterThanOrEqualTo
                     | Relation.LessThan
                     | Relation.LessThanOrEqualTo
                  );

               return filter.WithDateTimeBrowser();
            // Strings and any other type get equality plus text matching relations, but no
            // ordering comparisons.
            default:
               filter.WithRelations(
                  Relation.Equals
                  | Relation.NotEquals
                  | Relation.BeginsWith
                  | Relation.EndsWith
                  | Relation.Like
                  | Relation.NotLike
                  );

               return filter;
         }
      }

      /// <summary>
      /// A list browser is attached only when there is at least one value, so an empty choice list
      /// leaves the filter's plain editor in place.
      /// </summary>
      public static IActivityFilter WithChoices(this IActivityFilter filter, IEnumerable<string> values)
      {
         if (values.Count() != 0)
         {
            filter.WithListBrowser(values);
         }

         return filter;
      }

      public static IActivityOutput WithType(this IActivityOutput output, FieldType fieldType)
      {
         return output.WithType(fieldType.DataType);
      }

      /// <summary>
      /// Integer and floating point codes are published as numbers and dates as dates. Everything
      /// else, including booleans and the Glide types (type code Object), is published as a string.
      /// </summary>
      public static IActivityOutput WithType(this IActivityOutput output, Type type)
      {
         switch (Type.GetTypeCode(type))
         {
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
               return output.AsNumber();

            case TypeCode.DateTime:
               return output.AsDateTime();

            default:
               return output.AsString();
         }
      }
   }
}
