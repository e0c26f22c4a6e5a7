using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Late-bound access to the members of the SOAP client and its request and response types, which are generated
    /// and compiled from the WSDL at run time. Properties are public instance properties found by exact name; a
    /// missing property reads as null, and setting one throws.
    /// </summary>
    public static class Reflect
    {
        private const BindingFlags Public = BindingFlags.Public | BindingFlags.Instance;

        public static IEnumerable<PropertyInfo> GetProperties(object source) => source.GetType().GetProperties(Public);

        public static PropertyInfo GetProperty(object source, string name) => source.GetType().GetProperty(name, Public);

        public static bool HasProperty(Type type, string name) => type.GetProperty(name, Public) != null;

        public static object GetPropertyValue(object source, string name) => GetProperty(source, name)?.GetValue(source, null);

        public static T GetPropertyValue<T>(object source, string name) => (T)GetPropertyValue(source, name);

        /// <summary>A string value is converted to the property's type, so "10" fills an int property.</summary>
        public static void SetPropertyValue(object target, string name, object value)
        {
            var property = GetProperty(target, name)
                ?? throw new MissingMemberException(target.GetType().Name, name);
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
            {
                value = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }

            property.SetValue(target, value, null);
        }

        public static MethodInfo GetNamedMethod(Type type, string name) =>
            type.GetMethods(Public).FirstOrDefault(m => m.Name == name)
            ?? throw new MissingMethodException(type.Name, name);

        public static object InvokeMethod(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
