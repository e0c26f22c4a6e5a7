/*
 * Retrieves an instance's encrypted administrator password and decrypts it locally with an RSA
 * private key read from a PEM file. DoExecute calls GetPasswordData and passes the returned base64
 * text and the key file path to DecryptEncryptedData. That method loads the key through
 * GetRsaParameters. DoExecute then publishes the instance ID, timestamp and plain-text password.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Amazon.EC2.Model;
using Amazon.Runtime;
using Evmeto.IntegrationPack.Amazon.EC2.Common;
using ThirdParty.BouncyCastle.OpenSsl;

namespace Evmeto.IntegrationPack.Amazon.EC2.Domain.Commands
{
    public class GetPasswordDataCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithInput("Instance ID");
            context.WithInput("Private Key File").WithFileBrowser();

            context.WithOutput("Instance ID");
            context.WithOutput("Timestamp").AsDateTime();
            context.WithOutput("Administrator Password");
        }

        protected override ResponseMetadata DoExecute(IExecuteContext context)
        {
            var request = new GetPasswordDataRequest
            {
                InstanceId = context["Instance ID"].AsString()
            };
            var response = context.GetPasswordData(request);

            // The key file is read only after the API call has returned, so a bad path fails after
            // the request has already been made.
            var privateKeyFile = context["Private Key File"].AsString();
            var password = DecryptEncryptedData(privateKeyFile, response.PasswordData);

            context.Publish("Instance ID", response.InstanceId);
            context.Publish("Timestamp", response.Timestamp);
            context.Publish("Administrator Password", password);

            return response.ResponseMetadata;
        }

        public string DecryptEncryptedData(string privateKeyFile, string passwordData)
        {
            var provider = new RSACryptoServiceProvider();
            var rsaParameters = GetRsaParameters(privateKeyFile);
            provider.ImportParameters(rsaParameters);

            // Convert.FromBase64String throws FormatException on text that is not valid base64.
            var encryptedBytes = Convert.FromBase64String(passwordData);
            // Passing false selects PKCS#1 v1.5 padding rather than OAEP. Decryption throws
            // CryptographicException when the key does not fit the data.
            var decryptBytes = provider.Decrypt(encryptedBytes, false);
            var decryptedData = Encoding.ASCII.GetString(decryptBytes);

            return decryptedData;
        }

        public static RSAParameters GetRsaParameters(string privateKeyFile)
        {
            // from file
            using (var fileStream = new FileStream(privateKeyFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var streamReader = new StreamReader(fileStream))
                {
                    // The key is parsed while both streams are open, and both are disposed when
                    // the method returns.
                    return new PemReader(streamReader).ReadPrivatekey();
                }
            }
        }
    }
}
