/*
 * Holds the SCCM connection settings that SccmActivity reads to open its remote PowerShell session
 * and choose the Configuration Manager drive. Each setting is an activity input, and all but
 * Password are also published as outputs.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.SystemCenter.Activities
{
  [ActivityData("SCCM Configuration")]
  public class SccmConfiguration
  {
    [ActivityInput("SCCM Server")]
    [ActivityOutput("SCCM Server")]
    public string Server { get; set; }

    /// <summary>
    /// The offered choices are 80, 443, 5985 and 5986, and 5985 is the default.
    /// </summary>
    [ActivityInput("SCCM Server Port", Options = "80,443,5985,5986", Default = "5985")]
    [ActivityOutput("SCCM Server Port")]
    public int Port { get; set; }

    [ActivityInput("SCCM User")]
    [ActivityOutput("SCCM User")]
    public string User { get; set; }

    [ActivityInput("SCCM User Password", PasswordProtected = true)]
    public string Password { get; set; }

    [ActivityInput("SCCM Drive")]
    [ActivityOutput("SCCM Drive")]
    public string Drive { get; set; }

    [ActivityInput("Use SSL", Default = false)]
    [ActivityOutput("Use SSL")]
    public bool UseSsl { get; set; }

    [ActivityInput("Skip CA Check", Default = false)]
    [ActivityOutput("Skip CA Check")]
    public bool SkipCaCheck { get; set; }

    [ActivityInput("Skip CN Check", Default = false)]
    [ActivityOutput("Skip CN Check")]
    public bool SkipCnCheck { get; set; }

    [ActivityInput("Skip Revocation Check", Default = false)]
    [ActivityOutput("Skip Revocation Check")]
    public bool SkipRevocationCheck { get; set; }

    /// <summary>
    /// SccmActivity multiplies this by 1000, so the default 60 becomes a 60000 ms open timeout.
    /// </summary>
    [ActivityInput("Open Timeout (seconds)", Default = 60)]
    [ActivityOutput("Open Timeout (seconds)")]
    public int OpenTimeoutSeconds { get; set; }
  }
}
