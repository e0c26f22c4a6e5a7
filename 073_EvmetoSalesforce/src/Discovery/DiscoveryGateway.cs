/*
 * Sends each design or finalize request for a Salesforce activity to a class chosen by the
 * activity name. Both entry points first build a service from the context properties through
 * ConfigFactory. They then pick the matching designer or finalizer from five known activity names
 * and call its one method. A name outside those five raises a DiscoveryException. Nothing is kept
 * between calls, so each of the two entry points builds its own service.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.Salesforce.Common;
using Evmeto.IntegrationLibrary.Salesforce.Service;
using ISalesforceService = Evmeto.IntegrationLibrary.Salesforce.Service.ISalesforceService;

namespace Evmeto.Salesforce.Discovery
{
    public class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            // The service is built before the activity name is checked, so configuration is read
            // even for a name that later throws.
            ISalesforceService service = CreateService(context.Properties);
            SalesforceDesigner designer = CreateActivityDesigner(context, service);
            designer.DesignActivity();
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            ISalesforceService service = CreateService(context.Properties);
            SalesforceFinalizer finalizer = CreateActivityFinalizer(context, service);
            finalizer.FinalizeActivity();
        }

        private static Exception ActivityNotFoundException(string name)
        {
            // For the name "Foo" the message reads "The command Foo is not a recognized activity."
            return new DiscoveryException("The command " + name + " is not a recognized activity.");
        }

        public static SalesforceDesigner CreateActivityDesigner(IDesignContext context, ISalesforceService service)
        {
            // A string switch compares ordinally and with case, so "get-salesforcerecord" falls to
            // the default and throws.
            switch (context.ActivityName)
            {
                case "Get-SalesforceRecord":
                    return new GetRecordDesigner(context, service);
                case "Get-SalesforceLimits":
                    return new GetLimitsDesigner(context, service);
                case "New-SalesforceRecord":
                    return new NewRecordDesigner(context, service);
                case "Remove-SalesforceRecord":
                    return new RemoveRecordDesigner(context, service);
                case "Set-SalesforceRecord":
                    return new SetRecordDesigner(context, service);
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        public static SalesforceFinalizer CreateActivityFinalizer(IFinalizeContext context, ISalesforceService service)
        {
            // These cases hold the same five names as CreateActivityDesigner, so a new activity
            // needs a case in both switches.
            switch (context.ActivityName)
            {
                case "Get-SalesforceRecord":
                    return new GetRecordFinalizer(context, service);
                case "Get-SalesforceLimits":
                    return new GetLimitsFinalizer(context, service);
                case "New-SalesforceRecord":
                    return new NewRecordFinalizer(context, service);
                case "Remove-SalesforceRecord":
                    return new RemoveRecordFinalizer(context, service);
                case "Set-SalesforceRecord":
                    return new SetRecordFinalizer(context, service);
                default:
                    throw ActivityNotFoundException(context.ActivityName);
            }
        }

        public static ISalesforceService CreateService(IDictionary<string, string> contextProperties)
        {
            // Reading and checking the properties is left to ConfigFactory.CreateConfig.
            return new SalesforceService(ConfigFactory.CreateConfig(contextProperties));
        }
    }
}
