/*
 * Picks the one RunbookStudio license that applies to this machine, from licenses loaded from a
 * folder or passed in, or throws a licensing exception. Validate walks tiers in fixed priority:
 * site, server, client, free, then evaluation alone. The first tier with any matching license
 * decides the outcome: its best unexpired license wins, otherwise an unexpired evaluation license,
 * otherwise an expired-license exception for that tier. Server and free licenses match the
 * machine's WMI product UUID, client licenses match a lazily generated hardware id, and evaluation
 * periods are tracked in encrypted files on disk.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Evmeto.Management.Common.Exception;
using Evmeto.Management.Common.Helper;
using Evmeto.Management.Common.Licensing.Loader;
using Evmeto.Management.Common.Licensing.Model;

namespace Evmeto.Management.Common.Licensing.Validator
{
    public class RunbookStudioLicenseValidator : Validator
    {
        /// <summary>
        /// Every license considered; each Get method filters it by type and nothing changes it
        /// after construction.
        /// </summary>
        private readonly List<RunbookStudioLicense> _licenses;

        /// <summary>
        /// Hardware id for client matching; filled only when client licenses exist, so otherwise it
        /// is null when passed to the final no-license exception.
        /// </summary>
        private string _hwId;
        /// <summary>
        /// Machine UUID from WMI, set by both constructors and compared with server ids.
        /// </summary>
        private string _hostId;

        public RunbookStudioLicenseValidator(string licenseFolder)
        {
            // The results are cast, so any loaded license that is not a RunbookStudioLicense makes
            // Cast throw.
            var licenseLoader = new RunbookStudioLicenseLoader(Strings.PublicKey);
            _licenses = licenseLoader.GetLicenses(licenseFolder).Cast<RunbookStudioLicense>().ToList();
            InitializeHostName();
        }

        public RunbookStudioLicenseValidator(IEnumerable<RunbookStudioLicense> licenses)
        {
            _licenses = new List<RunbookStudioLicense>(licenses);
            InitializeHostName();
        }

        private void InitializeHostName()
        {
            _hostId = Wmi.GetIdentifier("Win32_ComputerSystemProduct", "UUID");
        }

        private void InitializeHwId()
        {
            if (string.IsNullOrEmpty(_hwId))
            {
                _hwId = HidGenerator.CreateHid();
            }
        }

        /// <summary>
        /// Evaluation licenses are gathered first because every tier falls back to them; gathering
        /// them also creates an .eval file for any evaluation license seen for the first time,
        /// starting its period.
        /// </summary>
        public RunbookStudioLicense Validate()
        {
            //Evaluation licences
            var evaluationLicenses = GetEvaluationLicenses().ToList();

            //Site licences 
            var siteLicenses = GetSiteLicenses().ToList();
            // Any site license present ends the search here, even if all are expired; lower tiers
            // are never consulted.
            if (siteLicenses.Any())
            {
                var siteLicense = ValidateSubscriptionExpiryDateOrderByExpired(siteLicenses);
                if (siteLicense != null)
                {
                    return siteLicense;
                }

                siteLicense = ValidateSubscriptionExpiryDateOrderByExpired(evaluationLicenses);
                if (siteLicense != null)
                {
                    return siteLicense;
                }

                throw LicensingExceptionFactory.RunbookStudioLicenseExpired(siteLicenses.OrderByDescending(l => l.ExpiryDate).FirstOrDefault());
            }

            //Server licences
            var serverLicenses = GetServerLicenses().ToList();
            // Server licenses count only when their server list holds this machine's UUID.
            if (serverLicenses.Any())
            {
                var serverLicense = ValidateSubscriptionExpiryDateOrderByExpired(serverLicenses);
                if (serverLicense != null)
                {
                    return serverLicense;
                }

                serverLicense = ValidateSubscriptionExpiryDateOrderByExpired(evaluationLicenses);
                if (serverLicense != null)
                {
                    return serverLicense;
                }

                throw LicensingExceptionFactory.RunbookStudioLicenseExpired(
                    serverLicenses.OrderByDescending(l => l.ExpiryDate).FirstOrDefault());
            }

            //Client licences
            var clientLicense = GetClientLicenses().ToList();
            if (clientLicense.Any())
            {
                var clientLic = ValidateSubscriptionExpiryDateOrderByExpired(clientLicense);
                if (clientLic != null)
                {
                    return clientLic;
                }

                clientLic = ValidateSubscriptionExpiryDateOrderByExpired(evaluationLicenses);
                if (clientLic != null)
                {
                    return clientLic;
                }

                throw LicensingExceptionFactory.RunbookStudioLicenseExpired(clientLicense.OrderByDescending(l => l.ExpiryDate).FirstOrDefault());
            }

            //Free licences
            var freeLicenses = GetFreeLicenses().ToList();
            // Free licenses differ: the most recently created unexpired one wins, and the expired
            // report names the newest created.
            if (freeLicenses.Any())
            {
                var freeLicense = ValidateSubscriptionExpiryDateOrderByCreated(freeLicenses);
                if (freeLicense != null)
                {
                    return freeLicense;
                }

                freeLicense = ValidateSubscriptionExpiryDateOrderByExpired(evaluationLicenses);
                if (freeLicense != null)
                {
                    return freeLicense;
                }

                throw LicensingExceptionFactory.RunbookStudioLicenseExpired(freeLicenses.OrderByDescending(l => l.CreatedDate).FirstOrDefault());
            }

            // Reached only when no other tier matched; each license here already passed
            // ValidateEvaluationPeriod.
            if (evaluationLicenses.Any())
            {
                var evaluationLicense = ValidateSubscriptionExpiryDateOrderByExpired(evaluationLicenses);
                if (evaluationLicense != null)
                {
                    return evaluationLicense;
                }

                throw LicensingExceptionFactory.RunbookStudioLicenseExpired(evaluationLicenses.OrderByDescending(l => l.ExpiryDate).FirstOrDefault());
            }

            throw LicensingExceptionFactory.NoValidRunbookStudioLicense(_hwId, _hostId);
        }

        private IEnumerable<RunbookStudioLicense> GetSiteLicenses()
        {
            return (from license in _licenses.ToList() where license.Type == RunbookStudioLicenseType.Site select license).ToList();
        }

        private IEnumerable<RunbookStudioLicense> GetServerLicenses()
        {
            // Pairs each ServerProfessional license with each server it lists; a license naming
            // this host twice appears twice, which does not change which license is finally
            // picked.
            var validLicenses = from runbookStudioLicense in (from license in _licenses.ToList() where license.Type == RunbookStudioLicenseType.ServerProfessional select license).ToList()
                from server in runbookStudioLicense.ServerList.Servers
                select new { license = runbookStudioLicense, server };

            // _hostId and every listed server id must be non-null, or ToLower throws.
            return (from a in validLicenses
                where string.Equals(a.server.Id.ToLower(), _hostId.ToLower(), StringComparison.InvariantCultureIgnoreCase)
                select a.license).ToList();
        }

        private IEnumerable<RunbookStudioLicense> GetClientLicenses()
        {
            var licenses = (from license in _licenses.ToList() where license.Type == RunbookStudioLicenseType.Client select license).ToList();
            if (licenses.Any())
            {
                // The hardware id is generated at most once, and only when at least one client
                // license exists.
                InitializeHwId();
                var validLicenses = from runbookStudioLicense in licenses
                    from client in runbookStudioLicense.ClientList.Clients
                    select new { license = runbookStudioLicense, computer = client };

                return (from a in validLicenses
                    where string.Equals(a.computer.Id, _hwId, StringComparison.InvariantCultureIgnoreCase)
                    select a.license).ToList();
            }
            return new List<RunbookStudioLicense>();
        }

        private IEnumerable<RunbookStudioLicense> GetFreeLicenses()
        {
            var validLicenses = from runbookStudioLicense in (from license in _licenses.ToList() where license.Type == RunbookStudioLicenseType.ServerStarter select license).ToList()
                from server in runbookStudioLicense.ServerList.Servers
                select new { license = runbookStudioLicense, server };

            return (from a in validLicenses
                where string.Equals(a.server.Id.ToLower(), _hostId.ToLower(), StringComparison.InvariantCultureIgnoreCase)
                select a.license).ToList();
        }

        private IEnumerable<RunbookStudioLicense> GetEvaluationLicenses()
        {
            return (from license in _licenses.ToList() where license.Type == RunbookStudioLicenseType.Evaluation && ValidateEvaluationPeriod(license) select license).ToList();
        }

        private static RunbookStudioLicense ValidateSubscriptionExpiryDateOrderByExpired(IEnumerable<RunbookStudioLicense> licenses)
        {
            if (licenses == null)
            {
                throw new ArgumentNullException(nameof(licenses));
            }

            // Keeps licenses whose expiry date is on or after the date from GetDateTime, comparing
            // dates only; null expiries are dropped. Example: expiries of yesterday, today and ten
            // days ahead leave the last two, and the ten-day one is returned; an empty result
            // gives null.
            licenses = (from license in licenses where license.ExpiryDate != null && license.ExpiryDate.Value.Date >= GetDateTime().Date select license).ToList();
            return licenses.OrderByDescending(l => l.ExpiryDate).FirstOrDefault();
        }

        private static RunbookStudioLicense ValidateSubscriptionExpiryDateOrderByCreated(IEnumerable<RunbookStudioLicense> licenses)
        {
            if (licenses == null)
            {
                throw new ArgumentNullException(nameof(licenses));
            }

            licenses = (from license in licenses where license.ExpiryDate != null && license.ExpiryDate.Value.Date >= GetDateTime().Date select license).ToList();
            // Same filter, but the most recently created unexpired license wins even if another
            // expires later.
            return licenses.OrderByDescending(l => l.CreatedDate).FirstOrDefault();
        }

        /// <summary>
        /// Returns whether an evaluation license is still inside its period, tracked per license id
        /// in an encrypted file under the common application data folder.
        /// </summary>
        private bool ValidateEvaluationPeriod(RunbookStudioLicense license)
        {
            var kalDataPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evmeto Automation"), "KALDATA");
            var licenseFile = Path.Combine(kalDataPath, $"{license.Id}.eval");

            if (!Directory.Exists(kalDataPath))
            {
                Directory.CreateDirectory(kalDataPath);
            }

            // First sight of this license id starts the period and returns true without further
            // checks.
            if (!File.Exists(licenseFile))
            {
                // Stores midnight of today plus the period in days; a period of 14 stores the date
                // two weeks ahead.
                var expirationDate = DateTime.Today.Add(new TimeSpan(license.EvaluationPeriod.GetValueOrDefault(7), 0, 0, 0)); // defaults 7 days
                var expirationDateString = Encryption.EncryptString(expirationDate.ToString("yyyy-MM-dd"));
                File.WriteAllText(licenseFile, expirationDateString);
            }
            else
            {
                var fileContent = File.ReadAllText(licenseFile);
                var expirationDateString = Encryption.DecryptString(fileContent);

                // The decrypted text must match the exact format written above, or ParseExact
                // throws a FormatException.
                var expirationDate = DateTime.ParseExact(expirationDateString, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                // The stored date is midnight, so the check against DateTime.Now already fails on
                // that date: a 7-day period started on day one stays valid through day seven and
                // fails from the start of day eight.
                if (expirationDate < DateTime.Now)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
