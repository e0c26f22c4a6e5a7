/*
 * Looks up vSphere datastores and searches files on them. Datastores are found by reference, by
 * server-side filters through FindEntityViews, or through the config target of a compute resource
 * that ComputeResSvc supplies. Results are wrapped as VsphereDatastore objects and either returned
 * as lists or pushed to a publisher. The compute-resource paths also choose a default datastore,
 * which is the first accessible one in the config target. File search turns a bracketed datastore
 * path into a name, finds the datastore by that name, and runs a case-insensitive pattern search
 * through its browser.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using VMware.Vim;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.Publisher;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface.VsphereObjects;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
    public class DatastoreService : ServiceUtility, IDatastoreService
    {
        public DatastoreService(VimClient vimClient, IVsphereService vsphereSvc)
            : base(vimClient, vsphereSvc)
        {
        }

        /// <summary>
        /// Client and other exceptions are rewrapped as VsphereServiceException with the reference
        /// in the message, so callers handle one exception type.
        /// </summary>
        private Datastore GetDatastore(ManagedObjectReference datastoreRef, string[] properties)
        {
            string errorMsg = string.Format(CultureInfo.InvariantCulture, "GetDatastore error for {0}", datastoreRef);
            try
            {
                return (Datastore)VimClient.GetView(datastoreRef, properties);
            }
            catch (VimException e)
            {
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
            catch (Exception e)
            {
                throw ErrorUtility.VsphereServiceException(errorMsg, e);
            }
        }

        public string GetDatastoreName(MoRef datastoreRef)
        {
            var ds = GetDatastore(datastoreRef, Properties("Name"));
            return ds.Name;
        }

        public string GetDefaultDatastoreName(MoRef computeResRef)
        {
            var dsInfo = GetDefaultDatastoreInfo(computeResRef);
            return dsInfo.Name;
        }

        public MoRef GetDefaultDatastore(MoRef computeResRef)
        {
            var dsInfo = GetDefaultDatastoreInfo(computeResRef);
            // The config-target entry holds a datastore summary, and that summary's Datastore
            // field is the reference returned here.
            return dsInfo.Datastore.Datastore;
        }

        public IVsphereDatastore GetDatastore(MoRef datastoreRef)
        {
            var ds = GetDatastore(datastoreRef, VsphereDatastore.Properties);
            return new VsphereDatastore(ds);
        }

        /// <summary>
        /// Fetches every datastore on the server and keeps those whose reference string equals one
        /// of the given references. Duplicate references in the input still yield each datastore
        /// once, and an empty input list yields an empty result.
        /// </summary>
        public IList<IVsphereDatastore> GetDatastores(IList<MoRef> datastoreRefs)
        {
            var list = new List<IVsphereDatastore>();
            var dsViews = VimClient.FindEntityViews(
                typeof(Datastore),
                null,
                null,
                VsphereDatastore.Properties);

            if (dsViews == null)
            {
                return list;
            }

            foreach (var view in dsViews)
            {
                var datastore = (Datastore)view;

                // The negated All is true when at least one given reference matches this
                // datastore's reference string.
                if (!datastoreRefs.All(dRef => dRef.ToString() != datastore.MoRef.ToString()))
                {
                    list.Add(new VsphereDatastore(datastore));
                }
            }

            return list;
        }

        public IList<IVsphereDatastore> GetDatastores(MoRef computeResRef)
        {
            var list = new List<IVsphereDatastore>();

            var configTarget = GetConfigTarget(computeResRef);

            if ((configTarget.Datastore == null) || (configTarget.Datastore.Length == 0))
            {
                return list;
            }

            // Each config-target entry carries a summary, and the summary's Datastore field is the
            // managed reference passed to GetViews.
            var datastoreRefs = configTarget.Datastore.Select(datastoreInfo => datastoreInfo.Datastore.Datastore);

            return GetDatastores(VimClient.GetViews(datastoreRefs, VsphereDatastore.Properties));
        }

        /// <summary>
        /// Null views yield an empty list, and null entries in the sequence are skipped rather than
        /// wrapped.
        /// </summary>
        private static IList<IVsphereDatastore> GetDatastores(IEnumerable<ViewBase> views)
        {
            var list = new List<IVsphereDatastore>();

            if (views == null)
            {
                return list;
            }

            foreach (var view in views)
            {
                var datastore = (Datastore)view;

                if (datastore != null)
                {
                    list.Add(new VsphereDatastore(datastore));
                }
            }

            return list;
        }

        public IList<IVsphereDatastore> GetDatastores(NameValueCollection filters)
        {
            return GetDatastores(VimClient.FindEntityViews(
                typeof(Datastore),
                null,
                filters,
                VsphereDatastore.Properties));
        }

        /// <summary>
        /// Intersects the compute resource's config-target datastores with the server-side filter
        /// result, matching each reference's string form against each filtered datastore's Mor.
        /// Every empty stage returns an empty list early, which also avoids calling GetViews with
        /// no references. Null config-target entries are dropped in the Where.
        /// </summary>
        public IList<IVsphereDatastore> GetDatastores(MoRef computeResRef, NameValueCollection filters)
        {
            var configTarget = GetConfigTarget(computeResRef);

            var configDataStores = configTarget?.Datastore?
                .Select(ds => ds?.Datastore?.Datastore)
                .ToList();

            if (configDataStores == null || !configDataStores.Any())
            {
                return new List<IVsphereDatastore>();
            }

            var filteredDatastores = GetDatastores(filters).Select(ds => ds.Mor).ToList();

            if (!filteredDatastores.Any())
            {
                return new List<IVsphereDatastore>();
            }

            var datastoreRefs = configDataStores
                .Where(ds => ds != null && filteredDatastores.Contains(ds.ToString()))
                .ToList();

            if (!datastoreRefs.Any())
            {
                return new List<IVsphereDatastore>();
            }

            return GetDatastores(VimClient.GetViews(datastoreRefs, VsphereDatastore.Properties));
        }

        public void GetDatastores(NameValueCollection filters, ICollectionPublisher<IVsphereDatastore> publisher)
        {
            GetDatastores(
                VimClient.FindEntityViews(
                    typeof(Datastore),
                    null,
                    filters,
                    VsphereDatastore.Properties),
                publisher);
        }

        public void GetDatastores(
            MoRef computeResRef, 
            NameValueCollection filters, 
            ICollectionPublisher<IVsphereDatastore> publisher)
        {
            // Publishes what the list overload returns: the config-target datastores matching the filters.
            foreach (var datastore in GetDatastores(computeResRef, filters))
            {
                publisher.AddItem(datastore);
            }
        }

        /// <summary>
        /// Publishes each view as soon as it is wrapped; a null sequence publishes nothing.
        /// </summary>
        private static void GetDatastores(IEnumerable<ViewBase> views, ICollectionPublisher<IVsphereDatastore> publisher)
        {
            if (views == null)
            {
                return;
            }

            foreach (var view in views)
            {
                var datastore = (Datastore)view;
                publisher.AddItem(new VsphereDatastore(datastore));
            }
        }

        /// <summary>
        /// Expects a path such as "[ds1] folder". The bracketed name selects the datastore, and the
        /// whole path goes to SearchDatastore together with the pattern. Matching ignores case, and
        /// a null result or a result with no files gives an empty list of paths.
        /// </summary>
        public ICollection<string> FindFiles(string datastoreFolder, string fileNamePattern)
        {
            string dsName = GetDatastoreName(datastoreFolder);
            var ds = GetDatastoreByName(dsName);
            // Null properties load the browser view with no property list.
            var dsBrowser = (HostDatastoreBrowser)VimClient.GetView(ds.Browser, null);
            var searchSpec = new HostDatastoreBrowserSearchSpec
            {
                MatchPattern = new[] {fileNamePattern},
                SearchCaseInsensitive = true
            };

            var result = dsBrowser.SearchDatastore(datastoreFolder, searchSpec);

            return result?.File?.Select(f => f.Path).ToList() ?? new List<string>();
        }

        private Datastore GetDatastoreByName(string name)
        {
            // The key and the Filter both use the Name property, asking the server for datastores
            // whose name equals the given one.
            var filters = new NameValueCollection
            {
                {nameof(Datastore.Name), new Filter(nameof(Datastore.Name), Filter.Operator.Eq, name, typeof(string))}
            };

            // Only the first match is used; a missing datastore becomes a VsphereServiceException
            // instead of a null.
            var ds = (Datastore)VimClient.FindEntityViews(typeof(Datastore), null, filters, null).FirstOrDefault();
            if (ds == null)
            {
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture,
                    "Cannot find datastore with name '{0}'", name));
            }
            return ds;
        }

        /// <summary>
        /// Null or empty paths raise ArgumentNullException. A path with no brackets at all raises
        /// VsphereServiceException. So does a path where the computed start index does not fall
        /// before the end index.
        /// </summary>
        private static string GetDatastoreName(string datastorePath)
        {
            if (datastorePath.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(datastorePath));
            }

            if (!datastorePath.Contains("[") && !datastorePath.Contains("]"))
            {
                throw new VsphereServiceException(
                    string.Format(CultureInfo.InvariantCulture, "Cannot extract datastore name from datastore path '{0}'", datastorePath));
            }

            // For "[ds1] vm": start is 1, end is 3, and Substring(1, 3) yields "ds1".
            int start = datastorePath.IndexOf("[", StringComparison.InvariantCulture) + 1;
            int end = datastorePath.IndexOf("]", StringComparison.InvariantCulture) - 1;
            if (start >= end)
            {
                throw new VsphereServiceException(
                    string.Format(CultureInfo.InvariantCulture, "Invalid datastore path '{0}'", datastorePath));
            }

            return datastorePath.Substring(start, end);
        }

        /// <summary>
        /// Throws when the config target lists no datastores, and also when none of them is
        /// accessible. Otherwise the default is the first accessible entry in config-target order.
        /// </summary>
        private VirtualMachineDatastoreInfo GetDefaultDatastoreInfo(MoRef computeResRef)
        {
            var configTarget = GetConfigTarget(computeResRef);

            if ((configTarget.Datastore == null) || (configTarget.Datastore.Length == 0))
            {
                throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No datastore found for {0}", computeResRef));
            }

            // find the default datastore
            foreach (var datastoreInfo in configTarget.Datastore.Where(datastoreInfo => datastoreInfo.Datastore.Accessible))
            {
                return datastoreInfo;
            }
            throw new VsphereServiceException(string.Format(CultureInfo.InvariantCulture, "No accessible datastore found for {0}", computeResRef));
        }

        /// <summary>
        /// Delegates to the compute-resource service held by the base class, so every
        /// compute-resource path here depends on that service's config target.
        /// </summary>
        private ConfigTarget GetConfigTarget(MoRef computeResRef)
        {
            return ComputeResSvc.GetConfigTarget(computeResRef);
        }
    }
}
