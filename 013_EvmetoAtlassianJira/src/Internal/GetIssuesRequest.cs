/*
 * Holds the sort direction, filter objects and result limit for an issue query.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.Atlassian.Jira.Internal
{
    [Serializable]
    public sealed class GetIssuesRequest
    {
        #region Fields

        private List<PSObject> _filters;

        #endregion

        #region Properties

        public bool Ascending { get; set; }

        public List<PSObject> Filters
        {
            // The list is created on first read and recreated if Filters was set to null, so
            // reading Filters never gives null.
            get => _filters ?? (_filters = new List<PSObject>());
            set => _filters = value;
        }

        public int Limit { get; set; } = 50;

        #endregion
    }
}
