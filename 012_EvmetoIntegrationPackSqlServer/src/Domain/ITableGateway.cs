/*
 * Declares the table operations used by TableExecutionContext: insert, select, update and delete
 * driven by input and filter collections, creating and polling a monitor, and looking up the
 * identity column name. A non-empty string returned by Insert is published as the identity.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface ITableGateway
    {
        string Insert(IInputCollection inputs);
        IEnumerable<IDataRecord> SelectRecords(IInputCollection inputs, IFilterCollection filters, Action<ISelectCommandBuilder> configure);
        int UpdateRecords(IInputCollection inputs, IFilterCollection filters);
        IMonitorBuilder CreateMonitorBuilder();
        IEnumerable<IDataRecord> MonitorRecords(IInputCollection inputs, IFilterCollection filters, IMonitorBuilder monitor);
        string GetIdentityColumn();
        int DeleteRecords(IFilterCollection filters);
    }
}
