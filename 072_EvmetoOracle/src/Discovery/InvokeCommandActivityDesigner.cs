/*
 * Designs a free-form command activity; it needs no database lookup, so every parameter is added
 * at once rather than after a selection.
 */
using System.Collections;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;

namespace Evmeto.Oracle.Discovery
{
    public class InvokeCommandActivityDesigner : OracleActivityDesigner
    {
        public InvokeCommandActivityDesigner(
            IDatabaseGateway database)
            : base(database)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            context.Properties.TryGetValue(Names.ExecuteMode, out var executeMode);

            // The value may still be null when no mode is chosen. The three options are the
            // gateway member names ExecuteQuery, ExecuteNonQuery and ExecuteScaler, which the
            // finalizer also uses as parameter set names.
            context.AddDiscovery(Names.ExecuteMode)
                .WithValue(executeMode)
                .WithOptions(nameof(IDatabaseGateway.ExecuteQuery), 
                    nameof(IDatabaseGateway.ExecuteNonQuery), 
                    nameof(IDatabaseGateway.ExecuteScaler));

            context.AddParameter(Names.Connection)
                .WithDataType(typeof(Hashtable))
                .IsMandatory();

            context.AddParameter(Names.CommandTimeout)
                .WithDataType(typeof(int))
                .IsMandatory(false);

            context.AddParameter(Names.Command)
                .WithDataType(typeof(string))
                .IsMandatory();
        }
    }
}
