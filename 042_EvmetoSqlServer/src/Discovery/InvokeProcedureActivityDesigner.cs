/*
 * Builds the design-time form for calling a stored procedure: database, then procedure, then
 * execute mode, followed by connection and timeout parameters and one dynamic parameter per
 * writable procedure parameter. Each selection that is still empty ends the pass early. Changing
 * the database clears the procedure choice.
 */
using System;
using System.Collections;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class InvokeProcedureActivityDesigner : SqlActivityDesigner
    {
        public InvokeProcedureActivityDesigner(IDatabaseServer databaseServer)
            : base(databaseServer)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var databaseName = context.Properties.GetValueOrDefault(Names.Design.DatabaseName);

            context.AddDiscovery(Names.Design.DatabaseName)
                   .WithValues(ListDatabaseNames());

            if (string.IsNullOrEmpty(databaseName))
            {
                return;
            }

            var target = GetDatabase(databaseName);

            var procedureName = context.HasPropertyChanged(Names.Design.DatabaseName)
                                    ? string.Empty
                                    : context.Properties.GetValueOrDefault(Names.ProcedureName);

            context.AddDiscovery(Names.ProcedureName)
                   .WithValues(target.ListProcedureNames())
                   .WithValue(procedureName);

            if (string.IsNullOrEmpty(procedureName))
            {
                return;
            }

            // A missing or empty mode falls back to ExecuteQuery.
            context.Properties.TryGetValue(Names.Design.ExecuteMode, out var executionMode);

            if (string.IsNullOrEmpty(executionMode))
            {
                executionMode = "ExecuteQuery";
            }

            context.AddDiscovery(Names.Design.ExecuteMode)
                   .WithValue(executionMode)
                   .WithValues("ExecuteQuery", "ExecuteNonQuery", "ExecuteScaler");

            // Names.Design.Connection holds the same text as the Names.Parameter.Connection used
            // by the other designers.
            context.AddParameter(Names.Design.Connection)
                   .WithDataType(typeof(Hashtable))
                   .IsMandatory(true);

            context.AddParameter(Names.Design.CommandTimeout)
                   .WithDataType(typeof(int))
                   .IsMandatory(false);

            var procedure = target.GetProcedure(procedureName);
            var procedureParameters = procedure.Parameters;

            // True only for the exact text "ExecuteNonQuery", compared ordinally.
            var isQuery = string.Equals(executionMode, "ExecuteNonQuery", StringComparison.Ordinal);

            foreach (var parameter in procedureParameters)
            {
                // The leading at-sign is removed so the parameter shows by its bare name, for
                // example "@CustomerId" becomes "CustomerId". TrimStart strips every leading "@",
                // not just one.
                var dynamicParameterName = parameter.Name.TrimStart("@".ToCharArray());

                // Read-only procedure parameters get no input.
                if (!parameter.IsReadOnly)
                {
                    context.AddParameter(dynamicParameterName)
                       .WithDataType(parameter.DataType)
                       .IsDynamic(true);
                }    

                // In ExecuteNonQuery mode, each writable parameter is also declared as an output
                // with the same name and type; other modes add no outputs here.
                if (isQuery && !parameter.IsReadOnly)
                {
                    context.AddOutput(dynamicParameterName)
                           .WithDataType(parameter.DataType);
                }                    
            }
        }
    }
}
