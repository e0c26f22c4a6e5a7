/*
 * Wraps one designer input and an ITfsClient behind a fluent interface. Every method applies a
 * setting to the wrapped input and returns the same instance, so calls can be chained. The browser
 * methods for collections, projects, work item types, areas and iterations ask the client for
 * names at design time and hand them to the input as a pick list.
 */
namespace Evmeto.IntegrationPack.Azure.DevOps.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.Common.Integration.Extensions;

    public class ActivityInputContext : IActivityInputContext
    {
        private readonly IActivityInput _activityInput;
        private readonly ITfsClient _tfsClient;

        public ActivityInputContext(IActivityInput activityInput, ITfsClient tfsClient)
        {
            _activityInput = activityInput;
            _tfsClient = tfsClient;
        }

        public IActivityInputContext NotRequired()
        {
            _activityInput.NotRequired();
            return this;
        }

        public IActivityInputContext WithDefaultValue(object value)
        {
            _activityInput.WithDefaultValue(value);
            return this;
        }

        public IActivityInputContext WithRedesign()
        {
            _activityInput.WithRedesign();
            return this;
        }

        public IActivityInputContext WithCollectionBrowser()
        {
            return WithListBrowser(_tfsClient.GetCollectionNames());
        }

        public IActivityInputContext WithProjectBrowser(string collectionName)
        {
            return WithListBrowser(_tfsClient.GetProjectNames(collectionName));
        }

        public IActivityInputContext WithWorkItemBrowser(string collectionName, string projectName)
        {
            var list = _tfsClient.GetWorkItemNames(collectionName, projectName).ToList();
            // List.Remove drops only the first match and does nothing if the entry is absent. The
            // two types are therefore hidden from the picker without failing when a project lacks
            // them.
            list.Remove("Shared Steps");
            list.Remove("Test Case");
            // A List of names binds to the IEnumerable<object> overload through covariance, which
            // is preferred over wrapping the list as a single params element. The names therefore
            // arrive sorted.
            return WithListBrowser(list.ToList());
        }

        public IActivityInputContext WithAreaPathBrowser(string collectionName, string projectName)
        {
            var list = _tfsClient.GetAreaNames(collectionName, projectName).ToList();
            // This is a List from ToList, so it takes the same sorting overload as the work item
            // list.
            return WithListBrowser(list);
        }

        public IActivityInputContext WithIterationPathBrowser(string collectionName, string projectName)
        {
            var list = _tfsClient.GetIterationNames(collectionName, projectName).ToList();
            return WithListBrowser(list);
        }


        public IActivityInputContext WithTypeBrowser(Type dataType)
        {
            _activityInput.WithTypeBrowser(dataType);
            return this;
        }

        public IActivityInputContext WithBoolBrowser()
        {
            _activityInput.WithBooleanBrowser();
            return this;
        }

        /// <summary>
        /// The params overload passes values through in the order given, without sorting.
        /// </summary>
        public IActivityInputContext WithListBrowser(params object[] values)
        {
            _activityInput.WithListBrowser(values);
            return this;
        }

        public IActivityInputContext WithListBrowser(IEnumerable<object> values)
        {
            // Elements are typed as object, so OrderBy uses Comparer<object>.Default. For strings
            // that is culture-sensitive ordering, ascending.
            _activityInput.WithListBrowser(values.OrderBy(x => x));
            return this;
        }

        public IActivityInputContext WithFileBrowser()
        {
            _activityInput.WithFileBrowser();
            return this;
        }

        public IActivityInputContext WithFolderBrowser()
        {
            _activityInput.WithFolderBrowser();
            return this;
        }

        public IActivityInputContext WithDateTimeBrowser()
        {
            _activityInput.WithDateTimeBrowser();
            return this;
        }
    }
}
