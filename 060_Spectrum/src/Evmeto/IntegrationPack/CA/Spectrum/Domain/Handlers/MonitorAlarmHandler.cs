/*
 * Waits for a subscription to report the alarm change the command asks for. Execute posts a
 * subscription only when the command has no id yet and writes the new id back, then loops: sleep
 * MonitorInterval seconds, pull notifications, check them. New mode stops on an added instance
 * that is not preexisting, Updated mode on one that is, and Cleared mode on any removed instance;
 * the list that matched is published.
 */
using Evmeto.IntegrationPack.CA.Spectrum.Commands;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;
using System.Linq;
using System.Threading;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Handlers
{
    public class MonitorAlarmHandler : SpectrumHandler<MonitorAlarmCommand>
    {
        public MonitorAlarmHandler(ISpectrumProvider provider, IActivityLogger logger)
            : base(provider, logger)
        { }

        /// <summary>
        /// The new and updated modes need at least one filter; Cleared needs none.
        /// </summary>
        public override void Validate(MonitorAlarmCommand command)
        {
            if (command.MonitorType == MonitorType.New || command.MonitorType == MonitorType.Updated)
            {
                if (command.Filters.AsQueryable().Count() == 0)
                {
                    throw ExceptionFactory.MonitorAlarmMissingAtLeastOneFilter();
                }
            }
        }

        public override IActivityPublisher Execute(MonitorAlarmCommand command)
        {
            var alarmAttributeProvider = new AlarmAttributeProvider();

            LogInfo("Creating Alarm Subscription Request");
            var subscriptionRequest = RequestFactory.CreateAlarmSubscriptionRequest(command, alarmAttributeProvider);

            LogInfo("Submiting Post Alarm Subscription Request");
 
            // A command that already holds an id skips the post and keeps pulling that
            // subscription. The id written back lets later calls with this command object reuse
            // it.
            if (string.IsNullOrEmpty(command.SubscriptionId))
            {
                var subscription = Provider.PostSubscription(subscriptionRequest);
                command.SubscriptionId = subscription.subscriptionid;
            }

            notificationlist notificationList;

            while (true)
            {
                // The sleep comes before every pull, including the first, so the earliest result
                // arrives one full interval in. MonitorInterval is in seconds.
                Thread.Sleep(TimeSpan.FromSeconds(command.MonitorInterval));
                
                LogInfo("Submiting Pull Alarm Subscription Request");
                notificationList = Provider.PullSubscription(command.SubscriptionId);

                // A pull with null Items has nothing to inspect and goes straight to the next
                // sleep.
                if (notificationList.Items != null)
                {
                    if (notificationList.Items.OfType<addedinstance>().Any())
                    {
                        // Added instances of the other kind, for example only preexisting ones in
                        // New mode, do not return and fall through to the removed-instance check.
                        if (command.MonitorType == MonitorType.New && ContainsNewAlarms(notificationList))
                        {
                            return new AlarmNotificationListPublisher(notificationList, alarmAttributeProvider, command.MonitorType);
                        }
                        else if (command.MonitorType == MonitorType.Updated && ContainsUpdatedAlarms(notificationList))
                        {
                            return new AlarmNotificationListPublisher(notificationList, alarmAttributeProvider, command.MonitorType);
                        }
                    }

                    // The new mode returns only for new added instances; it never
                    // returns on removed ones.
                    if (notificationList.Items.OfType<removedinstance>().Any())
                    {
                        // Cleared mode leaves the loop with break and publishes after it, while
                        // the other modes return from inside the loop.
                        if (command.MonitorType == MonitorType.Cleared)
                        {
                            break;
                        }
                    }
                }
            }

            return new AlarmNotificationListPublisher(notificationList, alarmAttributeProvider, command.MonitorType);
        }

        /// <summary>
        /// Returns true at the first added instance whose preexisting flag is false; with no added
        /// instances it stays false.
        /// </summary>
        public bool ContainsNewAlarms(notificationlist notificationList)
        {
            bool result = false;

            foreach (var added in notificationList.Items.OfType<addedinstance>())
            {
                result = !added.preexisting;

                if (result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// The mirror of ContainsNewAlarms: returns true at the first added instance whose
        /// preexisting flag is set.
        /// </summary>
        public bool ContainsUpdatedAlarms(notificationlist notificationList)
        {
            bool result = false;

            foreach (var added in notificationList.Items.OfType<addedinstance>())
            {
                result = added.preexisting;

                if (result)
                {
                    break;
                }
            }

            return result;
        }
    }
}
