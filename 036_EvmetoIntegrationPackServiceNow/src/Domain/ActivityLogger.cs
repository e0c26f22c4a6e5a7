/*
 * Forwards log lines and events to an Orchestrator activity response, and puts a fixed context tag
 * in front of every message. Each public method builds its text through Format with invariant
 * culture and then passes it to the matching response method. When the response is null, every
 * call does nothing, so the logger can be used where no response exists.
 */
using System.Globalization;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
   public class ActivityLogger : IActivityLogger
   {
      /// <summary>
      /// Tag shown in square brackets at the start of every formatted message.
      /// </summary>
      private readonly string _context;
      private readonly IActivityResponse _response;

      /// <summary>
      /// Neither argument is checked; a null response is allowed and turns off all output.
      /// </summary>
      public ActivityLogger(string context, IActivityResponse response)
      {
         _context = context;
         _response = response;
      }

      public void LogInfo(string message, params object[] arguments)
      {
         if (_response != null)
         {
            _response.LogInfoMessage(Format(message, arguments));
         }
      }

      public void LogWarning(string message, params object[] arguments)
      {
         if (_response != null)
         {
            _response.LogWarningMessage(Format(message, arguments));
         }
      }

      public void LogError(string message, params object[] arguments)
      {
         if (_response != null)
         {
            _response.LogErrorMessage(Format(message, arguments));
         }
      }

      /// <summary>
      /// Only the detail text gets the context prefix; the summary reaches the event unchanged.
      /// </summary>
      public void ReportInfo(string summary, string format, params object[] arguments)
      {
         if (_response != null)
         {
            var message = Format(format, arguments);
            _response.ReportInfoEvent(summary, message);
         }
      }

      public void ReportWarning(string summary, string format, params object[] arguments)
      {
         if (_response != null)
         {
            var message = Format(format, arguments);
            _response.ReportWarningEvent(summary, message);
         }
      }

      public void ReportError(string summary, string format, params object[] arguments)
      {
         if (_response != null)
         {
            var message = Format(format, arguments);
            _response.ReportErrorEvent(summary, message);
         }
      }

      /// <summary>
      /// Formats in two passes: the caller's template with its arguments, then "[context] text"
      /// around the result. Example: context "Sync", message "Got {0} rows" and argument 5 give
      /// "[Sync] Got 5 rows". Braces in the first result are not parsed again, because that result
      /// goes in as an argument.
      /// </summary>
      private string Format(string message, params object[] arguments)
      {
         var formatted = string.Format(CultureInfo.InvariantCulture, message, arguments);
         return string.Format(CultureInfo.InvariantCulture, "[{0}] {1}", _context, formatted);
      }
   }
}
