/*
 * Describes one template parameter: name, type, default, allowed values, description, location and
 * resource-group flags, and an optional DatasourceInfo that supplies candidate values.
 * DatasourceInfo resolves by reflection, once in its constructor, a public instance method on a
 * service type whose parameters match a given name and type list, and a public property on the
 * item type that method returns. Callers set method arguments with FilterBy, then call GetData
 * with a service instance to invoke the method and turn each returned item into that property's
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTemplateParameter
    {
        public string Name { get; set; }

        public AzureTemplateDataType Type { get; set; }

        public string DefaultValue { get; set; }

        public IEnumerable<string> AllowedValues { get; set; }

        public string Description { get; set; }

        public DatasourceInfo Datasource { get; set; }

        public bool IsLocation { get; set; }

        public bool IsResourceGroup { get; set; }

        public bool HasAllowedValues => AllowedValues != null && AllowedValues.Any();

        public bool HasDataSource => Datasource != null;

        public class DatasourceInfo
        {
            public DatasourceInfo(System.Type serviceType, string serviceMethod, IList<Parameter> parameters, System.Type returnObjType, string returnObjProperty)
            {
                // Both lookups throw through ExceptionFactory when nothing matches, so a
                // constructed instance always holds a method and a property.
                _serviceMethod = GetMethod(serviceType, serviceMethod, parameters);
                _returnObjProperty = GetProperty(returnObjType, returnObjProperty);
                ServiceType = serviceType;
            }

            public System.Type ServiceType { get; }

            public IEnumerable<object> GetData(object serviceObject)
            {
                // Arguments are taken in the method's own parameter order by name; every parameter
                // must first be set through FilterBy, otherwise the dictionary indexer throws
                // KeyNotFoundException.
                var args = _serviceMethod.GetParameters().Select(p => _arguments[p.Name]).ToArray();
                var results = _serviceMethod.Invoke(serviceObject, args);

                // The result must be castable to IEnumerable<object>, i.e. a sequence of reference
                // types; a null result gives an empty list, and projection through the property is
                // lazy.
                return ((IEnumerable<object>)results)?.Select(ReturnValue)
                       ?? new List<object>();
            }

            private object ReturnValue(object r)
            {
                return _returnObjProperty.GetValue(r);
            }

            public bool HasFilter(string name)
            {
                // Lets a caller check a name before FilterBy, which throws for unknown names.
                return _serviceMethod.GetParameters().Any(p => p.Name == name);
            }

            public void FilterBy(string name, object value)
            {
                // Only names the method declares are accepted; setting the same name again
                // replaces the earlier value, and values stay for later GetData calls.
                var prop = _serviceMethod.GetParameters().FirstOrDefault(p => p.Name == name);

                if (prop == null)
                {
                    throw Exceptions.ExceptionFactory.InvalidFilterParameterEx(name, _serviceMethod.Name);
                }

                _arguments[name] = value;
            }

            private readonly MethodInfo _serviceMethod;
            private readonly PropertyInfo _returnObjProperty;
            private readonly IDictionary<string, object> _arguments = new Dictionary<string, object>();

            private static MethodInfo GetMethod(System.Type type, string methodName, IList<Parameter> parameters)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
                                 .FirstOrDefault(m => MethodMatches(m, methodName, parameters));

                if (method == default(MethodInfo))
                {
                    throw Exceptions.ExceptionFactory.InvalidMethodEx(methodName, type.Name);
                }

                return method;
            }

            private static PropertyInfo GetProperty(System.Type type, string propertyName)
            {
                var propInfo = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);

                if (propInfo == default(PropertyInfo))
                {
                    throw Exceptions.ExceptionFactory.InvalidPropertyEx(propertyName, type.Name);
                }

                return propInfo;
            }
            
            private static bool MethodMatches(MethodBase method, string name, IList<Parameter> parameters)
            {
                if (method.Name != name)
                {
                    return false;
                }

                var methodParameters = method.GetParameters();

                if (methodParameters.Length != parameters.Count)
                {
                    return false;
                }

                // Parameters match by position on both name and exact type, e.g. [resourceType:
                // string] matches M(string resourceType) but not M(object resourceType).
                return methodParameters.All(mp => mp.Name == parameters[mp.Position].Name && mp.ParameterType == parameters[mp.Position].Type);
            }

            public class Parameter
            {
                public string Name { get; set; }
                public System.Type Type { get; set; }
            }
        }

    }

}
