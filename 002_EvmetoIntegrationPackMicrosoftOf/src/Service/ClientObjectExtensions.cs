/*
 * Reads properties from SharePoint client objects without throwing when the server object is null
 * or the property was never loaded. Each typed getter calls GetAvailableProperty, which checks
 * IsNull and IsPropertyAvailable and then reads the public instance property by reflection. A null
 * from any of these steps becomes a default value: false, an empty string, 0 or DateTime.MinValue.
 */
using System;
using System.Reflection;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Microsoft.SharePoint.Client;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public static class ClientObjectExtensions
    {
        public static bool IsNull(this ClientObject clientObject)
        {
            if (clientObject == null)
            {
                return true;
            }
            // ServerObjectIsNull is a nullable flag; when it has no value the object counts as not
            // null, so only an explicit true is treated as null.
            return (!clientObject.ServerObjectIsNull.HasValue) ? false : clientObject.ServerObjectIsNull.Value;
        }

        public static bool GetBoolProperty(this ClientObject clientObject, string propertyName)
        {
            object objValue = GetAvailableProperty(clientObject, propertyName);
            if (objValue == null)
            {
                return false;
            }

            // Unboxing needs the exact type, so a value that is not a boxed bool throws
            // InvalidCastException here.
            return (bool)objValue;
        }

        public static string GetStrProperty(this ClientObject clientObject, string propertyName)
        {
            object objValue = GetAvailableProperty(clientObject, propertyName);
            if (objValue == null)
            {
                return string.Empty;
            }

            return objValue.ToString();
        }

        public static int GetIntProperty(this ClientObject clientObject, string propertyName)
        {
            object objValue = GetAvailableProperty(clientObject, propertyName);
            if (objValue == null)
            {
                return 0;
            }

            // A property whose value is boxed as uint or long fails this int unboxing even when
            // the number would fit.
            return (int)objValue;
        }

        public static uint GetUintProperty(this ClientObject clientObject, string propertyName)
        {
            object objValue = GetAvailableProperty(clientObject, propertyName);
            if (objValue == null)
            {
                return 0;
            }

            // The same exact-type rule applies: an int-typed property fails here even when its
            // value is positive.
            return (uint)objValue;
        }

        public static DateTime GetDateTimeProperty(this ClientObject clientObject, string propertyName)
        {
            object objValue = GetAvailableProperty(clientObject, propertyName);
            if (objValue == null)
            {
                return DateTime.MinValue;
            }

            return (DateTime)objValue;
        }

        public static object GetAvailableProperty(this ClientObject clientObject, string propertyName)
        {
            if (clientObject.IsNull())
            {
                return null;
            }

            // Properties not fetched by an earlier Load and ExecuteQuery report unavailable, so
            // unloaded values come back as null instead of throwing.
            if (!clientObject.IsPropertyAvailable(propertyName))
            {
                return null;
            }

            return clientObject.GetProperty(propertyName);
        }

        public static object GetProperty(this ClientObject clientObject, string propertyName)
        {
            try
            {
                if (clientObject.IsNull())
                {
                    return null;
                }

                // The lookup uses the runtime type and must match a public instance property name
                // exactly, including case.
                PropertyInfo propertyInfo = clientObject.GetType().GetProperty(propertyName,
                    BindingFlags.Instance | BindingFlags.Public);
                if (propertyInfo == null)
                {
                    // An unknown name is an error, unlike an unloaded one, which
                    // GetAvailableProperty turns into null.
                    throw ExceptionFactory.InvalidProperty(propertyName);
                }

                return propertyInfo.GetValue(clientObject);
            }
            catch (ServerObjectNullReferenceException)
            {
                // A server-object-null exception gives the same null result as the IsNull check.
                return null;
            }
        }
    }
}
