/*
 * Gives every command processor its shared state and helpers. Because the class derives from
 * MarshalByRefObject, the factory can create a processor inside a separate AppDomain while the
 * cmdlet works with it through a proxy. Each processor keeps a reference to that domain so the
 * cmdlet can unload it later, and it builds its AzureService inside the domain. Helpers flatten an
 * exception chain into messages, copy object properties onto PSObjects and build a one-property
 * error object.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service;
using FieldInfo = Evmeto.Azure.Infrastructure.Integration.Data.FieldInfo;

namespace Evmeto.Azure.Infrastructure.CustomAppDomain
{
    [Serializable]
    public abstract class CommandProcessorBase : MarshalByRefObject
    {
        /// <summary>
        /// Set by the factory right after the instance is created; the cmdlets read it in their
        /// finally blocks to unload the domain.
        /// </summary>
        public AppDomain AppDomain { get; set; }
        /// <summary>
        /// Remains null until CreateAzureService runs, so the service configuration step has to
        /// come before any call that uses it.
        /// </summary>
        public AzureService AzureService { get; set; }
        #region Protected Methods

        protected void CreateAzureService(AzureServiceConfig serviceConfig)
        {
            // Runs inside the processor's domain, so the service and anything it loads live there
            // and go away when that domain is unloaded.
            AzureService = new AzureService(serviceConfig);
        }

        /// <summary>
        /// Collects messages from the outer exception inward by recursion: an exception "A" whose
        /// inner exception is "B" gives ["A", "B"]. The list always holds at least the outer
        /// message.
        /// </summary>
        protected static List<string> GetErrorMessage(Exception e)
        {
            var messages = new List<string> { e.Message };

            if (e.InnerException != null)
            {
                messages.AddRange(GetErrorMessage(e.InnerException));
            }

            return messages;
        }

        /// <summary>
        /// Same mapping as in the cmdlet base: a property is found by field Name on the runtime
        /// type, the note is named by Label, and a missing property gives null unless formatValue
        /// supplies a value.
        /// </summary>
        internal static PSObject ToPsObject<T>(T azureObj, IEnumerable<FieldInfo> fields, Func<object, FieldInfo, object> formatValue = null)
        {
            var psObject = new PSObject();

            foreach (var field in fields)
            {
                object value = null;
                var propInfo = azureObj.GetType().GetProperty(field.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (propInfo != null)
                {
                    value = propInfo.GetValue(azureObj);
                }

                if (formatValue != null)
                {
                    value = formatValue(value, field);
                }

                var property = new PSNoteProperty(field.Label, value);
                psObject.Properties.Add(property);
            }

            return psObject;
        }

        protected PSObject ToErrorPsObject(string message)
        {
            PSObject psObject = new PSObject();
            // The result carries only one note, named "Error", holding the message text.
            PSNoteProperty property = new PSNoteProperty("Error", message);
            psObject.Properties.Add(property);
            return psObject;
        }
        #endregion
    }
}
