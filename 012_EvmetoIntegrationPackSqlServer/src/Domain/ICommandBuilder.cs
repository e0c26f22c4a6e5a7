/*
 * A command being built: its SQL text plus a delegate hook for adding parameters.
 */
using System;


namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    internal interface ICommandBuilder
    {
        string CommandText { get; set; }
        void ConfigureParameters(Action<IParameterCollection> configureDelegate);
    }
}
