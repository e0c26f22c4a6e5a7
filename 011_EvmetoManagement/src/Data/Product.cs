using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evmeto.Management.Data
{
    /// <summary>
    /// Data Contract for Evmeto Runbook Designer Products.
    /// </summary>
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Product : IEquatable<Product>, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsChecked; it is not serialised, so it is always false after reading
        /// XML.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// Default constructor for License Products
        /// </summary>
        public Product()
        {
            // ProductType is left null, unlike Name and Id.
            Name = String.Empty;
            Id = String.Empty;
        }

        /// <summary>
        /// String property indicating the name of the product.
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Identifier for the product.
        /// </summary>
        [XmlElement("id")]
        public string Id { get; set; }

        /// <summary>
        /// The product type.
        /// </summary>
        [XmlElement("type")]
        public string ProductType { get; set; }

        /// <summary>
        /// Indicates that the product is checked in the licensing GUI. Not serialised.
        /// </summary>
        [XmlIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // No name is passed, so listeners receive a null property name, which binding
                // treats as all properties changed. The event fires even when the value is
                // unchanged.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Compares the two Product objects, and returns true if they are equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Product other)
        {
            // Only Name is compared; Id and ProductType are ignored. Name must not be null here,
            // and the constructor sets it to empty.
            return other != null && Name.Equals(other.Name);
        }

        /// <summary>
        /// Raised when a property changes, for databinding purposes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event, for databinding purposes
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // Copy to a local so the null check and the call use the same delegate even if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
