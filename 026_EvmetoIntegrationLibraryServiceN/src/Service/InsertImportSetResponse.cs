/*
 * Deserialized body of an import set insert. It holds the staging table and import set
 * identifiers, plus one TableDetails entry per target row in Result. ImportSetResponseChecker
 * reads each entry's Status, TransformMap and two messages.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service
{
    public class InsertImportSetResponse : ServiceNowResponseBase
    {
        public class TableDetails {
            public string Table { get; set; }
            public string TransformMap { get; set; }
            public string SysId { get; set; }
            public string DisplayName { get; set; }
            public string DisplayValue { get; set; }
            public string Status { get; set; }
            public string StatusMessage { get; set; }
            public string ErrorMessage { get; set; }
        }

        public string StagingTable { get; set; }
        public string ImportSet { get; set; }
        public List<TableDetails> Result { get; set; }
    }
}
