/*
 * Declares the contract callers use against DalnoVik: it inherits action, comment, description and
 * document operations from four base interfaces and adds config access plus reads, creates,
 * updates and links for the record types below. Records pass as string-keyed object dictionaries.
 * List calls take GetParams and return GetResponse, and free-form queries take QueryParams.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.DalnoVik.Data;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    /// <summary>
    /// Any implementing class must also satisfy all four base interfaces.
    /// </summary>
    public interface IDalnoVikService :IDalnoVikActionService, IDalnoVikCommentService, IDalnoVikDescriptionService,IDalnoVikDocumentService
    {
        // Config
        DalnoVikServiceConfig Config { get; }

        // Department
        IDictionary<string, object> GetDepartment(long departmentId);
        /// <summary>
        /// Departments, employees and locations are fetched singly by numeric id or listed through
        /// GetParams; no write methods are declared for them.
        /// </summary>
        GetResponse GetDepartments(GetParams @params);

        // Employee
        IDictionary<string, object> GetEmployee(long employeeId);
        GetResponse GetEmployees(GetParams @params);
               
        // Location
        IDictionary<string, object> GetLocation(long locationId);
        GetResponse GetLocations(GetParams @params);

        // Asset
        string CreateAsset(IDictionary<string, object> data);
        IDictionary<string, object> GetAsset(string assetId);
        GetResponse GetAssets(GetParams @params);
        GetResponse GetAssetCatalogs(GetParams @params);
        void UpdateAsset(string assetId, IDictionary<string, object> data);

        // Asset Link
        void CreateAssetLink(string assetId, string relatedAssetId, IDictionary<string, object> data);
        void UpdateAssetLink(string assetId, string relatedAssetId, IDictionary<string, object> data);
        void DeleteAssetLink(string assetId, string relatedAssetId);
        GetResponse GetAssetLinks(string assetId, GetParams @params);

        //CI Link
        GetResponse GetCiLinks(string ciId, GetParams @params);
        /// <summary>
        /// CI links use the same pair-keyed shape, with the second id as the child.
        /// </summary>
        void CreateCiLink(string ciId, string childCiId, IDictionary<string, object> data);
        void UpdateCiLink(string ciId, string childCiId, IDictionary<string, object> data);
        void DeleteCiLink(string ciId, string childCiId);

        // Item Request Update
        void ResumeRequest(string requestNumber, IDictionary<string, object> data);
        void SuspendRequest(string requestNumber, IDictionary<string, object> data);

        // Request
        string CreateRequest(IDictionary<string, object> data);
        IDictionary<string, object> GetRequestCatalog(string catalogId);
        /// <summary>
        /// Overloads accept the catalog id as a string or a number.
        /// </summary>
        IDictionary<string, object> GetRequestCatalog(long catalogId);
        GetResponse GetRequestCatalogs(GetParams @params);
        IDictionary<string, object> GetRequest(string requestNumber);
        /// <summary>
        /// Numeric-id overload; fields is optional and defaults to null.
        /// </summary>
        IDictionary<string, object> GetRequest(long requestId, IList<string> fields = null);
        GetResponse GetRequests(GetParams @params);
        void UpdateRequest(string requestNumber, IDictionary<string, object> data);
        void CloseRequest(string requestNumber, IDictionary<string, object> data);

        IDictionary<string, object> GetAssetCatalog(string catalogId);
        GetResponse Query(QueryParams @params);
    }
}
