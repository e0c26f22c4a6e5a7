/*
 * Copies a service config's URL, user, password and certificate flag at construction, so later
 * changes to the config do not affect an existing key. Keys compare by value, so two configs with
 * identical settings give equal keys with equal hash codes.
 */
namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class VsphereServiceConfigId
    {
        private readonly string _serverUrl;
        private readonly string _userName;
        private readonly string _password;
        private readonly bool _skipCertificateValidation;

        public VsphereServiceConfigId(VsphereServiceConfig config)
        {
            _serverUrl = config.ServerUrl;
            _userName = config.UserName;
            _password = config.Password;
            _skipCertificateValidation = config.SkipCertificateValidation;
        }

        /// <summary>
        /// Strings compare ordinally and case-sensitively, so URLs differing only in case or a
        /// trailing slash make different keys.
        /// </summary>
        protected bool Equals(VsphereServiceConfigId other)
        {
            return string.Equals(_serverUrl, other._serverUrl) && string.Equals(_userName, other._userName)
                                                              && string.Equals(_password, other._password)
                                                              && _skipCertificateValidation ==
                                                              other._skipCertificateValidation;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so a subclass instance never equals a base-class one.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((VsphereServiceConfigId)obj);
        }

        public override int GetHashCode()
        {
            // Combines the fields by multiplying by 397 and XOR-ing, with null strings counted as
            // 0. The unchecked block lets the multiplication wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = _userName != null ? _userName.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (_password != null ? _password.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (_serverUrl != null ? _serverUrl.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ _skipCertificateValidation.GetHashCode();
                return hashCode;
            }
        }
    }
}
