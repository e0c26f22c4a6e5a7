using System;
using System.Diagnostics;

namespace Evmeto.HaloItsm.Internal
{
    /// <summary>
    /// Extension methods that apply to <see cref="AppDomain"/>.
    /// </summary>
    public static class AppDomainExtensions
    {
        /// <summary>
        /// Creates an instance of <typeparamref name="T"/> in the AppDomain, using the given <paramref name="arguments"/> to
        /// find a matching constructor.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="appDomain">The <see cref="AppDomain"/>.</param>
        /// <param name="arguments">The constructor arguments.</param>
        /// <returns>The instance.</returns>
        /// <exception cref="TypeLoadException">
        /// The requested type could not be found.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        /// The assembly or one of its dependencies could not be found.
        /// </exception>
        /// <exception cref="BadImageFormatException">
        /// The file referenced by assemblyName is not a valid assembly.
        /// </exception>
        /// <exception cref="FileLoadException">
        /// A referenced assembly or one of its dependencies could not be loaded. The
        /// underlying exception is available through the <see cref="Exception.InnerException"/>
        /// property.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// Attempt to create custom constructors
        /// </exception>
        /// <exception cref="UnauthorizedAccessException">
        /// The caller does not have the appropriate permission to call this constructor.
        /// </exception>
        /// <exception cref="MissingMethodException">
        /// No matching constructor was found.
        /// </exception>
        /// <exception cref="MemberAccessException">
        /// Cannot create an instance of an abstract class,
        /// entry point
        /// </exception>
        /// <exception cref="TargetInvocationException">
        /// The constructor being called throws an exception.
        /// </exception>
        /// <exception cref="COMException">
        /// The COM component does not have a default interface. The assembly does not have a type library. The type is not visible to COM.
        /// </exception>
        public static T CreateInstanceInDomain<T>(this AppDomain appDomain, params object[] arguments) where T : class
        {
            // The type is resolved by its full assembly name, so the target domain must be able to
            // load the same assembly this one loaded T from.
            var assemblyName = typeof(T).Assembly.FullName;
            var typeName = typeof(T).FullName;

            // The unwrapped object is cast to T; for a MarshalByRefObject type such as
            // DomainMapper the caller receives a proxy and every call crosses the domain boundary.
            return (T)appDomain.CreateInstanceAndUnwrap(
                assemblyName,
                typeName,
                false,
                System.Reflection.BindingFlags.Default,
                default,
                arguments,
                default,
                default);
        }

        /// <summary>
        /// Unloads the given <paramref name="appDomain"/>, swallowing any <see cref="CannotUnloadAppDomainException"/>.
        /// </summary>
        public static void Unload(this AppDomain appDomain, Action<CannotUnloadAppDomainException> onErrorAction = null)
        {
            // Only CannotUnloadAppDomainException is caught; any other failure from
            // AppDomain.Unload still reaches the caller.
            try
            {
                AppDomain.Unload(appDomain);
            }
            catch (CannotUnloadAppDomainException e)
            {
                // The callback runs before the trace line, and the exception is not rethrown
                // whether or not a callback is given.
                onErrorAction?.Invoke(e);

                Trace.WriteLine($"Could not unload AppDomain: {e}");
            }
        }
    }
}
