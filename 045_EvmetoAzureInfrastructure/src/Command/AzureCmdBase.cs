/*
 * Serves as the shared base for the Azure cmdlets. For every input record it first checks the
 * license key held in the Connection table and then hands control to the subclass's ProcessCmd.
 * Subclasses read ServiceConfig, which is built from the same table, to set up a command processor
 * that runs in its own AppDomain, and they call UnloadAppDomain once that processor is finished.
 * Static helpers reject empty required strings, copy chosen object properties onto a PSObject and
 * turn an object into JSON text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using Newtonsoft.Json.Linq;
using FieldInfo = Evmeto.Azure.Infrastructure.Integration.Data.FieldInfo;
using Evmeto.Azure.Infrastructure.Common;
using Evmeto.Azure.Infrastructure.Exceptions;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using ExceptionFactory = Evmeto.Azure.Infrastructure.Exceptions.ExceptionFactory;
using Evmeto.Azure.Infrastructure.Integration.Service;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;

namespace Evmeto.Azure.Infrastructure.Command
{
    public abstract class AzureCmdBase : PSCmdlet
    {
        /// <summary>
        /// Module identifier passed to the entitlement validator; every cmdlet derived from this
        /// class is checked against this one value.
        /// </summary>
        private const string ModuleId = "704262B5-F607-4F6E-8E4F-EC388133D6E0";

        /// <summary>
        /// Settings table that supplies both the license key and, through ServiceConfig, the Azure
        /// service settings; at position 0 it can be given without its name.
        /// </summary>
        [Parameter(Mandatory = true, Position = 0)]
        [ValidateNotNullOrEmpty]
        public Hashtable Connection { get; set; }

        public AzureServiceConfig ServiceConfig
        {
            // ConfigHelper runs on every read, so each access builds a new config; the derived
            // cmdlets read it once into a local.
            get { return ConfigHelper.CreateServiceConfig(Connection); }
        }

        #region Override Methods

        /// <summary>
        /// PowerShell calls this once per pipeline input, so the license check and the whole
        /// command, including a new processor AppDomain, repeat for each record; a failed check
        /// throws before ProcessCmd runs.
        /// </summary>
        protected override void ProcessRecord()
        {
            ValidateLicense();

            ProcessCmd();
        }

        #endregion

        #region Private Methods

        private void ValidateLicense()
        {
            // The Hashtable indexer gives null for a missing key; if the converted result is null
            // or empty, the command stops here.
            var licenseKey = new ValueConverter().Convert<string>(Connection["LicenseKey"]);
            if (licenseKey.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyConfigurationFieldEx("LicenseKey");
            }

            var validator = new Management.Common.Licensing.Validator.EntitlementValidator(licenseKey);
            validator.Validate(ModuleId);
        }

        protected abstract void ProcessCmd();

        #endregion

        #region Protected Methods


        protected static void ValidateRequiredParameter(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterEx(name);
            }
        }

        protected static void ValidateRequiredValue(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredValueException(name);
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Each field's Name selects a public instance property of the runtime type, and its Label
        /// becomes the note's name, in the order of fields; a field with no matching property still
        /// appears, with null, unless formatValue replaces that value.
        /// </summary>
        internal static PSObject ToPsObject<T>(T azureObj, IEnumerable<FieldInfo> fields, Func<object, FieldInfo, object> formatValue = null)
        {
            var psObject = new PSObject();

            foreach (var field in fields)
            {
                object value = null;
                var propInfo = azureObj.GetType().GetProperty(field.Name, BindingFlags.Public | BindingFlags.Instance);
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

        internal static string ToJson(object obj)
        {
            // JObject.FromObject expects the value to serialize to a JSON object; an array or a
            // primitive makes it throw.
            return JObject.FromObject(obj).ToString();
        }

        #endregion

        /// <summary>
        /// Called from the cmdlets' finally blocks, so it runs on both success and failure; a null
        /// domain throws ArgumentNullException at once.
        /// </summary>
        protected static void UnloadAppDomain(AppDomain appDomain)
        {
            if (appDomain == null)
            {
                throw new ArgumentNullException("appDomain");
            }

            try
            {
                AppDomain.Unload(appDomain);
            }
            catch (CannotUnloadAppDomainException)
            {
                // A domain that cannot be unloaded is left as it is, so this call never replaces
                // the cmdlet's result or the exception already in flight.
                return;
            }
        }
    }
}
