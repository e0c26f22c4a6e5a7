using System.Xml.Serialization;

namespace Evmeto.Management.Common.Licensing.Model
{
    /// <summary>
    /// Transformation step when creating a licence signature
    /// </summary>
    [XmlType("Transforms")]
    public class Transforms
    {
        /// <summary>
        /// Names match the signature's Transforms and Transform elements case-sensitively;
        /// Algorithm holds the transform identifier.
        /// </summary>
        [XmlElement("Transform")]
        public Transform Transform { get; set; }
    }

    /// <summary>
    /// A transformation stage when creating a licence signature
    /// </summary>
    [XmlType("Transform")]
    public class Transform
    {
        [XmlAttribute("Algorithm")]
        public string Algorithm { get; set; }
    }
}
