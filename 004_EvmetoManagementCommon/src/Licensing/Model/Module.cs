/*
 * Models one licensed module for data binding: its name, license type, its own entitlement, and
 * its tenant and subscription lists, all serialized as XML elements. Id and ExpiryDate are not
 * serialized themselves; they read and write through the nested Entitlement, so they need
 * Entitlement to be non-null. Setters of Name, Type, Id, ExpiryDate and IsChecked raise
 * PropertyChanged. Equality looks at Name alone.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// A module
    /// </summary>
    [XmlType]
    public class Module: IEquatable<Module>, INotifyPropertyChanged
    {
        private string _name;
        private ModuleLicenseType _type;
        private bool _isChecked;

        /// <summary>
        /// Presetting every child object means a freshly built module can use Id, ExpiryDate and
        /// the lists without hitting null.
        /// </summary>
        public Module()
        {
            _name = String.Empty;
            Entitlement = new Entitlement();
            TenantList = new TenantList();
            SubscriptionList = new SubscriptionList();
        }

        [XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        [XmlElement("type")]
        public ModuleLicenseType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged();
            }
        }

        [XmlElement("entitlement")]
        public Entitlement Entitlement { get; set; }

        // Surface some details of the entitlement to make binding easier
        [XmlIgnore]
        public string Id
        {
            get
            {
                return Entitlement.Id;
            } 
            set
            {
                Entitlement.Id = value;
                OnPropertyChanged();
            }
        }

        [XmlIgnore]
        public DateTime? ExpiryDate
        {
            get
            {
                return Entitlement.ExpiryDate;
            }
            set
            {
                Entitlement.ExpiryDate = value;
                OnPropertyChanged();
            }
        }

        [XmlElement("tenants")]
        public TenantList TenantList { get; set; }

        [XmlElement("subscriptions")]
        public SubscriptionList SubscriptionList { get; set; }

        [XmlIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, and type, entitlement, tenants and
        /// subscriptions are ignored. Two modules both named "Core" count as equal even with
        /// different entitlements.
        /// </summary>
        public bool Equals(Module other)
        {
            if (other == null)
            {
                return false;
            }
            return this.Name.Equals(other.Name);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every caller passes no argument, so each notification carries a null property name. By
        /// the INotifyPropertyChanged convention, a null name means all properties may have
        /// changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
