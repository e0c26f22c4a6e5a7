using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Microsoft.SharePoint.Client;
using TimeZone = Microsoft.SharePoint.Client.TimeZone;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    /// <summary>
    /// Collects only the site properties the activity received, then applies them to a Web by
    /// reflection.
    /// </summary>
    public class UpdateSiteProperties
    {
        readonly IExecuteContext _ctx;
        readonly IDictionary<string, object> _properties = new Dictionary<string, object>();

        public UpdateSiteProperties(IExecuteContext ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// Set a property on the object to be updated. If this value is not present in
        /// ctx.ContainsInput, the default value will not be modified.
        /// </summary>
        /// <param name="displayName">Display name of the properties,
        /// as shown by Get-SPOSite.</param>
        /// <param name="internalName">Internal name of the property,
        /// as defined by the client update object.</param>
        /// <param name="inputType">Specifies the type of the input.</param>
        public void SetProperty(string displayName, string internalName, Type inputType)
        {
            // Absent inputs are skipped, so the web keeps its current value for them.
            if (_ctx.ContainsInput(displayName))
            {
                SetProperty(internalName, _ctx.GetInputValue(displayName, inputType));
            }
        }

        private void SetProperty(string name, object value)
        {
            // Setting the same internal name again replaces the earlier value.
            _properties[name] = value;
        }

        /// <summary>
        /// Sets the values on the provided web.
        /// </summary>
        /// <param name="web">Web object to set properties on.</param>
        /// <remarks>SharePoint Language and Locale properties return the LCID e.g. 1033. Best mechanism to set the property is to use <see cref="LocaleCollection"/>
        /// </remarks>
        public void SetWebProperties(Web web, SharePointContext context)
        {
            //Setting the Time zone would make the web object throw a ServerHide/Unavailable exception,
            //because the object needs to be disposed and re-created.
            if (_properties.ContainsKey("TimeZone"))
            {
                //TZ is not a valid value. Need to load the object. Loading  
                //it on the initial web object would make Set fail. Must be a
                //different object.
                LoadTimeZone(web, context);
            }

            foreach (KeyValuePair<string, object> kvp in _properties)
            {
                string propertyName = kvp.Key;
                switch (propertyName)
                {
                //Setting locale and TZ is different to the other properties
                case "LocaleId":
                    // The locale arrives as a name and is mapped to an LCID; an unknown
                    // non-numeric name becomes 0.
                    var localeId = ((IExecuteContextSp)_ctx).SpService.Config.LocaleOptions.LcidFrom((string)kvp.Value);
                    web.RegionalSettings.LocaleId = localeId;
                    continue;
                case "TimeZone":
                    web.RegionalSettings.TimeZone = (TimeZone) kvp.Value;
                    continue;
                }

                PropertyInfo member = web.GetType().GetProperty(propertyName,
                    BindingFlags.Instance | BindingFlags.Public);
                if (member == null)
                {
                    throw ExceptionFactory.InvalidProperty(propertyName);
                }

                // Read-only properties are silently skipped rather than raising an error.
                if (member.CanWrite)
                {
                    member.SetValue(web, kvp.Value, null);
                }
            }
        }

        /// <summary>
        /// Load the TimeZone collection (Invalid), get the one we want, and load
        /// that so we can pass it as a valid value back.
        /// </summary>
        /// <param name="web">new web object, not the one where regionalsettings return exceptions.</param>
        private void LoadTimeZone(Web web, SharePointContext context)
        {
            // Costs an extra round trip to list all time zones so the description can be matched.
            context.Load(web.RegionalSettings.TimeZones);
            context.ExecuteQuery("Load time zones");

            var expected = (string) _properties["TimeZone"];
            foreach (TimeZone timeZone in web.RegionalSettings.TimeZones)
            {
                // Match is exact and case-sensitive on the description text.
                if (timeZone.Description == expected)
                {
                    // Fetched through context.Web rather than the passed web so the passed web's
                    // regional settings stay usable for the set.
                    TimeZone valid = context.Web.RegionalSettings.TimeZones.GetById(timeZone.Id);
                    context.Load(valid);
                    context.ExecuteQuery("Load time zone");

                    // Replaces the description string with the loaded object that SetWebProperties
                    // expects.
                    _properties["TimeZone"] = valid;
                    return;
                }
            }

            // No description matched, so the requested time zone is rejected.
            throw ExceptionFactory.InvalidTimeZoneSpecified(expected);
        }

        /// <summary>
        /// Returns null for properties that were never set, as well as for ones set to null.
        /// </summary>
        public object this[string internalName]
        {
            get
            {
                if (!_properties.ContainsKey(internalName))
                {
                    return null;
                }
                return _properties[internalName];
            }
        }
    }
}
