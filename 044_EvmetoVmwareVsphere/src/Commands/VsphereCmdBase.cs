/*
 * Serves as the shared base for the module's cmdlets, where each record passes a license check
 * read from the Connection hashtable before the subclass's ProcessCmd runs. Subclasses get a
 * service configuration built from that same hashtable. They also get static helpers that throw
 * module exceptions for empty or too-small inputs, and a reflection helper that copies chosen
 * properties of an object into a PSObject under given labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.Vmware.Vsphere.Common;
using Evmeto.Vmware.Vsphere.Common.vSphereObject;
using Evmeto.Vmware.Vsphere.Exceptions;

namespace Evmeto.Vmware.Vsphere.Commands
{
    public abstract class VsphereCmdBase : PSCmdlet
    {
        /// <summary>
        /// Fixed identifier handed to the entitlement validator; nothing here interprets its value.
        /// </summary>
        private const string ModuleId = "9FF3001A-BAB8-449A-8068-8834188F4A0A";

        protected abstract void ProcessCmd();

        [Parameter(Mandatory = true)]
        public Hashtable Connection { get; set; }

        public VsphereServiceConfig ServiceConfig
        {
            // Built anew on every get, so each read reflects the current contents of Connection.
            get { return VsphereConfigHelper.CreateServiceConfig(this.Connection); }
        }

        protected override void ProcessRecord()
        {
            // Runs first so that a failed license check throws before ProcessCmd does any work.
            this.ValidateLicense();
            this.ProcessCmd();
        }

        private void ValidateLicense()
        {
            // A missing key gives null from the Hashtable indexer; only null is rejected below, so
            // an empty string is not caught at this point.
            string licenseKey = new ValueConverter().Convert<string>(this.Connection["LicenseKey"]);
            if (licenseKey == null)
            {
                throw ExceptionFactory.EmptyConfigurationFieldException("LicenseKey");
            }

            EntitlementValidator licenseValidator = new EntitlementValidator(licenseKey);
            licenseValidator.Validate(ModuleId);
        }

        protected static void ValidateRequiredParameter(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredParameterException(name);
            }
        }

        protected static void ValidateRequiredValue(string name, string value)
        {
            if (value.IsNullOrEmpty())
            {
                throw ExceptionFactory.MissingRequiredValueException(name);
            }
        }

        protected static void ValidateMinValue(string name, long value, long minValue)
        {
            // The comparison is strict, so a value equal to minValue passes; with minValue 1, a
            // value of 0 throws and a value of 1 passes.
            if (value < minValue)
            {
                throw ExceptionFactory.ValueTooSmallException(name, minValue);
            }
        }

        /// <summary>
        /// The output's properties follow the order of fields, each named by the field's Label
        /// rather than by the property name used for the lookup.
        /// </summary>
        internal static PSObject ToPsObject<T>(T vSphereObj, IEnumerable<FieldInfo> fields)
        {
            var retobj = new PSObject();
            foreach (var fieldInfo in fields)
            {
                var propInfo = vSphereObj.GetType().GetProperty(fieldInfo.Name,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                object value = null;
                // A field with no public instance property of that name still becomes a property
                // with a null value, so the result holds one entry per field.
                if (propInfo != null)
                {
                    value = propInfo.GetValue(vSphereObj);
                }

                var note = new PSNoteProperty(fieldInfo.Label, value);
                retobj.Properties.Add(note);
            }

            return retobj;
        }
    }
}
