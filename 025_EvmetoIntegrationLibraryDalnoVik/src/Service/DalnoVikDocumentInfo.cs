using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class DalnoVikDocumentInfo
    {
        /// <summary>
        /// Indexing the dictionary throws KeyNotFoundException if DOCUMENT_ID or DOCUMENT is
        /// absent; a present key with a null value gives a null property.
        /// </summary>
        public DalnoVikDocumentInfo(IDictionary<string,object> document)
        {
            DocumentId = document["DOCUMENT_ID"]?.ToString();
            FileName = document["DOCUMENT"]?.ToString();
        }

        public string FileName { get; }

        public string DocumentId { get; }
    }

}
