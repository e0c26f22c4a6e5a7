/*
 * Turns raw alerts into published Alert records with readable type and subtype names, then
 * publishes "Alert Count".
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;
using Evmeto.IntegrationPack.Vmware.Vrops.Activity.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Publisher
{
    internal class AlertPublisher : RecordPublisher<VropsAlert>, IPublisher
    {
        /// <summary>
        /// The mapper is built once per publisher from the alert types given to it.
        /// </summary>
        private readonly AlertTypeMapper _alertTypeMapper;

        public AlertPublisher(IList<VropsAlert> alerts, IList<VropsAlertType> alertTypes)
            : base(alerts)
        {
            _alertTypeMapper = new AlertTypeMapper(alertTypes);
        }

        public override void Publish(IActivityResponse response)
        {
            // The list is built first so its count matches exactly what was published.
            var alertData = Records.Select(NewAlert).ToList();
            response.PublishRange(alertData);
            response.Publish("Alert Count", alertData.Count);
        }

        private Alert NewAlert(VropsAlert alert)
        {
            return new Alert(alert)
            {
                Type = _alertTypeMapper.GetTypeName(alert),
                Subtype = _alertTypeMapper.GetSubtypeName(alert)
            };
        }
    }
}
