using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;

namespace Evmeto.Common.PowerShellFramework.PsGateway
{
    /// <summary>
    /// Represents an execution of a PowerShell command.
    /// </summary>
    public class PsRequest
    {
        #region Instance Variables

        /// <summary>
        /// Adding the same name twice throws ArgumentException. Names are compared
        /// case-sensitively, so "Name" and "name" are stored as two entries.
        /// </summary>
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        /// <summary>
        /// Names listed here are left out of ToString, which is the text the gateway logs. Their
        /// values are still passed to the command.
        /// </summary>
        private readonly List<string> _secretParameters = new List<string>();

        #endregion

        #region Constructors

        /// <summary>
        /// Factory method to initialize an instance of <see cref="PsRequest"/>.
        /// </summary>
        public static PsRequest Create(string psCommandName)
        {
            return new PsRequest(psCommandName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PsRequest"/> class.
        /// </summary>
        /// <param name="psCommand">The command string.</param>
        private PsRequest(string psCommand)
        {
            PsCommandName = psCommand;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public string PsCommandName { get; private set; }

        /// <summary>
        /// Gets the Filter.
        /// </summary>
        public string Filter { get; private set; }

        #endregion

        #region AddParameter methods

        public void AddParameter(string name, object value)
        {
            _parameters.Add(name, value);
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public PsRequest WithParameter(string name, object value)
        {
            AddParameter(name, value);
            return this;
        }

        /// <summary>
        /// psObject must be a PsObject, or the cast throws. The wrapped PSObject is what gets
        /// bound.
        /// </summary>
        public void AddParameter(string name, IPsObject psObject)
        {
            _parameters.Add(name, ((PsObject)psObject).InternalPsObject);
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="psObject">The ps object.</param>
        /// <returns></returns>
        public PsRequest WithParameter(string name, IPsObject psObject)
        {
            AddParameter(name, psObject);
            return this;
        }

        public void AddSwitchParameter(string name)
        {
            // A switch set to true binds the parameter as present.
            AddParameter(name, new SwitchParameter(true));
        }
        
        /// <summary>
        /// Adds the switch parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public PsRequest WithSwitchParameter(string name)
        {
            AddSwitchParameter(name);
            return this;
        }

        /// <summary>
        /// Adds the null parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        public void AddNullParameter(string name)
        {
            // The parameter is bound explicitly to $null, which differs from leaving it out.
            _parameters.Add(name, null);
        }
        
        /// <summary>
        /// Adds the null parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public PsRequest WithNullParameter(string name)
        {
            AddNullParameter(name);
            return this;
        }

        public void AddPsCredentialParameter(string name, string userName, string password)
        {
            AddParameter(name, PsCredentialHelper.Create(userName, password));
        }

        /// <summary>
        /// Adds the psCredential parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public PsRequest WithPsCredentialParameter(string name, string userName, string password)
        {
            AddParameter(name, PsCredentialHelper.Create(userName, password));
            return this;
        }

        /// <summary>
        /// A PowerShell expression evaluated against each output object as $_. Null or empty means
        /// no filter.
        /// </summary>
        public PsRequest WithFilter(string filter)
        {
            Filter = filter;
            return this;
        }

        #endregion

        #region Secret parameters

        /// <summary>
        /// Matching against parameter names is case-sensitive, so use the same spelling as when the
        /// parameter was added.
        /// </summary>
        public PsRequest ContainsSecretParameter(string name)
        {
            _secretParameters.Add(name);
            return this;
        }
       
        #endregion

        #region Overridden methods

        /// <summary>
        /// Parameters to be passed to this command through both the named 
        /// parameter and by position parameter mechanisms.
        /// </summary>
        /// <value></value>
        public IDictionary Parameters
        {
            // Exposed as a non-generic IDictionary so it can go straight to
            // PowerShell.AddParameters, which binds each entry by name.
            get { return _parameters; }
        }

        /// <summary>
        /// Converts this instance to a human readable text, excluding parameters
        /// that are marked as secret.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture, "Command name: {0}.  Parameters: {1}.",
                PsCommandName, GetParametersAsString());
        }

        #endregion

        private string GetParametersAsString()
        {
            // For Name=x and Password=p with Password marked secret, the result is "[Name:x]".
            // Values are shown via their ToString.
            return string.Join(",", _parameters
                .Where(x => !_secretParameters.Contains(x.Key))
                .Select(x => string.Format("[{0}:{1}]", x.Key, x.Value))
                .ToArray());
        }

        public bool HasFilter()
        {
            return !String.IsNullOrEmpty(Filter);
        }
    }
}
