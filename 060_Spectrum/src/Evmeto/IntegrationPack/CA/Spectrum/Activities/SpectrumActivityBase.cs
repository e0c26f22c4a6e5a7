/*
 * Base class for every CA Spectrum activity, linking the Orchestrator design, redesign and run
 * entry points to the subclass overrides. Each entry point first checks the shared connection
 * settings, then opens a provider and disposes of it once the subclass has used it through a
 * DesignContext or ExecuteContext. Design and redesign show any failure in a message box instead
 * of rethrowing it. A run checks the license first and lets any exception pass to the caller.
 */
using System;
using System.Windows.Forms;
using Evmeto.IntegrationPack.CA.Spectrum.Domain;
using Evmeto.IntegrationPack.CA.Spectrum.Exceptions;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using Evmeto.Management;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.CA.Spectrum.Activities
{
    public abstract class SpectrumActivityBase : IActivityWithRedesign
    {
        const string ProductKey = "3A2B2126-F20F-4B2C-8D14-714698AA5E08";
        const string LicenseFile = "IntegrationPackforCASpectrum.kal";

        private static readonly DateTime BuildDate = new DateTime(2018, 12, 18);

        [ActivityConfiguration]
        [ActivityOutput]
        public SpectrumOptions Configuration { get; set; }

        protected abstract void Execute(ExecuteContext context);

        /// <summary>
        /// Errors here, including configuration errors and provider failures, appear as a dialog
        /// and do not propagate, so the designer stays open.
        /// </summary>
        public virtual void Design(IActivityDesigner designer)
        {
            try
            {
                ValidateConfiguration();

                using (var provider = CreateProvider())
                {
                    var context = new DesignContext(provider, designer);
                    Design(context);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                ValidateConfiguration();

                using (var provider = CreateProvider())
                {
                    // The redesign inputs are passed on so the subclass can rebuild its inputs
                    // from the values already chosen.
                    var context = new DesignContext(provider, designer, request.RedesignInputs);
                    Redesign(context);
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The order matters: license, then configuration, then provider. CreateProvider assumes
        /// the Server URL has already been checked as an absolute URI.
        /// </summary>
        public virtual void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateLicense();

            ValidateConfiguration();

            using (var provider = CreateProvider())
            {
                var context = new ExecuteContext(provider, request, response);
                Execute(context);
            }
        }

        protected virtual void Design(DesignContext context)
        {
        }

        protected virtual void Redesign(DesignContext context)
        {
        }

        protected ISpectrumProvider CreateProvider()
        {
            // An empty proxy address means a direct connection. A non-empty one must parse as an
            // absolute URI, or the Uri constructor throws.
            if (!string.IsNullOrEmpty(Configuration.ProxyServer))
            {
                return new SpectrumProvider(
                    new Uri(Configuration.WebService),
                    Configuration.UserName,
                    Configuration.Password,
                    new Uri(Configuration.ProxyServer),
                    Configuration.ProxyUserName,
                    Configuration.ProxyPassword,
                    Configuration.ProxyDomain,
                    Configuration.SkipCertificateValidation);
            }

            return new SpectrumProvider(
                    new Uri(Configuration.WebService),
                    Configuration.UserName,
                    Configuration.Password,
                    Configuration.SkipCertificateValidation);
        }

        protected virtual void ValidateConfiguration()
        {
            // A relative or malformed value such as "server01" fails here and is reported as a
            // missing Server URL, even though a value was entered.
            if (!Uri.IsWellFormedUriString(Configuration.WebService, UriKind.Absolute))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Server URL");
            }

            if (string.IsNullOrEmpty(Configuration.UserName))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("User Name");
            }

            // Port only has to be non-empty. Its content is not checked.
            if (string.IsNullOrEmpty(Configuration.Port))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Server Port");
            }
        }

        /// <summary>
        /// The method returns true whenever Validate returns. Execute ignores the result, so only
        /// what Validate itself does can stop a run.
        /// </summary>
        protected virtual bool ValidateLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, BuildDate);

            return true;
        }
    }
}
