/*
 * Design-time operations an activity uses to build its inputs, filters and outputs from a table,
 * its joins or a stored procedure; DesignContext implements it.
 */
using Evmeto.IntegrationPack.SqlServer.Data;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.SqlServer.Domain
{
    public interface ITableDesignContext
    {
        void AddProcedureBrowser();
        IActivityInput AddTableBrowser(string name);
        void AddOutput(ColumnInfo column);
        void AddParameters(string procedureName);
        SchemaTable GetSchemaTable(string name);
        /// <summary>
        /// These return the context so calls can be chained; Join returns the concrete
        /// DesignContext instead.
        /// </summary>
        ITableDesignContext AddFilters();
        ITableDesignContext AddOutputs();
        void AddOutputs(IEnumerable<ColumnInfo> columns);
        void AddOutputs(IEnumerable<ParameterInfo> parameters);
        DesignContext Join(string name);
        ITableDesignContext AddInputsForUpdate();
        ITableDesignContext AddInputsForInsert();
        void AddInputs(IEnumerable<ParameterInfo> parameters);
    }
}
