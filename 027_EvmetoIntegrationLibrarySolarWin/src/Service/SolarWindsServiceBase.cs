using System;

namespace Evmeto.IntegrationLibrary.SolarWinds.Service;

/// <summary>
///     Base class for API Services
/// </summary>
public class SolarWindsServiceBase : IDisposable
{
    private bool _disposed;

    /// <summary>
    ///     Constructor, requires a config for SolarWinds URL
    /// </summary>
    protected SolarWindsServiceBase(SolarWindsServiceConfig config, ILogger logger)
    {
        Config = config;
        Logger = new SolarWindsServiceLogger(logger);

        // Each instance adds one handler; the resolver stays hooked until every instance is
        // disposed.
        AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolver.OnAssemblyResolve;
    }

    /// <summary>
    ///     The client config details
    /// </summary>
    public SolarWindsServiceConfig Config { get; }

    /// <summary>
    ///     The logger wrapper
    /// </summary>
    public SolarWindsServiceLogger Logger { get; }

    /// <summary>
    ///     <see cref="IDisposable.Dispose" />
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    ///     Optional Dispose method
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Repeat calls stop here, so an instance never removes more than its own handler.
        if (_disposed) return;
            
        if (disposing)
        {
            // Only explicit Dispose unhooks; the finalizer path leaves the handler attached.
            AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolver.OnAssemblyResolve;
        }

        _disposed = true;
    }

    //Base class finalizer
    ~SolarWindsServiceBase()
    {
        Dispose(false);
    }
}
