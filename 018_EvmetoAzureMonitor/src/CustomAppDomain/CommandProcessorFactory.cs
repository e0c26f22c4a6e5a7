/*
 * Creates a processor of type T inside a new AppDomain and returns a proxy to it. The proxy is
 * stamped with that domain so the caller, which owns it, can unload it after use.
 */
using System;

namespace Evmeto.Azure.Monitor.CustomAppDomain
{
    public static class CommandProcessorFactory
    {
        public static T CreateCommandProcessor<T>() where T : CommandProcessorBase
        {
            var appDomain = AppDomainFactory.CreateAppDomain();
            var commandProcessor = (T)appDomain.CreateInstanceAndUnwrap(
                typeof(T).Assembly.FullName,
                typeof(T).FullName ?? throw new NullReferenceException("typeof(T).FullName is null"));
            commandProcessor.AppDomain = appDomain;
            return commandProcessor;
        }
    }
}
