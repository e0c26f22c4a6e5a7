/*
 * Decides whether the running product may be used, and throws ApplicationException with a
 * user-facing message when it may not. Validate reads every license file from the Program Files
 * license folder, while ValidateWebApp checks the single license XML passed to the constructor,
 * either on premises or in the cloud. Each path runs a chain of filters: product id, evaluation
 * period, expiry date, host name or application id, then maintenance end date. Each step narrows
 * the list and throws once nothing is left. A success is cached per product id for 24 hours in a
 * static dictionary, so repeated calls within that window skip validation entirely.
 */
using Evmeto.Management.Data;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace Evmeto.Management
{
    public class LicenseValidator
    {
        public string LicensePath { get; }
        public LicenseLoader Loader { get; }
        public string LicenseXml { get; }

        /// <summary>
        /// Maps each product id to the local time until which an earlier success still holds.
        /// Because it is static, a success from one instance or path counts for every other
        /// instance in the process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> ValidatedDictionary = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// Public half of the signing key, passed to every LicenseLoader; licenses must be signed
        /// with the matching private key to load.
        /// </summary>
        private const string PublicKey = "<RSAKeyValue><Modulus>0Hni0rjvY9MCJ75Fp7BEdj1oH+87J4ktIGcU5gLfTDOUZ3BufyNd9Jdj5QHV4YNx0E7pOsQ2v8/ctT+sRqIF9wZB/+Vc/Vrhq6G/Kee0xy6Ua9BUpkPoS34lqwjk4Y22ZHnzB9Hx0KD949XmJ35dXtWXfB2jcVgNkfvHa44vjus=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public LicenseValidator()
        {
            Loader = new LicenseLoader(PublicKey);
            // Both branches add the same subfolder; only the base Program Files folder differs
            // with the process bitness.
            if (Environment.Is64BitProcess)
            {
                LicensePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Evmeto Automation\\Licenses");
            }
            else
            {
                LicensePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Evmeto Automation\\Licenses");
            }
        }

        /// <summary>
        /// This constructor leaves LicensePath null, so Validate on such an instance throws
        /// ArgumentException from GetLicenses. The parameterless one leaves LicenseXml null, which
        /// ValidateWebApp rejects.
        /// </summary>
        public LicenseValidator(string licenseXml)
        {
            LicenseXml = licenseXml;
            Loader = new LicenseLoader(PublicKey);
        }

        public void Validate(string productId, DateTime buildDate)
        {
            if (string.IsNullOrEmpty(productId)) { throw new ArgumentException("productId"); }

            var keyExists = ValidatedDictionary.TryGetValue(productId, out DateTime value);

            if (keyExists)
            {
                // Example: a success at 09:00 stores 09:00 the next day. Calls before then return
                // at once, and the first call after it validates again.
                if (DateTime.Now < value)
                {
                    // within cached timeframe, do nothing
                    return;
                }

                // DoValidate throws on any failure, so the cache is refreshed only after a full
                // success. After a failure the expired entry stays, and the next call validates
                // again. TryUpdate replaces the entry only if it still holds the value read above,
                // so a refresh by another thread in between wins.
                DoValidate(productId, buildDate);

                // cache expired, update cached value
                ValidatedDictionary.TryUpdate(productId, DateTime.Now.Add(new TimeSpan(24, 0, 0)), value);
            }
            else
            {
                DoValidate(productId, buildDate);

                // not cached, add new value to cache
                ValidatedDictionary.TryAdd(productId, DateTime.Now.Add(new TimeSpan(24, 0, 0)));
            }
        }

        public void ValidateWebApp(string productId, DateTime buildDate, bool inCloud, bool force = false)
        {
            if (string.IsNullOrEmpty(productId)) { throw new ArgumentException("productId"); }
            // Web-app validation depends entirely on the XML given to the string constructor.
            if (string.IsNullOrEmpty(LicenseXml)) { throw new NullReferenceException("_licenseXml is null"); }

            if (force)
            {
                // Clear removes the cached entries for every product, not just productId, so all
                // products revalidate on their next call.
                ValidatedDictionary.Clear();
            }

            var keyExists = ValidatedDictionary.TryGetValue(productId, out DateTime value);

            if (keyExists)
            {
                if (DateTime.Now < value)
                {
                    // within cached timeframe, do nothing
                    return;
                }

                // inCloud picks the last filter: the cloud path compares license entries with the
                // configured application id, and the on-premises path compares them with this
                // machine's host name.
                if (inCloud)
                {
                    DoValidateCloudWebApp(productId, buildDate);
                }
                else
                {
                    DoValidateOnPremWebApp(productId, buildDate);
                }
                // cache expired, update cached value
                ValidatedDictionary.TryUpdate(productId, DateTime.Now.Add(new TimeSpan(24, 0, 0)), value);
            }
            else
            {
                if (inCloud)
                {
                    DoValidateCloudWebApp(productId, buildDate);
                }
                else
                {
                    DoValidateOnPremWebApp(productId, buildDate);
                }

                // not cached, add new value to cache
                ValidatedDictionary.TryAdd(productId, DateTime.Now.Add(new TimeSpan(24, 0, 0)));
            }
        }

        private void DoValidate(string productId, DateTime buildDate)
        {
            if (string.IsNullOrEmpty(productId)) { throw new ArgumentException("productId"); }

            // Order matters: each filter sees only the licenses that passed the earlier ones, so
            // the maintenance check applies to whatever survives the host check.
            var licenses = Loader.GetLicenses(LicensePath);
            licenses = ValidateProductId(licenses, productId);
            licenses = ValidateTrialPeriod(licenses);
            licenses = ValidateExpiryDate(licenses);
            licenses = ValidateRunbookServer(licenses, productId);
            ValidateMaintenanceEndDate(licenses, productId, buildDate);
        }

        private void DoValidateOnPremWebApp(string productId, DateTime buildDate)
        {
            if (string.IsNullOrEmpty(productId)) { throw new ArgumentException("productId"); }

            // The single license is wrapped in a list so that the same filter chain used for
            // license files can run over it.
            var license = Loader.GetLicenseFromXml(LicenseXml);
            IEnumerable<License> licenses = new List<License>
            {
                license
            };

            licenses = ValidateProductId(licenses, productId);
            licenses = ValidateTrialPeriod(licenses);
            licenses = ValidateExpiryDate(licenses);
            licenses = ValidateRunbookServer(licenses, productId);
            ValidateMaintenanceEndDate(licenses, productId, buildDate);
        }

        private void DoValidateCloudWebApp(string productId, DateTime buildDate)
        {
            if (string.IsNullOrEmpty(productId)) { throw new ArgumentException("productId"); }

            var license = Loader.GetLicenseFromXml(LicenseXml);
            IEnumerable<License> licenses = new List<License>
            {
                license
            };

            licenses = ValidateProductId(licenses, productId);
            licenses = ValidateTrialPeriod(licenses);
            licenses = ValidateExpiryDate(licenses);
            // Same chain as on premises except for this step, which matches the configured
            // application id instead of the host name.
            licenses = ValidateApplicationId(licenses, productId);
            ValidateMaintenanceEndDate(licenses, productId, buildDate);
        }

        private static IEnumerable<License> ValidateProductId(IEnumerable<License> licenses, string productId)
        {
            if (licenses == null) { throw new ArgumentException("licenses"); }
            if (string.IsNullOrEmpty(productId)) { throw new ArgumentException("productId"); }

            // A license is kept once for each product entry whose Id equals productId exactly, so
            // it can appear more than once.
            licenses = licenses.SelectMany(license => license.ProductList.Products, (license, product) => new { license, product })
                .Where(i => i.product.Id == productId)
                .Select(i => i.license)
                .ToList();

            if (!licenses.Any())
            {
                throw new ApplicationException($"No valid license found for Product Id: {productId}. Contact support@vendor.example for assistance.");
            }

            return licenses;
        }

        private static IEnumerable<License> ValidateTrialPeriod(IEnumerable<License> licenses)
        {
            if (licenses == null) { throw new ArgumentException("licenses"); }

            // If any license is of a non-evaluation type, only those are kept, and no evaluation
            // file is read or written.
            var equalLicenses = licenses.Where(i => i.Type == LicenseType.Standard || i.Type == LicenseType.Production || i.Type == LicenseType.Solution || i.Type == LicenseType.Secure).ToList();
            if (equalLicenses.Any())
            {
                return equalLicenses;
            }

            // Otherwise the license with the longest EvaluationPeriod is checked against its
            // evaluation file, and all licenses are passed on in that order.
            var orderedLicenses = licenses.OrderByDescending(i => i.EvaluationPeriod);
            var license = orderedLicenses.FirstOrDefault();
            if (license != null)
            {
                ValidateTrialPeriod(license);
            }

            return orderedLicenses;
        }

        private static void ValidateTrialPeriod(License license)
        {
            if (license == null) { throw new ArgumentException("license"); }

            // The evaluation end date is kept in CommonApplicationData under Evmeto
            // Automation\KALDATA\<license Id>.eval, encrypted with Encryption.EncryptString.
            var companyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evmeto Automation");
            var path = Path.Combine(companyPath, "KALDATA");
            var evalPath = Path.Combine(path, $"{license.Id}.eval");

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // The first run fixes the end date: with an EvaluationPeriod of 30 the file holds
            // today plus 30 days, and later runs never rewrite it.
            if (!File.Exists(evalPath))
            {
                var expiryDate = DateTime.Today.Add(new TimeSpan(license.EvaluationPeriod, 0, 0, 0));
                var encryptedString = Encryption.EncryptString(expiryDate.ToString("yyyy-MM-dd"));
                File.WriteAllText(evalPath, encryptedString);
            }
            else
            {
                var contents = File.ReadAllText(evalPath);
                var decryptedString = Encryption.DecryptString(contents);
                // The stored date parses as midnight, so it counts as expired as soon as that day
                // begins. With today plus 30 written, the check fails from the start of day 30. A
                // file that fails to decrypt or parse throws instead of passing.
                var date = DateTime.ParseExact(decryptedString, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                if (date < DateTime.Now)
                {
                    throw new ApplicationException("Evaluation license has expired. Contact support@vendor.example for assistance.");
                }
            }
        }

        private static IEnumerable<License> ValidateExpiryDate(IEnumerable<License> licenses)
        {
            if (licenses == null) { throw new ArgumentException("licenses"); }

            // A license without an ExpiryDate never expires; otherwise its date must be strictly
            // later than the current local time.
            licenses = licenses.Where(license => !license.ExpiryDate.HasValue || license.ExpiryDate > DateTime.Now).ToList();

            if (!licenses.Any())
            {
                throw new ApplicationException("License has expired. Contact support@vendor.example for assistance.");
            }

            return licenses;
        }

        private static IEnumerable<License> ValidateRunbookServer(IEnumerable<License> licenses, string productId)
        {
            if (licenses == null) { throw new ArgumentException("licenses"); }

            // Evaluation, Solution and Secure licenses skip the host-name check altogether.
            var equalLicenses = licenses.Where(license => license.Type == LicenseType.Evaluation || license.Type == LicenseType.Solution || license.Type == LicenseType.Secure).ToList();
            if (equalLicenses.Any())
            {
                return equalLicenses;
            }

            // Licenses whose Version differs from Resources.Version2 are tied to a host only
            // through a product entry with this productId and ProductType "ip". When none of them
            // has such an entry, they pass without a host check. If every license carries the
            // Resources.Version2 version, all of them go to the host check.
            var v2LicenseList = licenses.Where(license => license.Version != Resources.Version2).ToList();
            if (v2LicenseList.Any())
            {
                equalLicenses = v2LicenseList.SelectMany(license => license.ProductList.Products, (license, product) => new { license, product })
                    .Where(i => string.Equals(i.product.Id, productId) && string.Equals(i.product.ProductType, "ip"))
                    .Select(i => i.license)
                    .ToList();

                if (!equalLicenses.Any())
                {
                    return v2LicenseList;
                }

                return ValidateRunbookServer(equalLicenses);
            }

            return ValidateRunbookServer(licenses);
        }

        private static IEnumerable<License> ValidateRunbookServer(IEnumerable<License> licenses)
        {
            // Dns.GetHostEntry("") resolves the local machine, so HostName may be a fully
            // qualified name. It must equal one entry of RunbookServerList.Servers, ignoring case.
            var hostName = Dns.GetHostEntry("").HostName;

            licenses = licenses.SelectMany(license => license.RunbookServerList.Servers, (license, runbookServer) => new { license, runbookServer })
                .Where(i => string.Equals(i.runbookServer, hostName, StringComparison.InvariantCultureIgnoreCase))
                .Select(i => i.license)
                .ToList();

            if (!licenses.Any())
            {
                throw new ApplicationException($"No valid license found for Server: {hostName}. Contact support@vendor.example for assistance.");
            }

            return licenses;
        }

        private static IEnumerable<License> ValidateApplicationId(IEnumerable<License> licenses, string productId)
        {
            if (licenses == null) { throw new ArgumentException("licenses"); }

            // Only Evaluation and Secure licenses skip the application-id check here; unlike on
            // premises, Solution licenses must match.
            var equalLicenses = licenses.Where(license => license.Type == LicenseType.Evaluation || license.Type == LicenseType.Secure).ToList();
            if (equalLicenses.Any())
            {
                return equalLicenses;
            }

            // Without a product entry for productId with ProductType "ip" this list is empty, and
            // the next call throws.
            equalLicenses = licenses.SelectMany(license => license.ProductList.Products, (license, product) => new { license, product })
                .Where(i => string.Equals(i.product.Id, productId) && string.Equals(i.product.ProductType, "ip"))
                .Select(i => i.license)
                .ToList();

            return ValidateApplicationId(equalLicenses);
        }

        private static IEnumerable<License> ValidateApplicationId(IEnumerable<License> licenses)
        {
            // The AzureAd:ClientId app setting is compared, ignoring case, with the entries of
            // RunbookServerList.Servers, the same list that holds host names for on-premises
            // licenses.
            var domain = ConfigurationManager.AppSettings["AzureAd:ClientId"];

            licenses = licenses.SelectMany(license => license.RunbookServerList.Servers, (license, appId) => new { license, appId })
                .Where(i => string.Equals(i.appId, domain, StringComparison.InvariantCultureIgnoreCase))
                .Select(i => i.license)
                .ToList();

            if (!licenses.Any())
            {
                throw new ApplicationException($"No valid license found for Application Id: {domain}. Contact support@vendor.example for assistance.");
            }

            return licenses;
        }

        private static IEnumerable<License> ValidateMaintenanceEndDate(IEnumerable<License> licenses, string productId, DateTime buildDate)
        {
            if (licenses == null) { throw new ArgumentException("licenses"); }

            // Evaluation, Solution and Secure licenses are exempt from the maintenance check.
            var equalLicenses = licenses.Where(i => i.Type == LicenseType.Evaluation || i.Type == LicenseType.Solution || i.Type == LicenseType.Secure).ToList();
            if (equalLicenses.Any())
            {
                return equalLicenses;
            }

            // Only the license with the latest MaintenanceEndDate is checked. A null date sorts
            // below any value, so it is picked only when every date is null, and that case throws.
            var license = licenses.OrderByDescending(i => i.MaintenanceEndDate).FirstOrDefault();
            if (license != null)
            {
                if (!license.MaintenanceEndDate.HasValue)
                {
                    throw new ApplicationException($"Invalid maintenance end date found for Product Id: {productId}. Please contact support@vendor.example for assistance.");
                }
                // Example: if maintenance ends on day X, a build dated at or before that moment
                // passes and a later one is rejected; both values include the time of day.
                if (buildDate > license.MaintenanceEndDate.Value)
                {
                    throw new ApplicationException("Your maintenance has expired and you do not qualify for this product version. If you would like to use this version and leverage its improvements please contact support@vendor.example to renew your maintenance.");
                }

                return new List<License> { license };
            }

            // Reached only for an empty list, which the earlier filters in both chains never pass
            // on, because they throw when nothing is left.
            var licenseList = new List<License>();
            return licenseList;
        }
    }
}
