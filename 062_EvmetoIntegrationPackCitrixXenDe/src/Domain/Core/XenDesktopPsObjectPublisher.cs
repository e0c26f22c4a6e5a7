/*
 * Publishes each PSObject as one Orchestrator result row keyed by binding display names, then
 * publishes the total record count when it is known. Array, enumerable and dictionary bindings
 * become JSON text, and DateTime becomes formatted text. Other values pass through from
 * XenDesktopPsObject, and ItemCount counts the rows published.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Web.Script.Serialization;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public class XenDesktopPsObjectPublisher : IPsObjectPublisher
    {
        /// <summary>
        /// The format has no zone designator, so the DateTime's Kind does not appear in the text.
        /// </summary>
        public static string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fff";

        private readonly ICollection<PSObject> _psObjects;
        private readonly IEnumerable<OutputBinding> _bindings;
        private readonly JavaScriptSerializer _jsonSerializer = new JavaScriptSerializer();
        /// <summary>
        /// The constructor overwrites this initial value with the collection's count.
        /// </summary>
        private readonly int _totalRecordCount = PsObjectCollection.InvalidTotalRecordCount; // "Total Record Count" task parameter value


        public XenDesktopPsObjectPublisher(PsObjectCollection psObjColl, IEnumerable<OutputBinding> bindings)
        {
            this._psObjects = psObjColl.PsObjects;
            this._totalRecordCount = psObjColl.TotalRecordCount;
            this._bindings = bindings;

            this.ItemCount = 0;
        }

        public int ItemCount
        {
            get;
            private set;
        }

        public virtual void Publish(IActivityResponse response)
        {
            foreach (var processedContainer in _psObjects.Select(x => new XenDesktopPsObject(x)))
            {
                IDictionary<string, object> resultData = CreatePublishDataSet(processedContainer);

                response.Publish((System.Collections.IDictionary)resultData);

                // ItemCount is not reset at the start of Publish, so a second call adds to the
                // first call's count.
                ItemCount++;
            }
            // Publish the total record count only when it is known
            if (_totalRecordCount > PsObjectCollection.InvalidTotalRecordCount)
            {
                // A count of zero is still published; only values at or below -1 are skipped.
                response.Publish("Total Record Count", _totalRecordCount);
            }
        }
        
        private IDictionary<string, object> CreatePublishDataSet(XenDesktopPsObject obj)
        {
            // ToDictionary throws if two bindings share a DisplayName.
            return _bindings.ToDictionary(x => x.DisplayName, x => GetStringValue(x.PropertyName, x.PropertyType, obj));
        }

        private object GetStringValue(string propertyName, Type propertyType, XenDesktopPsObject obj)
        {
            var value = obj.GetValue(propertyName, propertyType);

            // Is the property type an IEnumerable thing? If so, JSON serializer the array that we know it is
            if (propertyType == typeof(int[]) || propertyType == typeof(System.Collections.IEnumerable) || propertyType == typeof(System.Collections.IDictionary))
            {
                // The PSObject wrapper is unwrapped so that the serializer sees the underlying
                // object.
                if (value is PSObject)
                {
                    value = (value as PSObject).BaseObject;
                }
                
                return _jsonSerializer.Serialize(value);
            }
            else if (propertyType == typeof(DateTime))
            {
                return DateTimeToString(value);
            }

            return value;
        }

        private static string DateTimeToString(object value)
        {
            try
            {
                // A value that is not a DateTime makes the cast throw, and null is returned
                // instead.
                return value == null ? null : ((DateTime)value).ToString(DateTimeFormat);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
