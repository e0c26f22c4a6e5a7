/*
 * Publishes a PowerShell response as three results plus warnings. The three results are the object
 * count, one JSON text per object, and one ToString text per object. JSON is built by hand from
 * the object's PowerShell properties: each name and value is serialized on its own and joined into
 * an object. Values are unwrapped from PSObject and enums become their names. A property that
 * fails to read is logged and replaced by an error message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using Evmeto.Common.Integration.Activity.Log;
using Evmeto.Common.PowerShellFramework.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.PowerShellFramework.Context
{
    public class PsResponsePublisher : PsObjectPublisherBase
    {
        private readonly Evmeto.Common.Integration.Activity.Log.IActivityLogger _logger;

        /// <summary>
        /// Names under which the results are published.
        /// </summary>
        public static string ResultObjectCount = "Result Object Count";
        public static string ResultObject = "Result Object";
        public static string ResultText = "Result Text";

        public PsResponsePublisher(PsResponse psResponse, Evmeto.Common.Integration.Activity.Log.IActivityLogger logger) : base(psResponse)
        {
            _logger = logger;
        }

        /// <summary>
        /// The given serializer is used for property names, values and warnings alike.
        /// </summary>
        public PsResponsePublisher(PsResponse psResponse, Evmeto.Common.Integration.Activity.Log.IActivityLogger logger, ISerializer serializer) : base(psResponse, serializer)
        {
            _logger = logger;
        }

        public override void Publish(IActivityResponse response)
        {
            PublishResults(response);
            PublishWarnings(response);
        }

        private void PublishResults(IActivityResponse response)
        {
            // The two lists below have one entry per object in the same order, so entry n of each
            // describes the same object.
            response.Publish(ResultObjectCount, PsResponse.PsObjects.Count);
            response.PublishRange(ResultObject, PsResponse.PsObjects.Select(BuildResult).ToList());
            response.PublishRange(ResultText, PsResponse.PsObjects.Select(BuildResultText).ToList());
        }

        /// <summary>
        /// A null entry yields a null text.
        /// </summary>
        private static string BuildResultText(IPsObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            return obj.ToString();
        }

        /// <summary>
        /// Overridable to change the per-object text published under ResultObject.
        /// </summary>
        protected virtual string BuildResult(IPsObject obj)
        {
            return BuildJsonResult(obj);
        }

        private string BuildJsonResult(IPsObject obj)
        {
            // The cast throws for any IPsObject that is not PsObject; a null entry gives null.
            if (obj == null)
            {
                return null;
            }

            PSObject psObj = ((PsObject)obj).InternalPsObject;
            return BuildJsonResult(psObj);
        }

        private string BuildJsonResult(PSObject psObj)
        {
            // A PSObject without properties is published as its plain value wrapped in JSON, e.g. {"Value":"THE NAME OF THE AD GROUP"}
            if (psObj?.Properties == null || !psObj.Properties.Any())
            {
                return BuildFromObject(psObj);
            }

            return BuildFromProperties(psObj.Properties);
        }

        /// <summary>
        /// For properties Name="x" and Count=2 this gives {, "Name":"x", then ,  and "Count":2,
        /// then }, each on its own line. The flag is true until the first property is written, so
        /// that property gets the opening brace and the rest get a comma.
        /// </summary>
        private string BuildFromProperties(IEnumerable<PSPropertyInfo> properties)
        {
            var strBuilder = new System.Text.StringBuilder();
            bool fixColon = true;

            foreach (PSPropertyInfo psProp in properties)
            {
                if (fixColon)
                {
                    fixColon = false;
                    strBuilder.Append("{");
                    strBuilder.AppendLine();
                }
                else
                {
                    strBuilder.Append(",");
                    strBuilder.AppendLine();
                }

                string serializedPropName = JsonSerialize(psProp.Name);
                object propValue = GetPropertyValue(psProp);
                // A null value is written as the JSON literal null instead of going through the
                // serializer.
                string serializedPropValue = propValue == null ? "null" : JsonSerialize(propValue);
                strBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0}:{1}", serializedPropName, serializedPropValue);
            }

            // With no properties nothing is written and an empty string is returned;
            // BuildJsonResult sends such objects to BuildFromObject instead.
            if (!fixColon)
            {
                strBuilder.AppendLine();
                strBuilder.Append("}");
            }

            return strBuilder.ToString();
        }

        private string BuildFromObject(PSObject psObj)
        {
            string serializedPropName = JsonSerialize("Value");
            // For a PSObject wrapping the string abc this gives {"Value":"abc"}.
            string serializedPropValue = JsonSerialize(GetObjectValue(psObj));

            return string.Format(CultureInfo.InvariantCulture, "{{{0}:{1}}}", serializedPropName, serializedPropValue);
        }

        protected virtual object GetPropertyValue(PSMemberInfo propInfo)
        {
            return GetObjectValue(TryGetPropertyValue(propInfo));
        }

        /// <summary>
        /// Unwraps a PSObject to its base object, then turns an enum into its name; for example,
        /// DayOfWeek.Monday becomes "Monday".
        /// </summary>
        private static object GetObjectValue(object value)
        {
            if (value is PSObject)
            {
                value = (value as PSObject).BaseObject;
            }

            if (value is Enum)
            {
                value = value.ToString();
            }

            return value;
        }

        /// <summary>
        /// Reads the property value; if reading it throws, a warning is logged and an
        /// error message string is returned in place of the value.
        /// </summary>
        protected virtual object TryGetPropertyValue(PSMemberInfo propInfo)
        {
            try
            {
                return propInfo.Value;
            }
            catch (Exception ex)
            {
                // For example, a Size property whose getter throws gives "Error retrieving Size
                // value: " followed by the exception message and a period.
                string errorMessage = string.Format(CultureInfo.InvariantCulture, "Error retrieving {0} value: {1}.", propInfo.Name, ex.Message);
                _logger.LogWarning(errorMessage);
                return errorMessage;
            }
        }
    }
}
