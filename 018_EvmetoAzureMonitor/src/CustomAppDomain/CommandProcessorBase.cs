/*
 * Base for command processors that live in a child AppDomain. Because it derives from
 * MarshalByRefObject, the cmdlet holds a proxy and every call crosses into that domain. A subclass
 * creates its AlertService from the service configuration and uses ToPsObject to turn returned
 * objects into PowerShell rows. The cmdlet calls Dispose before unloading the domain.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using System.Net;
using Evmeto.Azure.Infrastructure.Integration.Data;
using Evmeto.Azure.Infrastructure.Integration.Service;
using FieldInfo = Evmeto.Azure.Infrastructure.Integration.Data.FieldInfo;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    [Serializable]
    public abstract class CommandProcessorBase : MarshalByRefObject, IDisposable
    {
        #region Properties

        public System.AppDomain AppDomain { get; set; }
        protected AlertService AlertService { get; private set; }

        #endregion

        #region Construction

        static CommandProcessorBase()
        {
            // Ensure modern security protocols are used for all connections.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        #endregion

        #region Public Methods and Operators

        public void Dispose()
        {
            // Null-safe, so disposing a processor whose service was never created does nothing.
            AlertService?.Dispose();
        }

        #endregion

        #region Methods

        protected void CreateAlertService(AzureServiceConfig serviceConfig)
        {
            AlertService = new AlertService(new AlertServiceConfig(serviceConfig));
        }

        internal static PSObject ToPsObject<T>(T azureObj, IEnumerable<FieldInfo> fields, Func<object, FieldInfo, object> formatValue = null)
        {
            var objOut = new PSObject();
            foreach (var field in fields)
            {
                object value = null;
                var type = azureObj.GetType();
                // A field with no matching public instance property still becomes a column,
                // holding null or whatever formatValue returns for null.
                var pi = type.GetProperty(field.Name, BindingFlags.Public | BindingFlags.Instance);
                if (pi != null)
                {
                    value = pi.GetValue(azureObj, null);
                }
                if (formatValue != null)
                {
                    value = formatValue(value, field);
                }
                objOut.Properties.Add(new PSNoteProperty(field.Label, value));
            }
            return objOut;
        }

        #endregion
    }
}
