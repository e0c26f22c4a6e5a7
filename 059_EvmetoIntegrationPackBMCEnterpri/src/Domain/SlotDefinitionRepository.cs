/*
 * A process-wide cache of slot definitions keyed by cell and event class, shared through the
 * static Instance. A ReaderWriterLockSlim lets many readers look entries up at once while a store
 * takes exclusive access. Each lock attempt waits at most Timeout milliseconds and then throws
 * DomainException. A miss returns null, which EventSlotDefinitionBuilder treats as the signal to
 * query the service and store the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public class SlotDefinitionRepository : IDisposable
    {
        private const int Timeout = 60000; // 60 seconds
        private static readonly SlotDefinitionRepository SlotDefinitionRepositoryInstance = new SlotDefinitionRepository();

        private SlotDefinitionRepository()
        {
        }

        public static SlotDefinitionRepository Instance
        {
            get
            {
                return SlotDefinitionRepositoryInstance;
            }
        }

        private readonly Dictionary<string, SlotDefinitions> _slotDefinitions = new Dictionary<string, SlotDefinitions>();
        /// <summary>
        /// Created once with the singleton and released by Dispose; after that, every Get, Set or
        /// EntryCount call on the instance fails.
        /// </summary>
        private ReaderWriterLockSlim _slotDefinitionsLock = new ReaderWriterLockSlim();

        public SlotDefinitions GetSlotDefinitions(string cellName, string className)
        {
            if (!_slotDefinitionsLock.TryEnterReadLock(Timeout))
            {
                throw new DomainException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Timed out after {0} milliseconds when trying to retreive slot deffinitions for cell {1}, class {2}", Timeout, cellName, className));
            }
            try
            {
                return TryGetSlotDefinitions(cellName, className);
            }
            finally
            {
                _slotDefinitionsLock.ExitReadLock();
            }
        }

        public void SetSlotDefinitions(string cellName, string className, SlotDefinitions slotDefinitionDefinitions)
        {
            if (!_slotDefinitionsLock.TryEnterWriteLock(Timeout))
            {
                throw new DomainException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Timed out after {0} milliseconds when trying to store new slot definitions for cell {1}, class {2}", Timeout, cellName, className));
            }
            try
            {
                // Indexer assignment replaces any existing entry for the key, so the latest store
                // wins.
                _slotDefinitions[MakeKey(cellName, className)] = slotDefinitionDefinitions;
            }
            finally
            {
                _slotDefinitionsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Must be called with the read lock held; a missing key becomes null instead of an
        /// exception.
        /// </summary>
        private SlotDefinitions TryGetSlotDefinitions(string cellName, string className)
        {
            try
            {
                return _slotDefinitions[MakeKey(cellName, className)];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Cell cellA and class EVENT give the key cellA::EVENT.
        /// </summary>
        private static string MakeKey(string cellName, string className)
        {
            return cellName + "::" + className;
        }

        public int EntryCount
        {
            get
            {
                if (!_slotDefinitionsLock.TryEnterReadLock(Timeout))
                {
                    ThrowTimeoutException();
                }
                try
                {
                    return _slotDefinitions.Count;
                }
                finally
                {
                    _slotDefinitionsLock.ExitReadLock();
                }
            }
        }

        private static void ThrowTimeoutException()
        {
            throw new DomainException(
                string.Format(
                    CultureInfo.InvariantCulture,
                    "Timed out after {0} milliseconds when trying to count entries.", Timeout));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing is released, since the only resource is the managed lock.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _slotDefinitionsLock.Dispose();
            }
        }
    }
}
