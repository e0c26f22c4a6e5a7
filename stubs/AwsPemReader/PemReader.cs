// Stands in for ThirdParty.BouncyCastle.OpenSsl.PemReader, which AWSSDK.Core 3.x shipped and 4.x keeps internal: reads
// an RSA private key (PKCS#1 or PKCS#8 PEM) into RSAParameters, through BouncyCastle.Cryptography.
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace ThirdParty.BouncyCastle.OpenSsl
{
    public class PemReader
    {
        private readonly TextReader _reader;

        public PemReader(TextReader reader)
        {
            _reader = reader;
        }

        public RSAParameters ReadPrivatekey()
        {
            var pem = new Org.BouncyCastle.OpenSsl.PemReader(_reader).ReadObject();
            var key = pem is AsymmetricCipherKeyPair pair ? pair.Private : pem as AsymmetricKeyParameter;
            if (!(key is RsaPrivateCrtKeyParameters rsa))
            {
                throw new InvalidDataException("The file holds no RSA private key.");
            }

            return DotNetUtilities.ToRSAParameters(rsa);
        }
    }
}
