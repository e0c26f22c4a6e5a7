/*
 * Base class of the activities shown here. It owns the Azure DevOps connection settings, turns
 * them into a checked ITfsClient, and wraps the Orchestrator designer or request/response pair in
 * a DesignContext or ExecuteContext before calling the subclass hook. Design is routed through
 * Redesign with an empty request, so the first design and later redesigns share one path.
 * Execution checks the license before it builds the client. Design builds the client in
 * design-time mode, which lets interactive sign-in skip the credential checks.
 */
using System;
using System.IO;
using System.Reflection;
using Evmeto.Common.Integration.Activity.Null;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Domain;
using static Evmeto.IntegrationPack.Azure.DevOps.Constants;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

// ReSharper disable once CheckNamespace

namespace Evmeto.IntegrationPack.Azure.DevOps.Activities
{
    public abstract class MicrosoftTfsActivityBase : IActivityWithRedesign
    {
        /// <summary>
        /// Runs once, before the type is first used. The handler is consulted only for assemblies
        /// the runtime could not bind by itself.
        /// </summary>
        static MicrosoftTfsActivityBase()
        {
            // This allows us to load the Microsoft.VisualStudio.Services.WebApi assembly correctly.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var name = new AssemblyName(args.Name);

                var filename = Path.Combine(Path.GetDirectoryName(typeof(MicrosoftTfsActivityBase).Assembly.Location),
                    name.Name + ".dll");

                if (!File.Exists(filename))
                {
                    // Returning null tells the runtime this handler cannot supply the assembly, so
                    // normal resolution failure or other handlers proceed.
                    return null;
                }

                return Assembly.LoadFrom(filename);
            };
        }

        [ActivityConfiguration]
        [ActivityOutput]
        public MicrosoftTfsOptions Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            Redesign(designer, NullRedesignRequest.Instance);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            var client = CreateTfsClient(true);
            var context = new DesignContext(designer, request, client);
            Design(context);
        }

        protected abstract void Design(IDesignContext designContext);

        public virtual void Execute(IActivityRequest request, IActivityResponse response)
        {
            // The license check comes first, so it happens before any connection setting is
            // validated or a client is built.
            ValidateLicense();
            var context = new ExecuteContext(CreateTfsClient(), request, response);
            Execute(context);
        }

        protected abstract void Execute(IExecuteContext executeContext);

        private ITfsClient CreateTfsClient(bool designTime = false)
        {
            ValidateConfigProperty("TfsServer", Configuration.TfsServer);
            // Don't require credentials if useAzureInteractiveInDesigner is true
            var useAzureInteractiveInDesigner = designTime && Configuration.UseAzureInteractiveInDesigner;
            if (!useAzureInteractiveInDesigner)
            {
                var authType = Configuration.AuthenticationType;
                var wantsManagedIdentity = string.Equals(authType, "Managed Identity", StringComparison.OrdinalIgnoreCase);
                var wantsPat = string.Equals(authType, "Personal Access Token", StringComparison.OrdinalIgnoreCase);
                // An unset type with a token counts as token auth. For example, a null
                // AuthenticationType plus the token "abc" needs only the token, while a null type
                // with no token falls through to the user name and password check.
                var legacyPat = string.IsNullOrEmpty(authType) && !string.IsNullOrEmpty(Configuration.PersonalAccessToken);

                // Managed Identity skips all credential checks. Any other type, including "Windows
                // Authentication" or an unrecognised string, requires both UserName and Password.
                if (!wantsManagedIdentity)
                {
                    if (wantsPat || legacyPat)
                    {
                        ValidateConfigProperty("PersonalAccessToken",
                            Configuration.PersonalAccessToken);
                    }
                    else
                    {
                        ValidateConfigProperty("UserName", Configuration.UserName);
                        ValidateConfigProperty("Password", Configuration.Password);
                    }
                }
            }

            // Every setting is passed whatever the auth type. new Uri throws UriFormatException
            // when Server URL is not an absolute URI.
            return new TfsClient(new Uri(Configuration.TfsServer), Configuration.UserName,
                Configuration.Password, Configuration.PersonalAccessToken, Configuration.SkipCertificateValidation,
                Configuration.AuthenticationType, Configuration.ManagedIdentityClientId,
                useAzureInteractiveInDesigner);
        }

        private static void ValidateConfigProperty(string name, string value)
        {
            // Whitespace-only values pass, because only null and empty strings are rejected.
            if (string.IsNullOrEmpty(value))
            {
                throw new ApplicationException($"Configuration property {name} must be specified.");
            }
        }

        private static void ValidateLicense()
        {
            var validator = new LicenseValidator();

            validator.Validate("68B6E2B5-02A2-4D17-A501-F0939F909112", Licensing.BuildDate);
        }
    }
}
