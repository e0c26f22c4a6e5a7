/*
 * Models an Azure tenant whose Id is serialized as an id element and starts out as an empty
 * string. IsChecked is a selection flag kept out of XML, and its setter raises PropertyChanged.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// An Azure tenant
    /// </summary>
    [XmlType]
    public class Tenant : INotifyPropertyChanged
    {
        private bool _isChecked;

        public Tenant()
        {
            Id = string.Empty;
        }

        [XmlElement("id")]
        public string Id { get; set; }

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

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local means a handler removed on another thread cannot turn
        /// null between the check and the call. The property name is always null here.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
