/*
 * Collects compute resources that pass the constructor's filters and wraps each one as
 * ComputeResourceAd. Filtering happens in AddItem rather than on the response. Besides the base
 * Name criterion, it handles the three "(MOR)" list criteria. For those, it splits the matching
 * item property into values and tests membership with StringListFilter.
 */
using System;
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;
using Evmeto.IntegrationPack.Vmware.Vsphere.Activities.ActivityData;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class ComputeResourcePublisher : CollectionPublisher<IVsphereComputeResource>
    {
        public ComputeResourcePublisher(IFilterCollection filters) : base(false, filters)
        {
        }

        public override void AddItem(IVsphereComputeResource item)
        {
            if (Filters == null || IncludeItem(item))
                Items.Add(new ComputeResourceAd(item));
        }

        protected override bool ItemMatches(IVsphereComputeResource item, IFilterCriteria filter)
        {
            // Any criterion outside the three list names falls back to the base rule, which tests
            // only "Name".
            if (!IsListFilter(filter))
                return base.ItemMatches(item, filter);

            var values = GetListValues(item, filter);
            var stringListFilter = new StringListFilter(filter);
            return stringListFilter.IsMatchFor(values);
        }

        protected override string ItemName(IVsphereComputeResource item)
        {
            return item.Name;
        }

        /// <summary>
        /// Reached only after IsListFilter returned true, so the throw below applies only to direct
        /// calls with another name. Any name added here must also be added to IsListFilter.
        /// </summary>
        private static IEnumerable<string> GetListValues(IVsphereComputeResource item, IFilterCriteria listFilter)
        {
            if (listFilter.Name == "Datastores (MOR)")
                return VsphereObject.Split(item.Datastores);
            if (listFilter.Name == "Networks (MOR)")
                return VsphereObject.Split(item.Networks);
            if (listFilter.Name == "Hosts (MOR)")
                return VsphereObject.Split(item.Hosts);
            throw new ArgumentException("Invalid fitler specified " + listFilter.Name);
        }

        /// <summary>
        /// Must list exactly the names GetListValues understands. A name present here but missing
        /// there makes ItemMatches throw ArgumentException.
        /// </summary>
        public static bool IsListFilter(IFilterCriteria filter)
        {
            return filter.Name == "Datastores (MOR)"
                || filter.Name == "Networks (MOR)"
                || filter.Name == "Hosts (MOR)"
                ;
        }
    }
}
