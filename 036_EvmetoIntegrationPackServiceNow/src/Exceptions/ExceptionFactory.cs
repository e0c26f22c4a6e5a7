/*
 * Creates the exceptions that activities raise, with all their messages in one place.
 * InvalidActivityException covers configuration problems such as missing properties or filters.
 * ActivityFailedException covers lookups that fail against ServiceNow, and a user that cannot be
 * found gives an ArgumentException. Every message is formatted with invariant culture through
 * FormatMessage.
 */
using System;
using System.Globalization;

namespace Evmeto.IntegrationPack.ServiceNow.Exceptions
{
   public static class ExceptionFactory
   {
      /// <summary>
      /// Returns the exception rather than throwing it, so a caller writes throw
      /// ExceptionFactory.MissingRequiredPropertyException("Table") and gets the message "You must
      /// provide a value for the 'Table' property."
      /// </summary>
      public static Exception MissingRequiredPropertyException(string name)
      {
         return new InvalidActivityException(FormatMessage("You must provide a value for the '{0}' property.", name));
      }

      public static Exception MissingFiltersException()
      {
         throw new InvalidActivityException("You must include at least one filter.");
      }

      public static Exception MissingMonitorTriggerException()
      {
         // The two option names fill the placeholders, giving "You must enable Monitor New Records
         // and/or Monitor Updated Records to run the monitor."
         return new InvalidActivityException(FormatMessage("You must enable {0} and/or {1} to run the monitor.",
            "Monitor New Records",
            "Monitor Updated Records"));
      }

      public static Exception ServiceNowTargetNotFound(string name)
      {
         return new ActivityFailedException(FormatMessage("Could not find a ServiceNow table or database view with the name {0}", name));
      }

      public static Exception FieldNotFoundException(string tableName, string fieldName)
      {
         // The placeholders are numbered against argument order: the field name fills {1} and the
         // table name fills {0}. Table incident and field foo give "Could not find the 'foo' field
         // in the incident table/view."
         return new ActivityFailedException(FormatMessage("Could not find the '{1}' field in the {0} table/view.", tableName, fieldName));
      }

      public static Exception ScriptedWebServiceNotFoundException(string serviceName)
      {
         return new ActivityFailedException(FormatMessage("Could not find a scripted web service with the name '{0}'.", serviceName));
      }

      public static Exception DatabaseViewNoSupportedException()
      {
         return new InvalidActivityException("Only the Get Records activity supports ServiceNow database views.");
      }

      public static Exception UserNotFoundException(string userName)
      {
         return new ArgumentException(FormatMessage("Could not find ServiceNow user with user name '{0}'", userName));
      }

      public static Exception TimeZoneNotFoundException(string tzid)
      {
         return new ActivityFailedException(FormatMessage("The timezone '{0}' could not be resolved. Please refer to the User Guide for instructions to update your timezone map.", tzid));
      }

      /// <summary>
      /// Invariant culture keeps numbers and dates in messages the same whatever the host's locale.
      /// </summary>
      private static string FormatMessage(string format, params object[] arguments)
      {
         return string.Format(CultureInfo.InvariantCulture, format, arguments);
      }

      public static Exception InvalidTransformMapException(string name)
      {
         return new ActivityFailedException(FormatMessage("Could not find a transform map with the name '{0}'", name));
      }
   }
}
