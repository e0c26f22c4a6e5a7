/*
 * Base for the portal cmdlets. On every pipeline record it first checks the license key in the
 * Connection hashtable. It then validates the other connection entries into a service config,
 * builds an authenticated portal service from that config, and only then runs the subclass's
 * DoProcessRecord. The config and service are rebuilt for each record and kept in properties, so
 * PortalService is only usable from DoProcessRecord. Sign-in uses the client secret when one is
 * given and username and password otherwise.
 */
using EnsureThat;
using Evmeto.AutomationPortal.Core.Domain;
using Evmeto.AutomationPortal.Domain;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using System;
using System.Collections;
using System.Management.Automation;

namespace Evmeto.AutomationPortal.Commands
{
   public abstract class AutomationPortalCmd : PSCmdlet
   {
      /// <summary>
      /// Passed to the entitlement validator so the license is checked against this module.
      /// </summary>
      public const string ModuleId = "1C4CC015-9644-4E65-A0C7-C3DC5D62DA5D";

      /// <summary>
      /// Assigned by ProcessRecord just before DoProcessRecord, so it is null until the first
      /// record is processed.
      /// </summary>
      protected IAutomationPortalService PortalService { get; private set; }
      private AutomationPortalServiceConfig ServiceConfig { get; set; }

      [Parameter(Mandatory = true, Position = 0)]
      [ValidateNotNullOrEmpty]
      public Hashtable Connection { get; set; }

      /// <summary>
      /// Throws a ConnectionException when the LicenseKey entry is missing or converts to an empty
      /// string; otherwise the validator alone decides whether the key covers this module.
      /// </summary>
      protected void ValidateLicense()
      {
         var valueConverter = new ValueConverter();
         var LicenseKey = valueConverter.Convert<string>(Connection[Names.Configuration.LicenseKey]);

         if (LicenseKey.IsNullOrEmpty())
         {
            throw ExceptionFactory.EmptyConfigurationFieldException(Names.Configuration.LicenseKey);
         }

         var licenseValidator = new EntitlementValidator(LicenseKey);
         licenseValidator.Validate(AutomationPortalCmd.ModuleId);
      }
      /// <summary>
      /// A non-empty ClientSecret selects the client-secret sign-in; otherwise the
      /// username/password overload is used, and CreateServiceConfig has already required both of
      /// those in that case.
      /// </summary>
      private IAutomationPortalService CreatePortalService()
      {
         return new AutomationPortalService(!ServiceConfig.ClientSecret.IsNullOrEmpty()
            ? AuthenticationService.GetInstance(ServiceConfig.TenantId, ServiceConfig.ClientId, ServiceConfig.ClientSecret)
            : AuthenticationService.GetInstance(ServiceConfig.TenantId, ServiceConfig.ClientId, ServiceConfig.Username, ServiceConfig.Password), ServiceConfig);
      }

      private AutomationPortalServiceConfig CreateServiceConfig(Hashtable connection)
      {
         // PortalUrl, TenantId and ClientId are required; an absent key gives null, and the ??
         // true turns that into the same failure as an empty string.
         if (Connection[Names.Configuration.PortalUrl]?.ToString().IsNullOrEmpty() ?? true) 
         {
            throw ExceptionFactory.InvalidConnectionException(Names.Configuration.PortalUrl);
         }

         if (Connection[Names.Configuration.TenantId]?.ToString().IsNullOrEmpty() ?? true)
         {
            throw ExceptionFactory.InvalidConnectionException(Names.Configuration.TenantId);
         }

         if (Connection[Names.Configuration.ClientId]?.ToString().IsNullOrEmpty() ?? true)
         {
            throw ExceptionFactory.InvalidConnectionException(Names.Configuration.ClientId);
         }

         var userName = Connection[Names.Configuration.Username]?.ToString();
         var password = Connection[Names.Configuration.Password]?.ToString();
         var clientSecret = Connection[Names.Configuration.ClientSecret]?.ToString();

         // Credential rule: a client secret alone is enough; without one, both username and
         // password must be present. Example: giving only Username fails on Password, and giving
         // only Password fails on Username.
         if (clientSecret.IsNullOrEmpty() && userName.IsNullOrEmpty() && password.IsNullOrEmpty()) //No auth details provided
         {
            throw ExceptionFactory.EmptyConfigurationCredentialsException();
         }

         if (clientSecret.IsNullOrEmpty() && !userName.IsNullOrEmpty() && password.IsNullOrEmpty()) // no cs, un but no pass
         {
            throw ExceptionFactory.InvalidConnectionException(Names.Configuration.Password);
         }

         if (clientSecret.IsNullOrEmpty() && userName.IsNullOrEmpty() && !password.IsNullOrEmpty()) // no cs, no un but has pass
         {
            throw ExceptionFactory.InvalidConnectionException(Names.Configuration.Username);
         }

         // Optional entries that are absent from the hashtable end up as null in the config.
         var config = new AutomationPortalServiceConfig
         {
            PortalUrl = (string)connection[Names.Configuration.PortalUrl],
            TenantId = (string)connection[Names.Configuration.TenantId],
            ClientId = (string)connection[Names.Configuration.ClientId],
            Username = (string)connection[Names.Configuration.Username],
            Password = (string)connection[Names.Configuration.Password],
            ClientSecret = (string)connection[Names.Configuration.ClientSecret],
         };


         return config;
      }

      protected abstract void DoProcessRecord();

      /// <summary>
      /// Order matters: the license check runs before any connection is built, and PortalService
      /// must be set before DoProcessRecord can use it.
      /// </summary>
      protected override void ProcessRecord()
      {
         ValidateLicense();

         ServiceConfig = this.CreateServiceConfig(Connection);
         PortalService = CreatePortalService();
         DoProcessRecord();
      }
   }
}
