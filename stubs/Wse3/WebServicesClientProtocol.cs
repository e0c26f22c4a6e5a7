// Stands in for Web Services Enhancements 3.0 (Microsoft.Web.Services3.dll), with only the members pack 036 calls: a SOAP
// client protocol whose request context carries WS-Security tokens, written as a wsse:Security header into each request.
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        public SoapContext RequestSoapContext { get; } = new SoapContext();

        /// <summary>Buffers the envelope the base class writes and adds the security header before it is sent.</summary>
        protected override XmlWriter GetWriterForMessage(SoapClientMessage message, int bufferSize)
        {
            var buffer = new MemoryStream();
            var stream = message.Stream;
            var writer = new SecurityHeaderWriter(XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }), buffer, stream, RequestSoapContext.Security);
            return writer;
        }
    }

    public class SoapContext
    {
        public Security.Security Security { get; } = new Security.Security();
    }

    /// <summary>Writes through to a buffer; when the envelope ends, puts the wsse:Security header into it and copies it out.</summary>
    internal sealed class SecurityHeaderWriter : XmlWriter
    {
        private readonly XmlWriter _inner;
        private readonly MemoryStream _buffer;
        private readonly Stream _target;
        private readonly Security.Security _security;
        private int _depth;
        private bool _sent;

        public SecurityHeaderWriter(XmlWriter inner, MemoryStream buffer, Stream target, Security.Security security)
        {
            _inner = inner;
            _buffer = buffer;
            _target = target;
            _security = security;
        }

        public override void Flush()
        {
            _inner.Flush();
        }

        public override void Close()
        {
            Send();
        }

        private void Send()
        {
            if (_sent) return;
            _sent = true;
            _inner.Flush();
            var document = new XmlDocument();
            document.LoadXml(Encoding.UTF8.GetString(_buffer.ToArray()));
            var soap = document.DocumentElement.NamespaceURI;
            var header = (XmlElement)document.DocumentElement.GetElementsByTagName("Header", soap).Item(0);
            if (header == null)
            {
                header = document.CreateElement(document.DocumentElement.Prefix, "Header", soap);
                document.DocumentElement.PrependChild(header);
            }

            header.AppendChild(_security.ToXml(document));
            var bytes = new UTF8Encoding(false).GetBytes(document.OuterXml);
            _target.Write(bytes, 0, bytes.Length);
            _target.Flush();
        }

        public override WriteState WriteState => _inner.WriteState;
        public override string LookupPrefix(string ns) => _inner.LookupPrefix(ns);
        public override void WriteBase64(byte[] buffer, int index, int count) => _inner.WriteBase64(buffer, index, count);
        public override void WriteCData(string text) => _inner.WriteCData(text);
        public override void WriteCharEntity(char ch) => _inner.WriteCharEntity(ch);
        public override void WriteChars(char[] buffer, int index, int count) => _inner.WriteChars(buffer, index, count);
        public override void WriteComment(string text) => _inner.WriteComment(text);
        public override void WriteDocType(string name, string pubid, string sysid, string subset) => _inner.WriteDocType(name, pubid, sysid, subset);
        public override void WriteEndAttribute() => _inner.WriteEndAttribute();
        public override void WriteEndDocument() => _inner.WriteEndDocument();
        public override void WriteEndElement()
        {
            _inner.WriteEndElement();
            if (--_depth == 0) Send();
        }

        public override void WriteEntityRef(string name) => _inner.WriteEntityRef(name);
        public override void WriteFullEndElement()
        {
            _inner.WriteFullEndElement();
            if (--_depth == 0) Send();
        }

        public override void WriteProcessingInstruction(string name, string text) => _inner.WriteProcessingInstruction(name, text);
        public override void WriteRaw(char[] buffer, int index, int count) => _inner.WriteRaw(buffer, index, count);
        public override void WriteRaw(string data) => _inner.WriteRaw(data);
        public override void WriteStartAttribute(string prefix, string localName, string ns) => _inner.WriteStartAttribute(prefix, localName, ns);
        public override void WriteStartDocument() => _inner.WriteStartDocument();
        public override void WriteStartDocument(bool standalone) => _inner.WriteStartDocument(standalone);
        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            _depth++;
            _inner.WriteStartElement(prefix, localName, ns);
        }

        public override void WriteString(string text) => _inner.WriteString(text);
        public override void WriteSurrogateCharEntity(char lowChar, char highChar) => _inner.WriteSurrogateCharEntity(lowChar, highChar);
        public override void WriteWhitespace(string ws) => _inner.WriteWhitespace(ws);
    }
}

namespace Microsoft.Web.Services3.Security
{
    public class Security
    {
        public const string Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        public List<SecurityToken> Tokens { get; } = new List<SecurityToken>();
        public List<MessageSignature> Elements { get; } = new List<MessageSignature>();

        internal XmlElement ToXml(XmlDocument document)
        {
            var security = document.CreateElement("wsse", "Security", Namespace);
            foreach (var token in Tokens)
            {
                security.AppendChild(token.ToXml(document));
            }

            return security;
        }
    }

    /// <summary>Marks the message as signed with the token's certificate (the signature itself is not computed).</summary>
    public class MessageSignature
    {
        public MessageSignature(SecurityToken token)
        {
            Token = token;
        }

        public SecurityToken Token { get; }
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    public enum PasswordOption
    {
        SendNone,
        SendHashed,
        SendPlainText
    }

    public abstract class SecurityToken
    {
        internal abstract XmlElement ToXml(XmlDocument document);
    }

    public class UsernameToken : SecurityToken
    {
        public UsernameToken(string username, string password, PasswordOption passwordOption)
        {
            Username = username;
            Password = password;
            PasswordOption = passwordOption;
        }

        public string Username { get; }
        public string Password { get; }
        public PasswordOption PasswordOption { get; }

        internal override XmlElement ToXml(XmlDocument document)
        {
            var token = document.CreateElement("wsse", "UsernameToken", Microsoft.Web.Services3.Security.Security.Namespace);
            token.AppendChild(document.CreateElement("wsse", "Username", Microsoft.Web.Services3.Security.Security.Namespace)).InnerText = Username;
            // SendHashed writes no Password element in this stub, unlike WSE, which sends a digest
            // of the password with a nonce and creation time.
            if (PasswordOption == PasswordOption.SendPlainText)
            {
                token.AppendChild(document.CreateElement("wsse", "Password", Microsoft.Web.Services3.Security.Security.Namespace)).InnerText = Password;
            }

            return token;
        }
    }

    public class X509SecurityToken : SecurityToken
    {
        public X509SecurityToken(X509Certificate2 certificate)
        {
            Certificate = certificate;
        }

        public X509Certificate2 Certificate { get; }

        internal override XmlElement ToXml(XmlDocument document)
        {
            // The token is written without the ValueType and EncodingType attributes that WSE puts
            // on a BinarySecurityToken.
            var token = document.CreateElement("wsse", "BinarySecurityToken", Microsoft.Web.Services3.Security.Security.Namespace);
            token.InnerText = System.Convert.ToBase64String(Certificate.RawData);
            return token;
        }
    }
}
