/*
 * Designs an activity that runs a free-form SQL command. The database list is always offered. Once
 * a database is chosen, the designer adds the execute mode, the connection, timeout and command
 * parameters, and an output type that depends on the mode. Without a database name it stops early,
 * so a first pass shows only the database choice.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeCommandActivityDesigner : SqlActivityDesigner
    {
        public InvokeCommandActivityDesigner(IDatabaseServer databaseServer) :
            base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            // The list is offered before the early return so the user can choose a database on the
            // first pass.
            context.AddDiscovery("Database Name")
                .WithOptions(ListDatabaseNames());

            // Should exit here if the database name isn't set.
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                return;
            }

            var mode = context.Properties.GetValueOrDefault("Execute Mode");
            if (string.IsNullOrWhiteSpace(mode))
            {
                // Defaulting to ExecuteQuery means GetOutputType always has a known mode on a
                // fresh design.
                mode = nameof(ExecutionMode.ExecuteQuery);
            }

            // These option strings must match the literals GetOutputType and
            // InvokeCommandActivityFinalizer compare against, including "ExecuteScaler".
            context.AddDiscovery("Execute Mode")
                .WithValue(mode)
                .WithOptions(nameof(ExecutionMode.ExecuteQuery),
                    nameof(ExecutionMode.ExecuteNonQuery),
                    nameof(ExecutionMode.ExecuteScaler));

            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);

            context.AddParameter("Command Timeout").WithDataType(typeof(int)).IsMandatory(false);

            context.AddParameter("Command").WithDataType(typeof(string)).IsMandatory(true);

            var outputType = GetOutputType(mode);
            context.AddOutputType(outputType);
        }

        /// <summary>
        /// Maps a mode name to the declared output type; for example "ExecuteNonQuery" yields
        /// typeof(int). Any other string throws DiscoveryException.
        /// </summary>
        private Type GetOutputType(string executeMode)
        {
            switch (executeMode)
            {
                case nameof(ExecutionMode.ExecuteQuery):
                    return typeof(PSObject);
                case nameof(ExecutionMode.ExecuteNonQuery):
                    return typeof(int);
                case nameof(ExecutionMode.ExecuteScaler):
                    return typeof(object);
                default:
                    throw new DiscoveryException("Unable to determine output type.");
            }
        }
    }
}
