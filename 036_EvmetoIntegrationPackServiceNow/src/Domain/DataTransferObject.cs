/*
 * Wraps any object and reads its properties by name through reflection. It exposes the property
 * names, untyped values, and typed values converted to a requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
   public class DataTransferObject
   {
      private readonly object _source;

      public DataTransferObject(object source)
      {
         _source = source;
      }

      /// <summary>
      /// A null source yields an empty list of names instead of throwing.
      /// </summary>
      public IEnumerable<string> Elements
      {
         get
         {
            if (_source != null)
            {
               return Reflect.GetProperties(_source).Select(property => property.Name);
            }

            return new string[0];
         }
      }

      public object GetValue(string name)
      {
         if (_source != null)
         {
            return Reflect.GetPropertyValue(_source, name);
         }

         return null;
      }

      /// <summary>
      /// Booleans are a special case: the text "1" maps to true and "0" to false, and any other
      /// value, such as "true", falls through to Convert.ChangeType. Every other type is converted
      /// by Convert.ChangeType, so "42" read as int gives 42.
      /// </summary>
      public T GetValue<T>(string name)
      {
         var value = Reflect.GetPropertyValue(_source, name);

         //ServiceNow uses string 1 and 0 for boolean
         if (typeof(T) == typeof(bool))
         {
            if (value.Equals("1"))
            {
               return (T)(object)true;
            }
            else if (value.Equals("0"))
            {
               return (T)(object)false;
            }
         }

         return (T)Convert.ChangeType(value, typeof(T));
      }
   }
}
