/*
 * Reports the CLR type a field's value takes once RequestDetailsExtensions has converted it,
 * chosen by the field's type. Dates become DateTime, times and single table rows PSObject,
 * multi-select lists string[], multi-row tables object (an array of row objects), and every other
 * type string.
 */
using System;
using System.Management.Automation;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Library.Extensions
{
   public static class FieldExtensions
   {
      public static Type GetClrType(this FieldDetails field)
      {
         Ensure.Any.IsNotNull(field, nameof(field));

         switch (field.Type)
         {
            case FieldType.Date:
               return typeof(DateTime);
            case FieldType.Time:
               return typeof(PSObject);
            case FieldType.ListMultipleSelection:
               return typeof(string[]);
            case FieldType.TableSingleSelection:
               return typeof(PSObject);
            case FieldType.TableMultipleSelection:
               return typeof(object);
            default:
               return typeof(string);
         }
      }
   }
}
