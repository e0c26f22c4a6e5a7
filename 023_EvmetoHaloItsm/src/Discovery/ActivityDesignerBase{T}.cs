/*
 * Ties designer helpers to the activity type T: a property of T is found by name through
 * reflection, and its name and unwrapped type become an activity parameter registered through the
 * base AddParameter, so repeated calls with one name reuse one builder.
 */
using System;
using System.Reflection;
using Evmeto.HaloItsm.Core;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.HaloItsm.Discovery
{
    internal abstract class ActivityDesignerBase<T> : ActivityDesignerBase
    {
        protected ActivityDesignerBase(IDesignContext context, IHaloConnection connection)
            : base(context, connection)
        {
        }

        public Type ActivityType => typeof(T);

        /// <summary>
        /// Creates an <see cref="IActivityParameterBuilder"/> from the <see cref="PropertyInfo"/> with the specified <paramref name="name"/>
        /// </summary>
        /// <param name="name">The name of a property of the <see cref="ActivityDesignerBase{T}.ActivityType"/></param>
        /// <returns>An initialized <see cref="IActivityParameterBuilder"/></returns>
        public IActivityParameterBuilder AddSmartParameter(string name)
        {
            PropertyInfo pInfo = GetProperty(name);
            // GetParameterType unwraps a nullable type, then an array's element type, so an int?
            // property gives int, while an int?[] property gives int?.
            var pType = GetParameterType(pInfo.PropertyType);

            // The second Nullable unwrap handles the int?[] case above, so an int?[] property ends
            // with the data type int.
            return AddParameter(pInfo.Name)
                   .WithDisplayName(pInfo.Name)
                   .WithDataType(Nullable.GetUnderlyingType(pType) ?? pType);
        }

        protected void DesignUsingParameterSet(string parameterSetName)
        {
            DesignUsingParameterSet(ActivityType, parameterSetName);
        }

        protected Type GetParameterType(Type propertyType)
        {
            propertyType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            return propertyType.GetElementType() ?? propertyType;
        }

        /// <summary>
        /// The lookup is case-sensitive and covers public properties only; a name not found throws
        /// an ArgumentException naming T.
        /// </summary>
        protected PropertyInfo GetProperty(string name) =>
            ActivityType.GetProperty(name) ?? throw PropertyNotFoundException(name);

        private static Exception DiscoveryNotFoundException(string name)
        {
            return new DiscoveryException($"The property {name} is not discoverable.");
        }

        private Exception PropertyNotFoundException(string name)
        {
            return new ArgumentException($"The class {ActivityType.Name} does not have a {name} property.");
        }
    }
}
