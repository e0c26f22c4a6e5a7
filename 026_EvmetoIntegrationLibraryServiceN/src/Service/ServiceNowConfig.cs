/*
 * Holds the settings that RestClient and DateTimeFormatProvider read: connection, proxy,
 * credentials, timeout and the user date and time formats.
 */
using System;
using Evmeto.IntegrationLibrary.ServiceNow.Extensions;
using IO = System.IO;

namespace Evmeto.IntegrationLibrary.ServiceNow.Service;

public class ServiceNowConfig
{
    public const bool SkipCertificateValidationDefault = false;

    public ServiceNowConfig()
    {
        // These defaults equal the system formats, so display and system parsing agree until the
        // defaults are changed.
        UserDateFormat = "yyyy-MM-dd";
        UserTimeFormat = "HH:mm:ss";
    }

    public string ServiceNowUrl { get; set; }

    /// <summary>
    /// A new Uri is built on each read, and it throws if ServiceNowUrl is null or not an absolute
    /// URL.
    /// </summary>
    public Uri ServiceNowUri => new Uri(ServiceNowUrl);

    public string UserName { get; set; }
    public string Password { get; set; }
    public string ProxyServerUrl { get; set; }
    public string ProxyUserName { get; set; }
    public string ProxyPassword { get; set; }
    public string ProxyDomain { get; set; }
    public string RestApiVersion { get; set; }
    public int RestTimeoutSeconds { get; set; }

    public string UserDateFormat { get; set; }

    public string UserTimeFormat { get; set; }

    public bool SkipCertificateValidation { get; set; }

    /// <summary>
    /// A folder named after the instance host, placed under Evmeto\ServiceNow in the machine-wide
    /// application data folder.
    /// </summary>
    public string WorkingDirectory => IO.Path.Combine(CacheDirectory, ServiceNowUri.Host);

    private static string CacheDirectory => IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        @"Evmeto\ServiceNow");

    public string AuthorizationUrl { get; set; }
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
    public string RefreshToken { get; set; }
}
