/*
 * Enumerations for the specification model, each member tagged with XmlEnum so XmlSerializer reads
 * and writes the lowercase token in XML ("string", "yes", "xpath") rather than the C# member name.
 */
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    public enum InputOptions
    {
        [XmlEnum("string")]
        String,
        [XmlEnum("list")]
        List,
        [XmlEnum("date")]
        Date,
        [XmlEnum("file")]
        File,
        [XmlEnum("boolean")]
        Boolean,
        [XmlEnum("computer")]
        Computer,
        [XmlEnum("folder")]
        Folder
    }

    public enum LogicOptions
    {
        /// <summary>
        /// Unset values default to the first member, so a default LogicOptions is No and a default
        /// ParserOptions is None.
        /// </summary>
        [XmlEnum("no")]
        No,
        [XmlEnum("yes")]
        Yes
    }

    public enum OutputMethod
    {
        [XmlEnum("text")]
        Text,
        [XmlEnum("xml")]
        Xml,
        [XmlEnum("html")]
        Html
    }

    public enum OutputOptions
    {
        [XmlEnum("string")]
        String,
        [XmlEnum("number")]
        Number,
        [XmlEnum("date")]
        Date
    }

    public enum ParserOptions
    {
        [XmlEnum("none")]
        None,
        [XmlEnum("regex")]
        Regex,
        [XmlEnum("xpath")]
        Xpath,
        [XmlEnum("split")]
        Split
    }
}
