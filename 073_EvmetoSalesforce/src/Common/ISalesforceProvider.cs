/*
 * Contract for reading the Salesforce schema: a list of object types for each allowed operation,
 * and a lookup that returns ObjectInfo by label.
 */
using System.Collections.Generic;

using Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject;

namespace Evmeto.Salesforce.Common
{
    #region Interface: ISalesforceProvider
    public interface ISalesforceProvider
    {
        #region Properties: Object Types
        IEnumerable<string> CreatableObjectTypes { get; }
        IEnumerable<string> UpdateableObjectTypes { get; }
        IEnumerable<string> DeletableObjectTypes { get; }
        IEnumerable<string> QueryableObjectTypes { get; }
        #endregion

        #region Method: GetObjectInfo()
        /// <summary>
        /// The cmdlets pass their ObjectType parameter here as the label.
        /// </summary>
        ObjectInfo GetObjectInfo(string objectTypeLabel);
        #endregion
    }
    #endregion
}
