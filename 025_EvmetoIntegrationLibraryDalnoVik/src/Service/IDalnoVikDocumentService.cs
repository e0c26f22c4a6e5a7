/*
 * Contract for a request's documents: listing their metadata, downloading one document's bytes by
 * id, and uploading several, which returns a list of strings.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public interface IDalnoVikDocumentService
    {
        IList<DalnoVikDocumentInfo> GetRequestDocuments(string requestNumber);

        byte[] DownloadDocument(string requestNumber, string documentId);

        IList<string> UploadDocuments(string requestNumber, IEnumerable<DalnoVikDocument> documents);
    }
}
