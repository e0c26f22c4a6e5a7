using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;
using Evmeto.Management.Common.Exception;
using Evmeto.Management.Common.Licensing.Loader;
using Evmeto.Management.Common.Licensing.Model;
using Evmeto.Management.Common.Licensing.Validator;
using Xunit;

public class EntitlementValidatorTests
{
    /// <summary>
    /// The same id goes into every entitlement and into Validate, so a mismatched id is never the
    /// reason for a refusal.
    /// </summary>
    private const string ModuleId = "70E430D1-1260-408A-9570-37559F8BD0DC";

    /// <summary>
    /// Empty text, text that is not XML, and the wrong root element are format errors. A
    /// well-formed entitlement with no signature fails on the signature instead.
    /// </summary>
    [Theory]
    [InlineData("", "InvalidLicenseStringFormat")]
    [InlineData("not a licence key", "InvalidLicenseStringFormat")]
    [InlineData("<license/>", "InvalidLicenseStringFormat")]
    [InlineData("<entitlement><id>" + ModuleId + "</id><expirydate>2999-01-01</expirydate></entitlement>", "EntitlementInvalidSignature")]
    public void Validate_RefusesKeyThatIsNoSignedEntitlement(string key, string errorCode)
    {
        var ex = Assert.Throws<LicensingException>(() => new EntitlementValidator(key).Validate(ModuleId));
        Assert.Equal(errorCode, ex.ErrorCode);
    }

    [Fact]
    public void Validate_RefusesEntitlementSignedWithAnotherKey()
    {
        // A module licence signed by ModuleLicense.Sign with a key made here, not the maker's.
        var license = new ModuleLicense();
        // The expiry is a year ahead, so expiry cannot be the reason the key is refused.
        license.ModuleList.Modules.Add(new Module { Name = "Data Manipulation", Id = ModuleId, ExpiryDate = DateTime.Today.AddYears(1) });
        var doc = new XmlDocument();
        using (var writer = new StringWriter())
        {
            new XmlSerializer(typeof(License)).Serialize(writer, license);
            // The licence is loaded into an XmlDocument so Sign can add its signature to the DOM.
            doc.LoadXml(writer.ToString());
        }
        var testKey = new RSACryptoServiceProvider(1024);
        license.Sign(doc, testKey);
        // The loader given the public half accepts the licence, which proves the signature itself
        // is sound.
        Assert.IsType<ModuleLicense>(new ModuleLicenseLoader(testKey.ToXmlString(false)).LoadLicense(doc));
        var entitlementXml = doc.SelectSingleNode("/license/modules/module/entitlement").OuterXml;

        // The signature holds for the key that made it ...
        Assert.Equal(ModuleId, new EntitlementLoader(testKey.ToXmlString(false)).Build(entitlementXml).Id);
        // ... and the validator, which trusts only the maker's key, refuses it.
        var ex = Assert.Throws<LicensingException>(() => new EntitlementValidator(entitlementXml).Validate(ModuleId));
        // Only the signing key differs, so the refusal must be the signature error.
        Assert.Equal(LicensingErrorCodes.EntitlementInvalidSignature, ex.ErrorCode);
    }
}
