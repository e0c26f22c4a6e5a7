using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    /// <summary>
    /// Disposable, so callers should release it after use, for example in a using block.
    /// </summary>
    public interface IImpactManagerService : IDisposable
    {
        /// <summary>
        /// Returns a collection of events from the configured cells for a given event class and filter expression.
        /// </summary>
        ICollection<BemEvent> QueryEvents(string cellName, string query, int queryTimeout);

        /// <summary>
        /// Returns a collection of class definitions for the specified cells
        /// </summary>
        ClassDefinitions QueryEventClassDefinitions(string cellName, string className, string baseClassName, bool classOnly);

        /// <summary>
        /// Creates a new API connection to the specified TMA, and returns the connection identifier.
        /// </summary>
        long Connect(string cellName);

        /// <summary>
        /// Closes the specified ImAPI connection on the TMA.
        /// </summary>
        void Disconnect(long connectionId);

        /// <summary>
        /// Creates a new event on the the TMA.
        /// </summary>
        string CreateEvent(long connectionId, string eventClass, int cellResponseTimeout, ICollection<Slot> slots);


        /// <summary>
        /// Works through a connection id returned by Connect; the class, response timeout and slots
        /// play the same roles as in CreateEvent, and no value is returned.
        /// </summary>
        void UpdateEvent(long connectionId, string eventClass, int cellResponseTimeout, ICollection<Slot> slots);
    }
}
