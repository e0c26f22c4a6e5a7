/*
 * Static helpers shared by the service code: picking readable text from SDK labels, building and
 * parsing 'Display [logical]' entity names, composing error messages from service faults and
 * timeouts, and checking whether a URL uses https.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Query;
using System;
using System.Linq;
using System.ServiceModel;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public static class Utils
    {
        private const int LanguageCodeEnglishUs = 1033;

        /// <summary>
        /// Tries, in order, the first localized label whose LanguageCode equals
        /// LanguageCodeEnglishUs, then UserLocalizedLabel, then the first localized label that is
        /// not blank, trimming each; for example a blank preferred label with user label ' Account
        /// ' gives 'Account', and a null label or no usable text gives null.
        /// </summary>
        public static string GetLabelValue(Label label)
        {
            if (label == null) return null;

            var localizedLabels = label.LocalizedLabels;
            if (localizedLabels != null)
            {
                var userLocalizedLabel = localizedLabels
                    .FirstOrDefault(l => l?.LanguageCode == LanguageCodeEnglishUs)?.Label?.Trim();

                if (!userLocalizedLabel.IsNullOrEmpty()) return userLocalizedLabel;
            }

            var value = label.UserLocalizedLabel?.Label?.Trim();
            if (!value.IsNullOrEmpty()) return value;

            if (localizedLabels == null) return null;

            var validLocalizedLabel = localizedLabels
                .FirstOrDefault(l => l != null && l.Label?.Trim().IsNullOrEmpty() == false);
            
            return validLocalizedLabel?.Label?.Trim();
        }
        /// <summary>
        /// Inverse of LogicalEntityName: ('Account', 'account') gives 'Account [account]', and an
        /// empty display name gives '[account]'.
        /// </summary>
        public static string FormatEntityDisplayName(string displayName, string logicalName)
        {
            if (!displayName.IsNullOrEmpty())
            {
                return displayName + " [" + logicalName + "]";
            }

            return "[" + logicalName + "]";
        }
        
        public static string LogicalEntityName(string displayName)
        {
            if (displayName.IsNullOrEmpty())
            {
                throw new DynamicsServiceException("Display name must be specified.");
            }

            // Names without '[' are taken to be logical names already and returned as is.
            if (!displayName.Contains("["))
            {
                return displayName;
            }

            // Takes the text after the last '[' and drops its final character, expecting a closing
            // ']': 'My [A] [acc]' gives 'acc'.
            var parts = displayName.Split('[');
            var lastPart = parts[parts.Count() - 1];
            return lastPart.Substring(0, lastPart.Length - 1);
        }
        
        /// <summary>
        /// Each overload looks up an extra message for the fault's ErrorCode through
        /// DynamicsCrmErrorCodes and appends it after the fault's own message; ex.Detail must be
        /// present.
        /// </summary>
        public static string DynamicsCrmErrorMsg(FaultException<OrganizationServiceFault> ex, string sourceOp)
        {
            string errorMsg = DynamicsCrmErrorCodes.GetErrorMessage(ex.Detail.ErrorCode);

            return sourceOp + " error (OrganizationServiceFault): " + ex.Message + ". " + errorMsg;
        }
        public static string DynamicsCrmErrorMsg(FaultException<DiscoveryServiceFault> ex, string sourceOp)
        {
            string errorMsg = DynamicsCrmErrorCodes.GetErrorMessage(ex.Detail.ErrorCode);

            return sourceOp + " error (DiscoveryServiceFault): " + ex.Message + ". " + errorMsg;
        }
        public static string DynamicsCrmErrorMsg(FaultException<OrganizationServiceFault> ex, string sourceOp, string entity)
        {
            string errorMsg = DynamicsCrmErrorCodes.GetErrorMessage(ex.Detail.ErrorCode);

            return sourceOp + " " + entity + " error (OrganizationServiceFault): " + ex.Message + ". " + errorMsg;
        }
        public static string DynamicsCrmErrorMsg(FaultException<OrganizationServiceFault> ex, string sourceOp, QueryBase query)
        {
            int errorCode = ex.Detail.ErrorCode;
            string errorMsg = DynamicsCrmErrorCodes.GetErrorMessage(errorCode);

            string msg = sourceOp + " error (OrganizationServiceFault): " + ex.Message + ". " + errorMsg;

            // For these two fault codes only, a QueryExpression with at least one order gets a
            // hint that the ordering may be the cause; other query types get no hint.
            if (errorCode == -2147220912 || errorCode == -2147204784)
            {
                if (query is QueryExpression queryExpr && queryExpr.Orders != null && queryExpr.Orders.Count > 0)
                {
                    msg += " This failure may be due to specifed Order By attribute.";
                }
            }

            return msg;
        }

        /// <summary>
        /// Helper method for formatting generic error message.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="sourceOp">The source operation.</param>
        /// <returns>The formatted error message.</returns>
        public static string ErrorMsg(Exception ex, string sourceOp)
        {
            return sourceOp + " error: " + ex.Message + ".";
        }

        /// <summary>
        /// Helper method for formatting generic Timeout error message.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="sourceOp">The source operation.</param>
        /// <returns>The formatted error message.</returns>
        public static string TimeoutErrorMsg(TimeoutException ex, string sourceOp)
        {
            return sourceOp + " timeout: " + ex.Message + ".";
        }

        /// <summary>
        /// Null or empty gives false; otherwise the Uri constructor throws UriFormatException for
        /// relative or malformed text, and since Uri reports schemes in lower case, an upper-case
        /// HTTPS scheme still counts as https.
        /// </summary>
        public static bool IsHttps(string url)
        {
            if (url.IsNullOrEmpty())
            {
                return false;
            }

            return new Uri(url).Scheme == Uri.UriSchemeHttps;
        }
    }
}
