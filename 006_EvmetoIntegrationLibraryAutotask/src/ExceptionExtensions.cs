/*
 * Flattens an exception and its InnerException chain into one line for logging. Any message
 * already contained in the text built so far is skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    public static class ExceptionExtensions
    {
        public static string GetMessageChain(this Exception ex)
        {
            var builder = new StringBuilder();
            builder.Append(ex.Message);
            var details = new List<string> { ex.Message };
            var innerEx = ex.InnerException;
            while (innerEx != null)
            {
                details.Add(innerEx.Message);
                innerEx = innerEx.InnerException;
            }

            // For example, an outer "Call failed: timeout" with an inner "timeout" yields just
            // "Call failed: timeout".
            foreach (var message in details.Distinct())
            {
                if (!builder.ToString().Contains(message))
                {
                    builder.Append(" " + message);
                }
            }

            return builder.ToString();
        }
    }
}
