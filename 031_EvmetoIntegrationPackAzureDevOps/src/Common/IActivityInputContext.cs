/*
 * Fluent builder for one designer input. Every method returns an IActivityInputContext, so calls
 * chain, as in WithInput("Project").WithProjectBrowser(collection).WithRedesign(). Browsers that
 * list server data take the collection and project names as arguments. Callers therefore declare
 * those inputs first and add dependent inputs only once a value is chosen.
 */
using System;
using System.Collections.Generic;

namespace Evmeto.IntegrationPack.Azure.DevOps.Common
{
    public interface IActivityInputContext
    {
        IActivityInputContext NotRequired();

        IActivityInputContext WithDefaultValue(object value);

        IActivityInputContext WithRedesign();

        IActivityInputContext WithCollectionBrowser();

        IActivityInputContext WithProjectBrowser(string collectionName);

        IActivityInputContext WithAreaPathBrowser(string collectionName, string projectName);

        IActivityInputContext WithIterationPathBrowser(string collectionName, string projectName);

        IActivityInputContext WithWorkItemBrowser(string collectionName, string projectName);

        IActivityInputContext WithTypeBrowser(Type dataType);

        IActivityInputContext WithBoolBrowser();

        IActivityInputContext WithListBrowser(params object[] values);

        IActivityInputContext WithListBrowser(IEnumerable<object> values);

        IActivityInputContext WithFileBrowser();

        IActivityInputContext WithFolderBrowser();

        IActivityInputContext WithDateTimeBrowser();
    }
}
