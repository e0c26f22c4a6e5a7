/*
 * Base for the vSphere services; it owns the VimClient session and its lifetime. The constructor
 * only adjusts process-wide HTTPS settings. Login happens the first time VimClient is read with no
 * session. Dispose logs out and releases the certificate validator. Any login error is wrapped in
 * a service exception, while logout errors are only logged and reported as a warning.
 */
using System;
using VMware.Vim;
using Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface;
using System.Net;
using System.Globalization;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.Service
{
	public abstract class VsphereServiceBase : IDisposable
	{
		private VimClient _vimClient;
		private UserSession _session;
		private readonly VsphereServiceConfig _config;
		private readonly ILogger _logger;
		private bool _isDisposed;
		private CertificateValidator _certificateValidator;

		protected VsphereServiceBase(VsphereServiceConfig config, ILogger logger, bool setTls12)
		{
			_config = config;
			_logger = logger;
			ConfigureServicePointManager(config, setTls12);
		}

		private void ConfigureServicePointManager(VsphereServiceConfig config, bool setTls12)
		{
			var uri = new Uri(config.ServerUrl);
			// Throws if ServerUrl is not a valid absolute URI. For non-HTTPS URLs neither TLS nor
			// certificate handling is touched.
			if (!uri.Scheme.StartsWith("https", StringComparison.OrdinalIgnoreCase)) return;

			// ServicePointManager is process-wide, and |= adds TLS 1.2 to the protocols already
			// enabled rather than replacing them.
			if (setTls12) ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

			if (config.SkipCertificateValidation)
			{
				// Kept so it can be disposed together with this service.
				_certificateValidator = new CertificateValidator(config);
			}
		}

		protected VimClient VimClient
		{
			get
			{
				// The scheme check uses ServerUrl, while login uses ServerUrlSdk.
				if (_session == null) Login();

				return _vimClient;
			}
		}

		public VsphereServiceConfig Config
		{
			get
			{
				return _config;
			}
		}

		protected ILogger Logger
		{
			get
			{
				return _logger;
			}
		}

		private void Login()
		{
			try
			{
				_vimClient = new VimClientImpl();
				_logger.LogInfo("Trying Login ...", new object[0]);
				_session = _vimClient.Login(_config.ServerUrlSdk, _config.UserName, _config.Password);
				_logger.LogInfo("Login successfull.", new object[0]);
			}
			catch (VimException ex)
			{
				throw ErrorUtility.VsphereServiceException("Login exception", ex);
			}
			catch (WebException ex)
			{
				throw ErrorUtility.VsphereServiceException("Login exception", ex);
			}
			catch (Exception ex)
			{
				throw ErrorUtility.VsphereServiceException("Login exception", ex);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~VsphereServiceBase()
		{
			Dispose(false);
		}
		protected virtual void Dispose(bool disposing)
		{
			// The finalizer passes false and so does nothing; logout only happens on an explicit
			// Dispose. The flag is set even if logout failed, so a second Dispose does not retry.
			if (!disposing || _isDisposed) return;

			Logout();
			if (_certificateValidator != null)
			{
				_certificateValidator.Dispose();
			}
			_isDisposed = true;
		}

		private void Logout()
		{
			try
			{
				if (_vimClient == null) return;

				if (_session == null) return;

				_logger.LogInfo("Trying Logout ...", new object[0]);
				_vimClient.Logout();
				_logger.LogInfo("Logout successfull.", new object[0]);
				// Cleared only after Logout succeeds. If it throws, the session and client are
				// kept.
				_session = null;
				_vimClient = null;
			}
			catch (Exception ex)
			{
				ReportError(ex, "vSphere Logout Error");
			}
		}

		/// <summary>
		/// The same error goes both to the info log, with the summary and message joined, and to
		/// the warning report.
		/// </summary>
		private void ReportError(Exception ex, string summary)
		{
			_logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "{0}. {1}", summary, ex.Message), new object[0]);
			_logger.ReportWarning(summary, ex.Message);
		}
	}
}
