using System;
using System.Xml.Serialization;

namespace Evmeto.Management.Data
{
    /// <summary>
    /// Data contract for Evmeto Runbook Company information
    /// </summary>
    [XmlType(Namespace = "http://www.evmeto.com")]
    public class Company : IEquatable<Company>
    {
        /// <summary>
        /// Default constructor sets the defautl values
        /// </summary>
        public Company()
        {
            // Empty strings rather than null, so DisplayName and Equals work on a new company and
            // on XML that lacks these elements.
            Name = String.Empty;
            ContactName = String.Empty;
            ContactEmail = String.Empty;
        }

        /// <summary>
        /// The Name property is out customer number. This can be the same as the ID in database, but doesn't need to be
        /// </summary>
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Contact Name property
        /// </summary>
        [XmlElement("contactname")]
        public string ContactName { get; set; }

        /// <summary>
        /// Contact Email property
        /// </summary>
        [XmlElement("contactemail")]
        public string ContactEmail { get; set; }

        /// <summary>
        /// Nicely formatted company name and contact name.
        /// </summary>
        [XmlIgnore]
        public string DisplayName
        {
            // Example: Name "C100" and ContactName "Ops" give "C100 - Ops"; a default company
            // shows " - ".
            get { return string.Format("{0} - {1}", Name, ContactName); }
        }

        /// <summary>
        /// Compares the two Company objects, and returns true if their name and contact details are equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Company other)
        {
            if (other == null) return false;
            // String equality is ordinal and case-sensitive, so emails differing only in letter
            // case count as different companies.
            return Name == other.Name &&
                    ContactName == other.ContactName &&
                    ContactEmail == other.ContactEmail;
        }
    }
}
