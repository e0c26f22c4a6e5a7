/*
 * Base for the Atrium CMDB activities: it owns the stored input values, opens an AtriumClient from
 * the activity configuration for each designer or runtime call, and hands a design or execute
 * context to the subclass hooks. At design time the input form grows step by step through
 * Redesign: namespace first, then class, then dataset and the subclass's own inputs. At run time
 * Execute checks the license and required names, lets the subclass add checks and loads the
 * request inputs. Only then does it call the subclass, whose properties read those inputs through
 * GetInput.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Client;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using System.Linq;
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.Common.Data;

    public abstract class AtriumActivityBase : IActivityWithRedesign
    {
        [ActivityConfiguration]
        [ActivityOutput]
        public AtriumConfiguration Configuration
        {
            get;
            set;
        }

        [ActivityOutput("Namespace", "The name Atrium CMDB namespace.")]
        public string Namespace
        {
            get { return GetInput(Names.Namespace).AsString(); }
        }

        [ActivityOutput("Class Name", "The name of the Atrium CMDB class.")]
        public string ClassName
        {
            get { return GetInput(Names.ClassName).AsString(); }
        }

        [ActivityOutput("Dataset Name", "The name of the Atrium CMDB dataset.")]
        public string DatasetName
        {
            get { return GetInput(Names.DatasetName).AsString(); }
        }

        public void Design(IActivityDesigner designer)
        {
            // The client is disposed when the block ends, so each designer call opens and closes
            // its own connection.
            using (var client = CreateAtriumClient())
            {
                var context = new DesignContext(client, designer);

                context
                    .WithInput(Names.Namespace)
                    .WithRedesign()
                    .WithNamespaceBrowser();
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            var verifyContext = new VerifyContext(request.Inputs);
            verifyContext.VerifyLicense();
            verifyContext.VerifyThat(Names.Namespace).IsNotNullOrEmpty();
            verifyContext.VerifyThat(Names.ClassName).IsNotNullOrEmpty();
            verifyContext.VerifyThat(Names.DatasetName).IsNotNullOrEmpty();
            Verify(verifyContext);

            // This must come after verification and before the subclass runs, because the
            // input-backed properties read _inputs, which would otherwise not hold this request's
            // values.
            UpdateInputs(request.Inputs);

            using (var client = CreateAtriumClient())
            {
                var executeContext = new ExecuteContext(client, request, response);
                Execute(executeContext);
            }
        }

        /// <summary>
        /// Starts empty so GetInput returns NullRuntimeValue.Instance for every name until
        /// UpdateInputs first runs.
        /// </summary>
        private Dictionary<string, IRuntimeValue> _inputs = new Dictionary<string, IRuntimeValue>();

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            UpdateInputs(request.RedesignInputs);

            if (request.ChangedPropertyName == Names.Namespace)
            {
                // A class picked under the previous namespace is dropped by storing the same value
                // GetInput returns for a missing name.
                _inputs[Names.ClassName] = NullRuntimeValue.Instance;
            }

            using (var client = CreateAtriumClient())
            {
                var context = new DesignContext(client, designer, _inputs);

                context
                    .WithInput(Names.Namespace)
                    .WithRedesign()
                    .WithNamespaceBrowser();

                // Each stage returns early until its prerequisite is set. With no namespace only
                // the namespace input is shown; with no class, the dataset input and the subclass
                // inputs are left out.
                if (string.IsNullOrEmpty(Namespace))
                {
                    return;
                }

                context
                    .WithInput(Names.ClassName)
                    .WithRedesign()
                    .WithNamespace(Namespace)
                    .WithClassBrowser();

                if (string.IsNullOrEmpty(ClassName))
                {
                    return;
                }

                context
                    .WithInput(Names.DatasetName)
                    .WithDatasetBrowser();

                Design(context);
            }
        }

        private void UpdateInputs(IInputCollection inputs)
        {
            // Replaces rather than merges, so inputs absent from the new collection stop being
            // visible through GetInput.
            _inputs = inputs.ToDictionary(x => x.Key, x => x.Value);
        }

        protected IRuntimeValue GetInput(string name)
        {
            if (!_inputs.ContainsKey(name))
            {
                return NullRuntimeValue.Instance;
            }

            return _inputs[name];
        }

        protected abstract void Execute(IExecuteContext context);

        protected virtual void Design(IDesignContext context)
        {
        }

        protected virtual void Verify(IVerifyContext context)
        {
        }

        private AtriumClient CreateAtriumClient()
        {
            var client = new AtriumClient();
            // Null configuration fields are passed as empty strings; the caller owns the opened
            // client and disposes it.
            client.Open(
                Configuration.ServerAddress ?? string.Empty,
                Configuration.UserName ?? string.Empty,
                Configuration.Password ?? string.Empty,
                Configuration.Authentication ?? string.Empty);

            return client;
        }
    }
}
