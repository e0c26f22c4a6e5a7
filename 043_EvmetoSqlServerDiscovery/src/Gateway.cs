/*
 * Routes design and finalize requests to a per-activity handler chosen by the activity name.
 * Design builds a database server from the context properties inside a DatabaseServerFactory and
 * lets the chosen designer fill the context. The factory is disposed as soon as design returns.
 * Finalize never touches a database and only picks a finalizer. Both switches accept the same
 * names, with singular and plural forms sharing one handler, and both throw DiscoveryException for
 * any other name, so a new activity must be added to both.
 */
using System;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.SqlServer.Discovery
{
    /// <summary>
    /// Discovery gateway for the integration module.
    /// </summary>
    public class Gateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            // The designer runs inside this using block, so all its server lookups happen before
            // the factory is disposed.
            using (var profiler = new DatabaseServerFactory())
            {
                var dbProvider = profiler.CreateDatabaseServer(context.Properties);
                // An unknown activity name throws here, after the server has been created but
                // before anything is added to the context.
                var activityDesigner = CreateActivityDesigner(context, dbProvider);
                activityDesigner.DesignActivity(context);
            }
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            var activityFinalizer = CreateActivityFinalizer(context);
            activityFinalizer.FinalizeActivity(context);
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so each switch default can write throw and
        /// the compiler sees that branch end.
        /// </summary>
        private static Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException($"The command {name} is not a recognized activity.");
        }

        private static SqlActivityDesigner CreateActivityDesigner(IDesignContext context, Domain.IDatabaseServer databaseProvider)
        {
            // C# string switches compare exactly, so "delete-sqlrow" matches no case and throws.
            switch (context.ActivityName)
            {
                case "Delete-SqlRow":
                case "Delete-SqlRows":
                    return new DeleteRowsActivityDesigner(databaseProvider);
                case "Insert-SqlRow":
                    return new InsertRowActivityDesigner(databaseProvider);
                case "Invoke-SqlProcedure":
                    return new InvokeProcedureActivityDesigner(databaseProvider);
                case "Invoke-SqlCommand":
                    return new InvokeCommandActivityDesigner(databaseProvider);
                case "Select-SqlRow":
                case "Select-SqlRows":
                    return new SelectRowsActivityDesigner(databaseProvider);
                case "Update-SqlRow":
                case "Update-SqlRows":
                    return new UpdateRowsActivityDesigner(databaseProvider);
                case "Get-SqlRowCount":
                    // Get-SqlRowCount has no plural form.
                    return new GetRowCountDesigner(databaseProvider);
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Picks the finalizer from the activity name; singular and plural names share one finalizer.
        /// </summary>
        private static SqlActivityFinalizer CreateActivityFinalizer(IFinalizeContext context)
        {
            switch (context.ActivityName)
            {
                case "Delete-SqlRow":
                case "Delete-SqlRows":
                    return new DeleteRowsActivityFinalizer();
                case "Insert-SqlRow":
                    return new InsertRowActivityFinalizer();
                case "Invoke-SqlProcedure":
                    return new InvokeProcedureActivityFinalizer();
                case "Invoke-SqlCommand":
                    return new InvokeCommandActivityFinalizer();
                case "Select-SqlRow":
                case "Select-SqlRows":
                    return new SelectRowsActivityFinalizer();
                case "Update-SqlRow":
                case "Update-SqlRows":
                    return new UpdateRowsActivityFinalizer();
                case "Get-SqlRowCount":
                    return new GetRowCountFinalizer();
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }
    }
}
