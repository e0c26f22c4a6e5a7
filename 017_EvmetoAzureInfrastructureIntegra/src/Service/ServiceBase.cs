/*
 * Gives the service classes an ARM client, a subscription and the service facade, all set once at
 * construction, plus a blocking helper that polls a condition.
 */
using Azure.ResourceManager;
using Azure.ResourceManager.Resources;
using Evmeto.Azure.Infrastructure.Integration.Exceptions;
using System;

namespace Evmeto.Azure.Infrastructure.Integration.Service
{
    public abstract class ServiceBase
    {
        protected ServiceBase(ArmClient armClient, SubscriptionResource subscription, Interface.IAzureService azureService)
        {
            ArmClient = armClient;
            Subscription = subscription;
            this.AzureService = azureService;
        }

        protected ArmClient ArmClient { get; }

        protected SubscriptionResource Subscription { get; }

        public Interface.IAzureService AzureService { get; }

        /// <summary>
        /// Polls every five seconds: the condition is checked first, then the timeout, then
        /// refreshAction runs and the thread sleeps. With 600 seconds, the counter reaches 120
        /// after 120 sleeps and 120*5000 &gt;= 600000, so false comes back after about ten minutes;
        /// timeoutSeconds of zero or less waits indefinitely.
        /// </summary>
        protected static bool WaitForCondition(Func<bool> condition, Action refreshAction = null, int timeoutSeconds = 600)
        {
            int timeoutMsec = timeoutSeconds * 1000;
            int waitTimeSec = 0;

            while (!condition())
            {
                // Check for timeout
                if (timeoutMsec > 0 && waitTimeSec * 5000 >= timeoutMsec)
                {
                    // Timed out
                    return false;
                }

                if (refreshAction != null) refreshAction();

                System.Threading.Thread.Sleep(5000);
                waitTimeSec++;
            }

            return true;
        }
    }
}
