/*
 * Holds the output objects and warnings of one PowerShell invocation. The raw-record constructor
 * wraps each PSObject and WarningRecord, drops null entries, and turns a null collection into an
 * empty list. The wrapper constructor stores the collections it receives unchanged, including
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Result of an executing a PowerShell command.
    /// </summary>
    public class PsResponse
    {
        #region Instance Variables

        private readonly ICollection<IPsObject> _psObjects;
        private readonly ICollection<IPsWarning> _psWarnings;

        #endregion
        
        #region Constructors

        public PsResponse(ICollection<PSObject> psObjects, ICollection<WarningRecord> warnings)
        {
            _psObjects = ToPsObjects(psObjects);
            _psWarnings = ToPsWarnings(warnings);
        }

        /// <summary>
        /// These collections are stored as given, without copying them or replacing null.
        /// </summary>
        public PsResponse(ICollection<IPsObject> psObjects, ICollection<IPsWarning> psWarnings)
        {
            _psObjects = psObjects;
            _psWarnings = psWarnings;
        }

        /// <summary>
        /// The null argument resolves to the WarningRecord constructor because the first argument
        /// is ICollection&lt;PSObject&gt;, so the warnings become an empty list.
        /// </summary>
        public PsResponse(ICollection<PSObject> psObjects) : this(psObjects, null)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the ps objects. <see cref="IPsObject"/>
        /// </summary>
        public ICollection<IPsObject> PsObjects
        {
            get
            {
                return _psObjects;
            }
        }

        /// <summary>
        /// Gets the ps warnings. <see cref="IPsWarning"/>
        /// </summary>
        public ICollection<IPsWarning> PsWarnings
        {
            get
            {
                return _psWarnings;
            }
        }

        #endregion
        
        #region Private Methods

        private static ICollection<IPsObject> ToPsObjects(ICollection<PSObject> psObjects)
        {
            if(psObjects == null)
            {
                return new List<IPsObject>();
            }

            var result = new List<IPsObject>(psObjects.Count);
            // The capacity counts null entries too, but nulls are skipped, so the list can be
            // shorter than the input. Order is kept.
            result.AddRange(from psObj in psObjects where psObj != null select new PsObject(psObj));
            return result;
        }

        private static ICollection<IPsWarning> ToPsWarnings(ICollection<WarningRecord> warnings)
        {
            if(warnings == null)
            {
                return new List<IPsWarning>();
            }

            var result = new List<IPsWarning>(warnings.Count);
            result.AddRange(from warning in warnings where warning != null select new PsWarning(warning));
            return result;
        }

        #endregion
    }
}
