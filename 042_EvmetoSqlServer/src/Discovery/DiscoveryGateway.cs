/*
 * Entry point for discovery: it reads the activity name from the context, builds the matching
 * designer or finalizer and hands the context to it. Designers are given a database server built
 * from the connection properties, while finalizers are created without any connection. Singular
 * and plural names map to the same class, and a name not listed raises a DiscoveryException.
 */
using System;
using System.Collections.Generic;

using Evmeto.IntegrationModule.Discovery;
using Evmeto.SqlServer.Domain;

namespace Evmeto.SqlServer.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            CreateActivityDesigner(context).DesignActivity(context);
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            CreateActivityFinalizer(context).FinalizeActivity(context);
        }

        /// <summary>
        /// Both factories end in this exception, so an unrecognized name surfaces the same way at
        /// design time and at finalize time.
        /// </summary>
        private static Exception ActivityNotFoundException(string name)
        {
            var message = $"The command {name} is not a recognized activity.";
            return new DiscoveryException(message);
        }

        /// <summary>
        /// The server is built before the name is checked, so an unknown activity with no
        /// ServerName property fails with the connection-field error rather than the not-found
        /// error.
        /// </summary>
        private static SqlActivityDesigner CreateActivityDesigner(IDesignContext context)
        {
            var server = GetDatabaseServer(context.Properties);

            switch (context.ActivityName)
            {
                case "Delete-SqlRow":
                case "Delete-SqlRows":
                    return new DeleteRowsActivityDesigner(server);

                case "Insert-SqlRow":
                    return new InsertRowActivityDesigner(server);

                case "Invoke-SqlProcedure":
                    return new InvokeProcedureActivityDesigner(server);

                case "Invoke-SqlCommand":
                    return new InvokeCommandActivityDesigner(server);

                case "Select-SqlRow":
                case "Select-SqlRows":
                    return new SelectRowsActivityDesigner(server);

                case "Update-SqlRow":
                case "Update-SqlRows":
                    return new UpdateRowsActivityDesigner(server);
            }

            throw ActivityNotFoundException(context.ActivityName);
        }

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
            }

            throw ActivityNotFoundException(context.ActivityName);
        }

        /// <summary>
        /// Connection details come from the design context's properties dictionary.
        /// </summary>
        private static IDatabaseServer GetDatabaseServer(IDictionary<string, string> parameters)
        {
            var settings = GetDatabaseSettings(parameters);
            return new DatabaseServer(settings);
        }

        private static DatabaseSettings GetDatabaseSettings(IDictionary<string, string> parameters)
        {
            // ServerName is always required, but only a missing key throws; an empty value is
            // passed through as the data source.
            var settings = new DatabaseSettings
            {
                DataSource = parameters.TryGetValue(Names.ServerName, out var serverName) ? serverName : throw ExceptionFactory.EmptyConnectionFieldException(Names.ServerName)
            };

            if (parameters.TryGetValue(Names.UseWindowsAuthentication, out var rawValue))
            {
                // Assigned only when the key exists. A value bool.TryParse rejects, such as "yes",
                // sets false, while "True" or "true" sets true.
                settings.IntegratedSecurity = bool.TryParse(rawValue, out var parsedValue) && parsedValue;
            }

            // Windows authentication needs no credentials, so user name and password are checked
            // only for SQL authentication, where a missing key for either one throws.
            if (settings.IntegratedSecurity) return settings;

            settings.UserId = parameters.TryGetValue(Names.UserName, out var userName) ? userName : throw ExceptionFactory.EmptyConnectionFieldException(Names.UserName);
            settings.Password = parameters.TryGetValue(Names.Password, out var userPassword) ? userPassword : throw ExceptionFactory.EmptyConnectionFieldException(Names.Password);

            return settings;
        }
    }
}
