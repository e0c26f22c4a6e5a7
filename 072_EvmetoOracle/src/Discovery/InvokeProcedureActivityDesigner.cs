/*
 * Designs a stored procedure call. It lists procedure names, and once a chosen name resolves to
 * procedure info, it adds connection and timeout. For each procedure parameter it then adds an
 * input, an output or both, according to the parameter's direction.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlTypes;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using ParameterDirection = System.Data.ParameterDirection;

namespace Evmeto.Oracle.Discovery
{
    public class InvokeProcedureActivityDesigner : OracleActivityDesigner
    {
        public InvokeProcedureActivityDesigner(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            var procedureNames = GetProcedureNames();

            context.Properties.TryGetValue(Names.ProcedureName, out var procedureName);

            // A lookup failure of any kind is treated like no selection, leaving only the picker.
            if (procedureName.IsNullOrEmpty() || !TryGetProcedureInfo(procedureName, out var procedureInfo))
            {
                context.AddDiscovery(Names.ProcedureName)
                    .WithOptions(procedureNames);

                return;
            }

            context.AddDiscovery(Names.ProcedureName)
                .WithOptions(procedureNames)
                .WithValue(procedureName);

            context.AddParameter(Names.Connection)
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            context.AddParameter(Names.CommandTimeout)
                .WithDataType(typeof(int))
                .IsMandatory(false);

            foreach(var parameter in procedureInfo.Parameters)
            {
                // TrimStart removes every leading '@', so "@@id" becomes "id".
                var parameterName = parameter.ParameterName.TrimStart(
                    "@".ToCharArray());

                // Input, InputOutput and ReturnValue parameters pass this check and become dynamic
                // inputs; only pure Output ones are skipped.
                if(parameter.Direction != ParameterDirection.Output)
                {
                    context.AddParameter(parameterName)
                        .IsDynamic()
                        .WithDataType(parameter.DataType);
                }

                // Output, InputOutput and ReturnValue pass here, so an InputOutput or ReturnValue
                // parameter appears as both an input and an output under the same name.
                if(parameter.Direction != ParameterDirection.Input)
                {
                    context.AddOutput(parameterName)
                        .WithDataType(parameter.DataType);
                }
            }
        }
    }
}
