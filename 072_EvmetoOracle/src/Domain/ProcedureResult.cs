/*
 * Holds a procedure call's output parameters and result rows, creating each collection on first
 * read. Setting either to null makes the next read create a fresh empty one.
 */
using System.Collections.Generic;
using System.Management.Automation;

namespace Evmeto.Oracle.Domain
{
    public class ProcedureResult
    {
        private IDictionary<string, object> _parameters;
        private IList<PSObject> _data;

        public IDictionary<string, object> Parameters
        {
            get { return _parameters ?? (_parameters = new Dictionary<string, object>()); }
            set { _parameters = value; }
        }

        public IList<PSObject> Rows
        {
            get { return _data ?? (_data = new List<PSObject>()); }
            set { _data = value; }
        }
    }
}
