/*
 * Base cmdlet that gives every Zendesk command the mandatory Connection hashtable, plus two
 * helpers each ProcessRecord calls in this order: the license check, then building connection
 * properties. The license key and the credentials are all read from the same hashtable.
 */
using System;
using System.Collections;
using System.Management.Automation;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.Management.Common.Licensing.Validator;
using Evmeto.Zendesk.Domain;
using Evmeto.Zendesk.Library.Domain;

namespace Evmeto.Zendesk.Commands
{
  public class ZendeskCommand:PSCmdlet
  {
    /// <summary>
    /// The module identifier the entitlement validator checks the license against.
    /// </summary>
    public const string ModuleId = "EE875567-CBEE-4E26-82E1-18278B1F3A9B";

    /// <summary>
    /// Position 0 lets the connection hashtable be passed without naming the parameter.
    /// </summary>
    [Parameter(Mandatory = true,Position = 0)]
    [ValidateNotNullOrEmpty]
    public Hashtable Connection { get; set; }

    protected ConnectionProperties GetConnectionProperties()
    {
      // A missing key yields null from the Hashtable indexer, so absent and empty values both
      // throw. The checks run SubDomain, then Username, then Token, so only the first missing
      // field is reported.
      var subDomain = Connection["SubDomain"]?.ToString();
      if(subDomain.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException("SubDomain");

      var username = Connection["Username"]?.ToString();
      if(username.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException("Username");

      var token = Connection["Token"]?.ToString();
      if(token.IsNullOrEmpty()) throw ExceptionFactory.InvalidConnectionException("Token");

      return new ConnectionProperties
      {
        SubDomain = subDomain,
        Username = username,
        Token = token
      };
    }

    protected void ValidateLicense()
    {
      var valueConverter = new ValueConverter();
      // The key is converted to a string, and an empty result fails before any validator is
      // created.
      var license = valueConverter.Convert<string>(Connection["LicenseKey"]);

      if(license.IsNullOrEmpty()) throw ExceptionFactory.EmptyConfigurationFieldException("LicenseKey");

      var validator = new EntitlementValidator(license);
      validator.Validate(ModuleId);
    }
  }
}
