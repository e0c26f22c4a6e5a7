using System;
using System.Xml.Serialization;

namespace Evmeto.Management.Data
{
    /// <summary>
    /// Data Contract for Evmeto Runbook license. 
    /// </summary>
    [XmlType("license", Namespace = "http://www.evmeto.com")]
    public class License
    {
        /// <summary>
        /// Parameterless constructor to keep serialization happy.
        /// </summary>
        public License()
        {
            // Every construction makes a fresh Guid; on reading XML the id attribute overwrites
            // it, but a document without that attribute gets a new Id on each read.
            Id = Guid.NewGuid();
            TypeId = String.Empty;
            // Defaults to Production, not the enum's first value Non_Production, so a document
            // missing the type element reads as Production.
            Type = LicenseType.Production;
            // Version defaults to empty, never null, for a licence built in code or read without a
            // version attribute.
            Version = String.Empty;

            // Child objects exist from the start so callers can reach Company,
            // ProductList.Products and RunbookServerList.Servers without null checks; elements
            // present in the XML replace them.
            Company = new Company();
            ProductList = new ProductList();
            RunbookServerList = new RunbookServerList();
        }

        /// <summary>
        /// Property holding Date and Time that the license was created.
        /// </summary>
        [XmlElement("createddate")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Unique identifier for the license.
        /// </summary>
        [XmlAttribute("id")]
        public Guid Id { get; set; }
        
        /// <summary>
        /// Number of designers licensed for this instalation.
        /// </summary>
        [XmlElement("users")]
        public int MaxUsers { get; set; }

        /// <summary>
        /// String identifier for the license type. This is leftover from the earlier license format.
        /// </summary>
        [XmlElement("typeid")]
        public string TypeId { get; set; }

        /// <summary>
        /// Enum indicating that license type, either Production, Non-Production, Evalaution etc.
        /// </summary>
        [XmlElement("type")]
        public LicenseType Type { get; set; }

        /// <summary>
        /// String indicating the version number to which this license applies. No quotations necessary
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// Date after which the license expires. This property can be null.
        /// </summary>
        [XmlElement("expirydate")]
        public DateTime? ExpiryDate { get; set; }

        /// <summary>
        /// Date after which the maintenance contract expires. This property can be null.
        /// This is used to validate that any updates to the software are covered by current maintenance.
        /// </summary>
        [XmlElement("maintenanceenddate")]
        public DateTime? MaintenanceEndDate { get; set; }

        /// <summary>
        /// Length of the evaluation period in days
        /// </summary>
        [XmlElement("evaluationperiod")]
        public int EvaluationPeriod { get; set; }

        /// <summary>
        /// Object of type <see cref="Company"/>, holds the company customer information.
        /// </summary>
        [XmlElement("company")]
        public Company Company { get; set; }

        /// <summary>
        /// Object of type <see cref="ProductList"/>, holds the child elements of this license
        /// </summary>
        [XmlElement("products")]
        public ProductList ProductList { get; set; }

        /// <summary>
        /// Object of type <see cref="RunbookServerList"/>
        /// </summary>
        [XmlElement("runbookservers")]
        public RunbookServerList RunbookServerList { get; set; }
    }
}
