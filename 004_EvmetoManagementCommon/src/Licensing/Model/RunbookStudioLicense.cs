/*
 * Models a runbook studio license: type, expiry date, client and server lists, evaluation length
 * in days and Azure configuration, all serialized as XML. A new instance defaults to the Client
 * type, a seven-day evaluation and empty lists. EvaluationPeriodExpiryDate has no setter, so it is
 * left out of XML and is read from disk instead. Sign adds no signature. GetComment renders a text
 * summary that varies with the type.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A license for Service Management Automation
    /// </summary>
    [XmlType("runbookstudiolicense")]
    public class RunbookStudioLicense: License
    {
        public RunbookStudioLicense()
        {
            ClientList = new ClientList();
            ServerList = new ServerList();

            Type = RunbookStudioLicenseType.Client;
            AzureConfiguration = new AzureConfiguration();
            EvaluationPeriod = 7;
        }

        [XmlElement("type")]
        public RunbookStudioLicenseType Type { get; set; }

        [XmlElement("expirydate")]
        public DateTime? ExpiryDate { get; set; }

        [XmlElement("clients")]
        public ClientList ClientList { get; set; }

        [XmlElement("servers")]
        public ServerList ServerList { get; set; }

        [XmlElement("trialperiod")]
        public int? EvaluationPeriod { get; set; }

        /// <summary>
        /// Each read goes to the file system. It looks for a file named after the license Id with
        /// an .eval extension under common application data, and returns null when that file is
        /// absent. The decrypted text must be exactly yyyy-MM-dd, or ParseExact throws a
        /// FormatException.
        /// </summary>
        public DateTime? EvaluationPeriodExpiryDate
        {
            get
            {
                var file = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evmeto Automation"), "KALDATA"), $"{Id}.eval");

                if (File.Exists(file))
                {
                    return DateTime.ParseExact(Encryption.DecryptString(File.ReadAllText(file)),
                        "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                return null;
            }
        }

        [XmlElement("azure")]
        public AzureConfiguration AzureConfiguration { get; set; }

        /// <summary>
        /// Returns immediately, so xmlDoc is left unchanged.
        /// </summary>
        public override void Sign(XmlDocument xmlDoc, AsymmetricAlgorithm key)
        {
            return;
        }

        public override string GetComment()
        {
            string comment = "\r\n" + "******************************************************************************************" + "\r\n"
+ "\r\nEvmeto Licence subject to Evmeto End User Licence Agreement\r\n\r\nLicense Id: " + this.Id + "\r\n"
+ "Date: " + this.CreatedDate.ToString("yyyy-MM-dd") + "\r\n"
+ "Type: " + Type.ToString() + "\r\n"
+ "Company Name: " + Company.Name + "\r\n"
+ "Subscription Expiry Date: " + ExpiryDate.ToString() + "\r\n";

            // Clients are listed for the Client and ServerStarter types and servers only for
            // ServerProfessional. An empty list joins to an empty string, leaving the header
            // followed by a blank line.
            if (Type == RunbookStudioLicenseType.Client ||
                Type == RunbookStudioLicenseType.ServerStarter)
            {
                var clients = string.Join("\r\n", ClientList.Clients.Select(p => $"\t{p.Fqdn} - {p.Id}").ToArray());
                comment += "Clients:\r\n" + clients + "\r\n";
            }

            if (Type == RunbookStudioLicenseType.Evaluation)
            {
                comment += $"Evaluation Period: {EvaluationPeriod} days" + "\r\n" + "\r\n";
            }
            
            if (Type == RunbookStudioLicenseType.ServerProfessional)
            {
                var servers = string.Join("\r\n", ServerList.Servers.Select(p => $"\t{p.Id}").ToArray());
                comment += "Servers:\r\n" + servers + "\r\n";
            }

            // This section is added for any type whenever a subscription exists. Each subscription
            // becomes one line with its automation accounts joined by commas.
            if (AzureConfiguration.Subscriptions.Any())
            {
                var subscriptions = string.Join("\r\n", AzureConfiguration.Subscriptions.Select(s => $"\tSubscription Id: {s.Id} - Automation Accounts: {string.Join(", ", s.AutomationAccounts.Select(a => a))}"));

                comment += "Azure Subscriptions:\r\n" + subscriptions + "\r\n" + "\r\n";
            }

            comment += "******************************************************************************************" + "\r\n";
            return comment;
        }
    }
}
