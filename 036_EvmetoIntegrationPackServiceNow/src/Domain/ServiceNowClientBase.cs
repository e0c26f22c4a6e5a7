/*
 * Wraps a SOAP proxy object created by reflection from a supplied assembly. The proxy's type name
 * is "ServiceNow_" plus the source name. Credentials, Url, Timeout and Proxy are read and written
 * on that object through reflected property access. Web service calls go through
 * InvokeWebServiceMethod, which attaches WS-Security tokens on the first call when WsSecurity is
 * enabled. It then invokes the named method by reflection and turns HTML content-type errors into
 * ServiceNowWebException. Because the header is added only once, security options, credentials and
 * certificate settings must be set before the first call.
 */
using System;
using System.Net;
using System.Reflection;
using Evmeto.IntegrationPack.ServiceNow.Exceptions;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Tokens;
using System.Security.Cryptography.X509Certificates;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using System.Text.RegularExpressions;

namespace Evmeto.IntegrationPack.ServiceNow.Domain {
	public class ServiceNowClientBase {
		private readonly Assembly _assembly;
		/// <summary>
		/// The proxy is untyped, and every member access on it goes through reflection.
		/// </summary>
		private object _source;
		private bool _disposed;
		/// <summary>
		/// Once this is set, later changes to WsSecurity or the certificate settings have no effect
		/// on this instance.
		/// </summary>
		private bool _isSecurityHeaderEnabled;

		public ServiceNowClientBase(string sourceName, Uri endpoint, Assembly assembly) {
			_assembly = assembly;
			// The proxy must exist before Address is assigned, because the Address setter writes
			// to it.
			_source = CreateInstance("ServiceNow_" + sourceName);
			Address = endpoint;
			Name = sourceName;
		}

		public string Name { get; private set; }

		public NetworkCredential Credentials { 
			get {
				return (NetworkCredential)GetServiceProperty("Credentials");
			}
			set { 
				SetServiceProperty("Credentials", value);
			} 
		}

		public Uri Address { 
			get {
				// The URL is stored on the proxy as a string and parsed again on every read.
				return new Uri((string)GetServiceProperty("Url"));
			}
			set { 
				SetServiceProperty("Url", value.AbsoluteUri); 
			}
		}

		public int Timeout {
			get {
				return (int)GetServiceProperty("Timeout");
			}
			set {
				SetServiceProperty("Timeout", value);
			}
		}

		public IWebProxy ProxyServer { 
			get {
				return (IWebProxy)GetServiceProperty("Proxy");
			}
			set {
				SetServiceProperty("Proxy", value);
			}
		}

		public WsSecurityOptions WsSecurity { get; set; }
		public string CertificatePath { get; set; }
		public string CertificatePassword { get; set; }

		public void AddSecurityHeader() {
			if (_isSecurityHeaderEnabled)
				return;

			// This is a direct cast, so a proxy that is not a WebServicesClientProtocol raises
			// InvalidCastException here.
			var source = (WebServicesClientProtocol)_source;
			if (null == source)
				throw new InvalidOperationException("Failed to add WS-Security header");

			SoapContext context = source.RequestSoapContext;

			// Username and X509 are tested separately, so both tokens can be attached to the same
			// request.
			if ((WsSecurity & WsSecurityOptions.Username) != WsSecurityOptions.Disabled) {
				// The user name and password are read back from the proxy's Credentials, and the
				// password goes into the token as plain text.
				UsernameToken token = new UsernameToken(Credentials.UserName, Credentials.Password, PasswordOption.SendPlainText);
				context.Security.Tokens.Add(token);
			}

			if ((WsSecurity & WsSecurityOptions.X509) != WsSecurityOptions.Disabled) {

				if (CertificatePath.IsNullOrEmpty())
					throw new InvalidOperationException("You must provide a value for the Certificate Path option.");

				if (CertificatePassword.IsNullOrEmpty())
					throw new InvalidOperationException("You must provide a value for the Certificate Password option.");

				try {
					// The certificate file is loaded from disk here. A wrong path or password
					// surfaces as a CryptographicException and is reported below in friendlier
					// terms.
					var cert = new X509Certificate2(CertificatePath, CertificatePassword);
					var token = new X509SecurityToken(cert);

					context.Security.Tokens.Add(token);
					// Besides carrying the token, the request is signed with it.
					context.Security.Elements.Add(new MessageSignature(token));
				}
				catch (System.Security.Cryptography.CryptographicException) {
					throw new InvalidOperationException("Failed to load your X509 certificate. Please verify that the certificate path and password are correct.");
				}

			}

			// This is reached only when every requested token was added without throwing.
			_isSecurityHeaderEnabled = true;
		}

		protected void SetServiceProperty(string name, object value) {
			Reflect.SetPropertyValue(_source, name, value);
		}

		protected object GetServiceProperty(string propertyName) {
			return Reflect.GetPropertyValue(_source, propertyName);
		}

		protected object CreateInstance(string typeName) {
			return _assembly.CreateInstance(typeName);
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When disposing is false, the object is only marked as disposed and the proxy is left
		/// alone.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				InvokeSourceMethod("Dispose");
			}
			_disposed = true;
		}

		/// <summary>
		/// Derived classes call this guard before using the proxy.
		/// </summary>
		protected void TestDisposed() {
			if (_disposed) {
				throw new ObjectDisposedException("The Service-now.com service has already been disposed");
			}
		}

		protected object InvokeWebServiceMethod(string methodName, params object[] args) {
			// The security header is attached lazily, right before the first web service call.
			if (WsSecurity != WsSecurityOptions.Disabled && !_isSecurityHeaderEnabled)
				AddSecurityHeader();

			try {
				return InvokeSourceMethod(methodName, args);
			}
			catch (InvalidOperationException exception) {
				// A non-SOAP HTML response surfaces from the proxy as an InvalidOperationException
				// with this message prefix.
				if (IsContentTypeException(exception))
					throw ContentTypeException(exception);

				throw;
			}
		}

		private object InvokeSourceMethod(string methodName, params object[] args) {
			// The method is looked up by name on the proxy's runtime type.
			var methodInfo = Reflect.GetNamedMethod(_source.GetType(), methodName);
			if (null == methodInfo) {
				throw MethodNotFoundException(_source.GetType().Name, methodName);
			}

			return Reflect.InvokeMethod(methodInfo, _source, args);
		}

		private static Exception ContentTypeException(Exception e) {
			return new ServiceNowWebException(ParseContentTypeErrorMessage(e.Message));
		}

		private static bool IsContentTypeException(InvalidOperationException e) {
			return e.Message.StartsWith("Client found response content type of 'text/html");
		}

		private static string ParseContentTypeErrorMessage(string message) {

			// Takes the first HTML title, matched non-greedily. For example, a message containing
			// "<title>Not Authorized</title>" yields "Not Authorized".
			var match = Regex.Match(message, "<title>(.*?)</title>", RegexOptions.IgnoreCase);

			// If no title is found, a fixed content-type message is used instead.
			return match.Success && 1 < match.Groups.Count
				? match.Groups[1].Value
				: "Client found response content type of 'text/html; charset=iso-8859-1', but expected 'text/xml'.";
		}

		public static Exception MethodNotFoundException(string typeName, string methodName) {
			return new ArgumentException(String.Format("The method '{0}' was not found in type '{1}'.", methodName, typeName));
		}
	}
}
