/*
 * Turns a pulled notification list into Orchestrator published data for one monitor type. Publish
 * walks the added instances for New (not preexisting) or Updated (preexisting) alarms and the
 * removed instances for Cleared alarms. It publishes one parameter set per matching alarm and then
 * publishes the total under "Alarm Count". Each added alarm is published with all of its
 * attributes; the attribute provider supplies each one's label and data type by id. Each removed
 * alarm is published with only its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Providers;
using Evmeto.IntegrationPack.CA.Spectrum.Data;
using Evmeto.IntegrationPack.CA.Spectrum.Domain.Utils;

namespace Evmeto.IntegrationPack.CA.Spectrum.Domain.Publishers
{
    public class AlarmNotificationListPublisher : IActivityPublisher
    {
        readonly notificationlist _notificationList;
        readonly IListProvider<AttributeInfo> _alarmAttributeProvider;
        readonly MonitorType _monitorType;

        public AlarmNotificationListPublisher(notificationlist notificationList, IListProvider<AttributeInfo> alarmAttributeProvider, MonitorType monitorType)
        {
            _notificationList = notificationList;
            _alarmAttributeProvider = alarmAttributeProvider;
            _monitorType = monitorType;
        }

        public void Publish(IActivityResponse response)
        {
            int alarmCount = 0;

            // Items can mix added and removed instances; OfType separates them, so items of any
            // other type are ignored.
            foreach (addedinstance added in _notificationList.Items.OfType<addedinstance>())
            {
                // The monitor type is a single value, so an added instance matches at most one of
                // these two checks. Under Cleared, every added instance is skipped.
                if (_monitorType == MonitorType.New && added.preexisting == false)
                {
                    alarmCount++;
                    PublishAlarm(added, response);
                }

                if (_monitorType == MonitorType.Updated && added.preexisting == true)
                {
                    alarmCount++;
                    PublishAlarm(added, response);
                }
            }

            // Removed instances are published only for Cleared, and their preexisting state is not
            // checked.
            foreach (removedinstance removed in _notificationList.Items.OfType<removedinstance>())
            {
                if (_monitorType == MonitorType.Cleared)
                {
                    alarmCount++;
                    PublishAlarm(removed, response);
                }
            }

            // The count is published after the per-alarm sets, and is published even when it is
            // zero.
            response.Publish("Alarm Count", alarmCount);
        }

        private void PublishAlarm(addedinstance item, IActivityResponse response)
        {
            var alarm = item.Item as alarm;

            var parameters = new Dictionary<string, object>();
            

            foreach (attribute attribute in alarm.attribute)
            {
                // Single throws if the provider has no attribute with this id, or has more than
                // one. Every attribute the server returns must therefore be known to the provider.
                AttributeInfo alarmAttribute = _alarmAttributeProvider.GetItems().Single(type => type.Id == attribute.id);

                if (alarmAttribute.AttributeType.DataType == typeof (DateTime))
                {
                    // Only the first text value is used. With no text the timestamp is 0, the Unix
                    // epoch. The converter returns an unspecified kind, which ToLocalTime treats
                    // as UTC.
                    parameters.Add(alarmAttribute.Label, DateUtils.TimeStampToDateTime(attribute.Text != null ? Convert.ToInt32(attribute.Text[0]) : 0).ToLocalTime());
                }
                else if (alarmAttribute.AttributeType.DataType == typeof (int))
                {
                    parameters.Add(alarmAttribute.Label, attribute.Text != null ? Convert.ToInt32(attribute.Text[0]) : 0);
                }
                // Format specific known IDs as hexadecimal
                else if (alarmAttribute.Label == "Cause Code" || alarmAttribute.Label == "Model ID" || alarmAttribute.Label == "Model Type ID")
                {
                    // Text "4096" publishes as "0x1000", and missing text gives "0x0". Int-typed
                    // attributes are caught by the branch above, so this branch applies to these
                    // labels only when they are not int or DateTime.
                    parameters.Add(alarmAttribute.Label, "0x" + Convert.ToInt32(attribute.Text != null ? attribute.Text[0] : "0" ).ToString("X"));
                }
                else
                {
                    // Missing text publishes as an empty string rather than null.
                    parameters.Add(alarmAttribute.Label, attribute.Text != null ? attribute.Text[0] : "");
                }
            }

            // Two attributes with the same label would make Dictionary.Add throw before anything
            // is published for this alarm.
            response.Publish(parameters);
        }

        private void PublishAlarm(removedinstance item, IActivityResponse response)
        {
            var alarm = item.Item as alarm;
            var parameters = new Dictionary<string, object>();
            // The removed alarm's id is the only value published for it.
            parameters.Add("Alarm Id", alarm.id);
            response.Publish(parameters);
        }
    }
}
