/*
 * Publishes the output of a PowerShell script run: the count of result objects, a JSON-style text
 * and a ToString text for each object, and all warning messages joined into one string. Each
 * object is flattened one level, with names and values serialized by JavaScriptSerializer. A
 * property that fails to read is logged and published as its error message.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Text;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;
using Evmeto.IntegrationPack.Citrix.XenDesktop.PsGateway;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class PowerShellScriptResponsePublisher : IPsObjectPublisher
    {
        private readonly PsResponse _psResponse;
        private readonly IActivityLogger _logger;
        private readonly System.Web.Script.Serialization.JavaScriptSerializer _jsonSerializer;

        public PowerShellScriptResponsePublisher(PsResponse psResponse, 
            IActivityLogger logger)
        {
            _psResponse = psResponse;
            _logger = logger;
            _jsonSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
        }

        public void Publish(IActivityResponse response)
        {
            PublishResults(response);
            PublishWarnings(response);
        }

        protected void PublishResults(IActivityResponse response)
        {
            // All three outputs come from the same Result list, so Result Object and Result Text
            // line up item by item.
            response.Publish("Result Object Count", _psResponse.Result.Count);
            response.PublishRange("Result Object", _psResponse.Result.Select(GetScriptResult).ToList());
            response.PublishRange("Result Text", _psResponse.Result.Select(GetScriptResultText).ToList());

        }

        protected string GetScriptResultText(PSObject obj)
        {
            var sb = new StringBuilder();
            sb.Append(obj.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Properties A = 1 and B = "x" give four lines: {, "A":1, with its comma, "B":"x" and }.
        /// An object with no properties gives a brace, a newline and a brace.
        /// </summary>
        protected string GetScriptResult(PSObject obj)
        {
            var sb = new StringBuilder("{");
            bool swFirst = true;
            
            foreach (var prop in obj.Properties)
            {
                if (prop.Name == @"ExtensionData")
                {
                    continue;
                }

                if (swFirst)
                {
                    swFirst = false;
                    sb.AppendLine();
                }
                else
                {
                    sb.Append(",");
                    sb.AppendLine();
                }

                // The name goes through the serializer too, so it comes out quoted and escaped as
                // a JSON string.
                sb.AppendFormat(CultureInfo.InvariantCulture
                , @"{0}:{1}", Serialize(prop.Name), GetPropertyValue(prop));
            }

            sb.AppendLine();
            sb.Append("}");

            return sb.ToString();
        }

        private string Serialize(object obj)
        {
            return _jsonSerializer.Serialize(obj);
        }

        private string GetPropertyValue(PSPropertyInfo propInfo)
        {
            object value;
            // Reading Value can throw, for example from a script property. The message is then
            // logged and serialized in place of the value, so one failing property does not stop
            // the whole object.
            try
            {
                value = propInfo.Value;
            }
            catch (Exception ex)
            {
                var msg = string.Format(CultureInfo.InvariantCulture, "Error retrieving {0} value: {1}.", propInfo.Name, ex.Message);
                
                _logger.LogWarning(msg);
                value = msg;
            }
            
            if (value is PSObject)
            {
                value = (value as PSObject).BaseObject;
            }

            if (value is Enum)
            {
                // JavaScriptSerializer would write an enum as its number; this keeps the name
                // instead.
                value = value.ToString();
            }

            if (value is DateTime)
            {
                // Without this step, JavaScriptSerializer writes a DateTime in its \/Date(...)\/
                // form.
                value = ((DateTime)value).ToString(XenDesktopPsObjectPublisher.DateTimeFormat);
            }

            return Serialize(value);
        }

        private void PublishWarnings(IActivityResponse response)
        {
            var builder = new StringBuilder();
            // Each message ends with a newline; with no warnings, an empty string is still
            // published.
            foreach (var warning in _psResponse.Warnings)
            {
                builder.AppendLine(warning.Message);
            }

            response.Publish("Warnings", builder.ToString());
        }
    }
}
