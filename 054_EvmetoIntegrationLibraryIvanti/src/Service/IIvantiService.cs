/*
 * Declares the operations on an Ivanti instance that the library relies on. These cover creating,
 * reading, updating and deleting records addressed by object type and record id, and managing
 * named relations between records. They also move attachment bytes to and from incidents. Records
 * come back as dictionaries of nullable values keyed by string.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Ivanti.Service
{
    public interface IIvantiService
    {
        IDictionary<string, object?> CreateObject(
            string objectType,
            IDictionary<string, object?> values);

        void CreateRelation(
            string objectType,
            string relationName,
            string recId,
            string relatedRecId);

        /// <summary>
        /// Unlike CreateObject, this takes a concrete Dictionary rather than the interface.
        /// </summary>
        IDictionary<string, object?> UpdateObject(
            string objectType,
            string recId,
            Dictionary<string, object?> values);

        /// <summary>
        /// Returns the response for a GetInfo request as it comes, while GetObjects yields each
        /// record as a dictionary.
        /// </summary>
        GetObjectsResponse GetObjectsRaw(
            GetInfo info);

        IEnumerable<IDictionary<string, object?>> GetObjects(
            string objectType,
            int maxObjectLimit = 0);

        IDictionary<string, object?> GetObject(
            string objectType,
            string recId);

        IEnumerable<IDictionary<string, object?>> GetRelations(
            string objectType,
            string relationName,
            string recId);

        IEnumerable<IDictionary<string, object?>> GetIncidentAttachments(string recId);

        byte[] DownloadAttachment(string recId);

        string UploadAttachment(
            string recId,
            string objectType,
            string fileName,
            byte[] bytes);

        void LinkIncidentAttachment(string incidentId, string attachmentId);

        void DeleteIncident(string recId);

        void DeleteObject(string objectType, string recId);


        void DeleteRelation(
            string objectType,
            string relationName,
            string recId,
            string relatedRecId);
    }
}
