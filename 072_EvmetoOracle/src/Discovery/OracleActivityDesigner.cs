/*
 * Base class for activity designers: it keeps the gateway that DiscoveryGateway builds and exposes
 * the list and lookup helpers that subclasses call from DesignActivity.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common;
using System;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public abstract class OracleActivityDesigner
    {
        protected OracleActivityDesigner(
            IDatabaseGateway database)
        {
            Database = database;
        }

        protected IDatabaseGateway Database { get; }

        public abstract void DesignActivity(IDesignContext context);

        /// <summary>
        /// The list helpers pass the gateway's results through unchanged and catch nothing, so a
        /// failing listing propagates out of DesignActivity.
        /// </summary>
        protected IEnumerable<string> GetProcedureNames()
        {
            return Database.GetProcedureNames();
        }

        protected IEnumerable<string> GetTableNames()
        {
            return Database.GetTableNames();
        }

        protected IEnumerable<string> GetTableAndViewNames()
        {
            return Database.GetTableAndViewNames();
        }

        protected IEnumerable<string> GetTableAndWriteableViewNames()
        {
            return Database.GetTableAndWriteableViewNames();
        }

        /// <summary>
        /// Any exception from the lookup becomes false with a null result. A misspelled, dropped or
        /// unreachable procedure therefore all look the same to the caller, which then shows only
        /// the picker.
        /// </summary>
        protected bool TryGetProcedureInfo(string procedureName, out ProcedureInfo result)
        {
            try
            {
                result = Database.GetProcedureInfo(procedureName);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Table schemas follow the same pattern: exceptions are caught and reported as false, with
        /// result set to null.
        /// </summary>
        protected bool TryGetSchema(string tableName, out SchemaTable result)
        {
            try
            {
                result = Database.GetSchemaTable(tableName);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
