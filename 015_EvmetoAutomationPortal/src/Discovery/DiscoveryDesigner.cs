/*
 * Base class for activity designers; it builds discovery pickers for a service, an offering folder
 * and an offering. Each Design method reads the stored selection from the context's properties and
 * lists the candidates fetched through the base class as "Name [ID: n]" strings. It registers them
 * as options with the stored selection as the current value, then returns that selection so the
 * subclass can feed it to the next picker. Subclasses implement DesignActivity to combine these
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.AutomationPortal.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.AutomationPortal.Discovery
{
   public abstract class DiscoveryDesigner : DiscoveryBase
   {
      protected DiscoveryDesigner(IAutomationPortalService automationPortalService) : base(automationPortalService)
      {
      }

      /// <summary>
      /// Example: a service named HR with Id 7 is offered as "HR [ID: 7]". The return value is the
      /// stored property string as it stands.
      /// </summary>
      protected string DesignService(IDesignContext context)
      {
         Ensure.Any.IsNotNull(context, nameof(context));

         var serviceId = context.Properties.GetValueOrDefault(Names.Parameters.Service);
         var values = GetServices()
            .Select(service => $"{service.Name} [ID: {service.Id}]");

         context.AddDiscovery(Names.Parameters.Service)
             .WithOptions(values)
             .WithValue(serviceId);

         return serviceId;
      }

      /// <summary>
      /// This picker is marked optional, unlike the service and offering pickers.
      /// </summary>
      protected string DesignOfferingFolder(IDesignContext context, int serviceId)
      {
         Ensure.Any.IsNotNull(context, nameof(context));

         var offeringFolderId = context.Properties.GetValueOrDefault(Names.Parameters.OfferingFolder);
         var values = GetOfferingFolders(serviceId)
            .Select(folder => $"{folder.Name} [ID: {folder.Id}]");

         context.AddDiscovery(Names.Parameters.OfferingFolder)
             .WithOptions(values)
             .WithValue(offeringFolderId)
             .IsOptional(true);

         return offeringFolderId;
      }

      protected string DesignOfferingForService(IDesignContext context, int serviceId)
      {
         Ensure.Any.IsNotNull(context, nameof(context));

         // Each item from GetOfferings is cast to Offering before its Name and Id are read.
         var offeringId = context.Properties.GetValueOrDefault(Names.Parameters.Offering);
         var values = GetOfferings(serviceId)
            .Select(offering => $"{((Offering)offering).Name} [ID: {((Offering)offering).Id}]");

         context.AddDiscovery(Names.Parameters.Offering)
             .WithOptions(values)
             .WithValue(offeringId);

         return offeringId;
      }

      /// <summary>
      /// Registers under the same Offering property name as DesignOfferingForService, but lists
      /// offerings by folder instead of by service.
      /// </summary>
      protected string DesignOfferingForFolder(IDesignContext context, int offeringFolderId)
      {
         Ensure.Any.IsNotNull(context, nameof(context));

         var offeringId = context.Properties.GetValueOrDefault(Names.Parameters.Offering);
         var values = GetFolderOfferings(offeringFolderId)
             .Select(offering => $"{offering.Name} [ID: {offering.Id}]");

         context.AddDiscovery(Names.Parameters.Offering)
             .WithOptions(values)
             .WithValue(offeringId);

         return offeringId;
      }

      /// <summary>
      /// Builds a new list on each call, in alphabetical order, so a caller may change its copy.
      /// </summary>
      protected List<string> GetStates()
      {
         var stateValues = new List<string>
         {
            "Approved",
            "Closed",
            "Complete",
            "Error",
            "Failed",
            "In Progress",
            "New",
            "Pending Approval",
            "Rejected",
            "Request Detected",
            "Runbook Processing"
         };
         return stateValues;
      }

      public abstract void DesignActivity(IDesignContext context);
   }
}
