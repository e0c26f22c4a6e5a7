/*
 * Holds the records that a subclass turns into published output.
 */
using System;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Publisher
{
    internal abstract class RecordPublisher<T> : IPublisher
    {
        public IList<T> Records { get; set; }

        public abstract void Publish(IActivityResponse response);

        protected RecordPublisher(IList<T> records)
        {
            // A null list is rejected here, so Publish can rely on Records.
            Records = records ?? throw new ArgumentNullException(nameof(records));
        }
    }
}
