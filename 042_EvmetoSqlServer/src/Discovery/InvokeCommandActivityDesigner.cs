/*
 * Builds the design-time form for running a free-form SQL command. Once a database is chosen, it
 * offers an execute mode, adds the connection, timeout and command-text parameters, and declares
 * the output type that mode yields.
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
        public InvokeCommandActivityDesigner(IDatabaseServer databaseServer)
            : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault("Database Name");

            context.AddDiscovery("Database Name")
                   .WithValues(ListDatabaseNames());

            // Nothing beyond the database list is added until a database name is set.
            if (string.IsNullOrWhiteSpace(databaseName))
            {
                return;
            }

            var executeMode = context.Properties.GetValueOrDefault("Execute Mode");

            // While no mode has been chosen, ExecuteQuery is used both as the offered value and
            // for the output type below.
            if (string.IsNullOrWhiteSpace(executeMode))
            {
                executeMode = "ExecuteQuery";
            }

            context.AddDiscovery("Execute Mode")
                   .WithValue(executeMode)
                   .WithValues("ExecuteQuery", "ExecuteNonQuery", "ExecuteScaler");

            context.AddParameter(Names.Parameter.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            context.AddParameter(Names.Design.CommandTimeout)
                   .WithDataType(typeof(int))
                   .IsMandatory(false);

            context.AddParameter(Names.Command)
                   .WithDataType(typeof(string))
                   .IsMandatory(true);

            var outputType = GetOutputType(executeMode);
            context.AddOutputType(outputType);
        }

        /// <summary>
        /// Maps a mode to its output type: ExecuteQuery yields PSObject rows, ExecuteNonQuery an
        /// int and ExecuteScaler a plain object. The switch is an ordinal, case-sensitive match, so
        /// any other text, including "executequery", throws a DiscoveryException.
        /// </summary>
        private Type GetOutputType(string executeMode)
        {
            switch(executeMode)
            {
                case "ExecuteQuery":
                    return typeof(PSObject);
                
                case "ExecuteNonQuery":
                    return typeof(int);

                case "ExecuteScaler":
                    return typeof(object);
            }

            throw new DiscoveryException("Unable to determine output type.");
        }
    }
}
