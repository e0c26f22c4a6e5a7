/*
 * Holds one subscription's id and automation account names for XML serialisation, plus an
 * IsChecked flag used only for UI editing that raises PropertyChanged when set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    [XmlType]
    public class AzureSubscription : INotifyPropertyChanged
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlArray("automationaccounts")]
        [XmlArrayItem("account")]
        public List<string> AutomationAccounts { get; set; }

        private bool _isChecked;

        /// <summary>
        /// Flag for whether an item is checked for editing purposes in UI. Not serialized.
        /// </summary>
        [XmlIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                // Called with no argument, so the event carries a null property name; the Id and
                // AutomationAccounts setters raise no event at all.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts with an empty id and an empty list so neither property is null before
        /// deserialisation fills them.
        /// </summary>
        public AzureSubscription()
        {
            Id = string.Empty;
            AutomationAccounts = new List<string>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
