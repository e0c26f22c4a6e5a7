/*
 * Entry point for design-time discovery. DesignActivity and FinalizeActivity each build a database
 * gateway from the context's properties, pick the designer or finalizer that matches the activity
 * name, and hand the context to it. Both dispatch switches recognise the same six names, so adding
 * an activity means adding a case to each. A new gateway and connection factory are built on every
 * call, and nothing is kept between calls.
 */
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Oracle.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using System;
using System.Collections;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            var activityDesigner = CreateActivityDesigner(context);

            activityDesigner.DesignActivity(context);
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            var activityDesigner = CreateActivityFinalizer(context);

            activityDesigner.FinalizeActivity(context);
        }

        /// <summary>
        /// Returned rather than thrown, so each switch's default case can throw it inline.
        /// </summary>
        private Exception ActivityNotFoundException(string name)
        {
            return new DiscoveryException($"The command {name} is not a recognized activity.");
        }

        private OracleActivityDesigner CreateActivityDesigner(IDesignContext context)
        {
            // The gateway is built before the switch, so missing connection fields are reported
            // ahead of an unknown activity name.
            var database = CreateDatabaseGateway(context.Properties);

            // Names are matched exactly and case-sensitively; for example, "select-oraclerow"
            // reaches the default case and throws a DiscoveryException.
            switch(context.ActivityName)
            {
                case "Delete-OracleRow":
                    return new DeleteActivityDesigner(database);

                case "Insert-OracleRow":
                    return new InsertActivityDesigner(database);

                case "Invoke-OracleProcedure":
                    return new InvokeProcedureActivityDesigner(database);

                case "Invoke-OracleCommand":
                    return new InvokeCommandActivityDesigner(database);

                case "Select-OracleRow":
                    return new SelectActivityDesigner(database);

                case "Update-OracleRow":
                    return new UpdateActivityDesigner(database);

                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        private OracleActivityFinalizer CreateActivityFinalizer(IFinalizeContext context)
        {
            var database = CreateDatabaseGateway(context.Properties);

            switch (context.ActivityName)
            {
                case "Delete-OracleRow":
                    return new DeleteRowsActivityFinalizer(database);

                case "Insert-OracleRow":
                    return new InsertActivityFinalizer(database);

                case "Invoke-OracleProcedure":
                    return new InvokeProcedureActivityFinalizer(database);

                case "Invoke-OracleCommand":
                    return new InvokeCommandActivityFinalizer(database);

                case "Select-OracleRow":
                    return new SelectActivityFinalizer(database);

                case "Update-OracleRow":
                    return new UpdateActivityFinalizer(database);

                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        private IDatabaseGateway CreateDatabaseGateway(
            IDictionary<string, string> properties)
        {
            // An absent key leaves the out variable null, so IsNullOrEmpty rejects both a missing
            // and an empty value. The four required fields are checked in order, and only the
            // first failure is reported.
            properties.TryGetValue(Names.HostName, out var host);

            if (host.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException(Names.HostName);

            properties.TryGetValue(Names.ServiceName, out var serviceName);

            if (serviceName.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException(Names.ServiceName);

            properties.TryGetValue(Names.UserName, out var username);

            if (username.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException(Names.UserName);

            properties.TryGetValue(Names.Password, out var password);

            if (password.IsNullOrEmpty())
                throw ExceptionFactory.MissingConfigurationFieldException(Names.Password);

            // OracleClientFactory.Instance, the ODP.NET managed provider factory, is passed in
            // alongside the four required fields.
            var connectionFactory = new ConnectionFactory(OracleClientFactory.Instance)
            {
                Host = host,
                ServiceName = serviceName,
                UserId = username,
                Password = password,
            };

            // The three optional settings are applied only when their key exists. Convert.ToInt32
            // throws FormatException for non-numeric text such as "abc" and returns 0 for a null
            // value, while "1521" for Port becomes 1521.
            if(properties.TryGetValue(Names.ConnectTimeout, out var connectTimeout))
            {
                connectionFactory.ConnectTimeout = Convert.ToInt32(connectTimeout);
            }

            if(properties.TryGetValue(Names.Port, out var port))
            {
                connectionFactory.Port = Convert.ToInt32(port);
            }

            // Convert.ToBoolean accepts "True" or "False" in any case and throws FormatException
            // for other text such as "yes".
            if(properties.TryGetValue(Names.ShowAll, out var showAll))
            {
                connectionFactory.ShowAllAccessibleObjects = Convert.ToBoolean(showAll);
            }

            return new DatabaseGateway(connectionFactory);
        }
    }
}
