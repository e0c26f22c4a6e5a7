/*
 * Per-table operations: Delete, Update, Select and Monitor return a row count, Insert returns
 * nothing, and the last two take a delegate that configures the query.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;


namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    internal interface ITableExecutionContext
    {
        int Delete();

        void Insert();

        int Update();

        int Select(Action<ISelectCommandBuilder> configure);

        int Monitor(Action<IMonitorBuilder> configure);
    }
}
