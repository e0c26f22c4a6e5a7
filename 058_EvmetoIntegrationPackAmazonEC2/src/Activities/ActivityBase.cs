/*
 * Base class for the pack's EC2 activities. It turns the Orchestrator designer and runtime calls
 * into typed contexts and hands them to the subclass. Both paths build a fresh AmazonEC2Client
 * from the shared Configuration, wrap it with the designer or with the request and response, call
 * the abstract Design or Execute, and dispose the client when that returns. Design goes through
 * Redesign with a null request, and only there are protocol errors rewrapped as runbook errors.
 * Execute first runs the license check.
 */
namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    using System;
    using System.Linq;
    using System.Net;

    using global::Amazon;
    using global::Amazon.EC2;

    using Evmeto.Common.Extensions;
    using Evmeto.Common.Integration.Exception;
    using Evmeto.IntegrationPack.Amazon.EC2.Common;
    using Evmeto.IntegrationPack.Amazon.EC2.Domain;
    using Evmeto.Management;

    using Microsoft.SystemCenter.Orchestrator.Integration;

    public abstract class ActivityBase : IActivityWithRedesign
    {
        private const string ProductKeyX86 = "09377C48-7FA4-4419-B83E-D3E302DD5DD5";
        private const string ProductKeyX64 = "E777DDA8-6C9E-4030-88EC-0D0E11D1BB7F";
        /// <summary>
        /// Selects which of the two product keys the license check receives.
        /// </summary>
        private const string ProductKey = ProductKeyX64;

        private static readonly DateTime BuildDate = new DateTime(2023, 12, 15).AddDays(7);

        /// <summary>
        /// Filled from the shared connection settings and read by CreateAmazonClient on every
        /// design and run, so it must be set before either.
        /// </summary>
        [ActivityConfiguration]
        [ActivityOutput]
        public Configuration Configuration { get; set; }

        public void Design(IActivityDesigner designer)
        {
            this.Redesign(designer, Evmeto.Common.Integration.Activity.Null.NullRedesignRequest.Instance);
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            try
            {
                // The client is built even at design time, so an unknown region fails the designer
                // before any command is reached.
                using (AmazonEC2Client client = this.CreateAmazonClient())
                {
                    var context = new DesignContext(client, designer, request);

                    this.Design(context);
                }
            }
            catch (WebException exception)
            {
                // Only a protocol error carries an HTTP response, so the cast below is valid just
                // in this branch; every other status is rethrown by the bare throw with its stack
                // intact.
                if (exception.Status == WebExceptionStatus.ProtocolError)
                {
                    var errorResponse = (HttpWebResponse)exception.Response;

                    throw new RunbookException(
                        "The server returned a protocol error. Status code: {0}, Status message: {1}".FormatWith(
                            errorResponse.StatusCode,
                            errorResponse.StatusDescription ?? string.Empty),
                        exception);
                }

                throw;
            }
        }

        public void Execute(IActivityRequest request, IActivityResponse response)
        {
            // Runs before the client is created, so a failed check stops the activity before any
            // call to EC2.
            ValidateLicense();

            using (AmazonEC2Client client = this.CreateAmazonClient())
            {
                var executeContext = new ExecuteContext(client, request, response);

                this.Execute(executeContext);
            }
        }

        protected static void ValidateLicense()
        {
            var validator = new LicenseValidator();
            validator.Validate(ProductKey, BuildDate);
        }

        protected AmazonEC2Client CreateAmazonClient()
        {
            // Compares the configured text with each endpoint's DisplayName by ordinal,
            // case-sensitive equality; a null or empty region matches none and takes the throw
            // below.
            RegionEndpoint region =
                RegionEndpoint.EnumerableAllRegions.FirstOrDefault(x => x.DisplayName == this.Configuration.Region);

            if (region == null)
            {
                throw ExceptionFactory.RegionEndpointNotFound(this.Configuration.Region);
            }

            return new AmazonEC2Client(this.Configuration.AccessKeyId, this.Configuration.SecretAccessKey, region);
        }

        protected abstract void Design(IDesignContext designContext);

        protected abstract void Execute(IExecuteContext executeContext);
    }
}
