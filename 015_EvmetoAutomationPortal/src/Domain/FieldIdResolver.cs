/*
 * Translates a filter field name into the API field ID used in filter keys; the name can be either
 * an API field ID or a display label. FilterBuilder calls it for each filter.
 */
using EnsureThat;
using System;
using System.Collections.Specialized;

namespace Evmeto.AutomationPortal.Domain
{
   public static class FieldIdResolver
   {
      public static string Resolve(string name)
      {
         Ensure.String.IsNotNullOrEmpty(name, nameof(name));

         // StringDictionary keys are case-insensitive, so "Request Id", "Request ID" and "request
         // id" all resolve to "id". The dictionary is rebuilt on every call, and adding a key
         // equal to an existing one in any casing throws while it is built.
         StringDictionary fieldDictionary = new StringDictionary()
         {
            {"created","created" },
            {"id", "id" },
            {"externalId", "externalId"},
            {"message","message" },
            {"requestedBy","requestedBy" },
            {"runbookOwner","runbookOwner" },
            {"offeringId","offeringId" },
            {"offeringName","offeringName" },
            {"serviceId","serviceId" },
            {"serviceName", "serviceName" },
            {"state", "state" },
            {"stateReason","stateReason"},
            {"tag","tag" },
            {"updated","updated" },

            { "Request Id", "id" },
            { "External Id", "externalId" },
            { "Offering Id", "offeringId" },
            { "Offering Name", "offeringName" },
            { "Service Id", "serviceId" },
            { "Service Name", "serviceName" },
            { "State Reason", "stateReason" },
            { "Requested By", "requestedBy" },
            { "Runbook Owner", "runbookOwner" },

         };

         if (fieldDictionary.ContainsKey(name))
         {
            return fieldDictionary[name];
         }

         // A name with no entry ends in an ApplicationException that names the field; a null or
         // empty name fails the Ensure check above.
         throw ExceptionFactory.FilterNameNotSupported(name);
      }
   }
}
