/*
 * Declares the columns of an alert history entry. Each field names a property of the history
 * object and its output type, and the list is sorted by label once when the class is first used.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Monitor.Common.AzureObject
{
    public class AzureAlertHistoryInfo : AzureObjectInfo
    {
        /// <summary>
        /// WithLabel renames the output column: ToPsObject reads the NewValue and OldValue
        /// properties but writes them as NewAlertState and OldAlertState.
        /// </summary>
        public static IEnumerable<Infrastructure.Integration.Data.FieldInfo> Fields = Sort(new List<Infrastructure.Integration.Data.FieldInfo>
        {
            Field("AlertId").WithType(typeof(string)),
            Field("AlertHistoryId").WithType(typeof(string)),
            Field("AlertName").WithType(typeof(string)),
            Field("Comments").WithType(typeof(string)),
            Field("Description").WithType(typeof(string)),
            Field("ModificationEvent").WithType(typeof(string)),
            Field("ModifiedAt").WithType(typeof(System.DateTime?)),
            Field("ModifiedBy").WithType(typeof(string)),
            Field("NewValue").WithLabel("NewAlertState").WithType(typeof(string)),
            Field("OldValue").WithLabel("OldAlertState").WithType(typeof(string)),
        });
    }
}
