/*
 * Five enums whose members XmlSerializer reads and writes as the lowercase names in their XmlEnum
 * attributes, not as their C# names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Evmeto.DataManipulation.Domain.Specification
{
    
    /// <summary>
    /// XmlSerializer matches these names case-sensitively, so "String" in XML binds to no member;
    /// only the exact lowercase text deserializes.
    /// </summary>
    public enum InputOptions
    {
        [System.Xml.Serialization.XmlEnum("string")] String,
        [System.Xml.Serialization.XmlEnum("list")] List,
        [System.Xml.Serialization.XmlEnum("date")] Date,
        [System.Xml.Serialization.XmlEnum("file")] File,
        [System.Xml.Serialization.XmlEnum("boolean")] Boolean,
        [System.Xml.Serialization.XmlEnum("computer")] Computer,
        [System.Xml.Serialization.XmlEnum("folder")] Folder,
    }

    /// <summary>
    /// Stored as the text "no" or "yes", so XML holding "true" or "false" maps to neither member.
    /// </summary>
    public enum LogicOptions
    {
        [System.Xml.Serialization.XmlEnum("no")] No,
        [System.Xml.Serialization.XmlEnum("yes")] Yes,
    }

    public enum OutputMethod
    {
        [System.Xml.Serialization.XmlEnum("text")] Text,
        [System.Xml.Serialization.XmlEnum("xml")] Xml,
        [System.Xml.Serialization.XmlEnum("html")] Html,
    }

    public enum OutputOptions
    {
        [System.Xml.Serialization.XmlEnum("string")] String,
        [System.Xml.Serialization.XmlEnum("number")] Number,
        [System.Xml.Serialization.XmlEnum("date")] Date,
    }

    
    /// <summary>
    /// None has value 0, so a field of this type that is never set holds None.
    /// </summary>
    public enum ParserOptions
    {
        [System.Xml.Serialization.XmlEnum("none")] None,
        [System.Xml.Serialization.XmlEnum("regex")] Regex,
        [System.Xml.Serialization.XmlEnum("xpath")] Xpath,
        [System.Xml.Serialization.XmlEnum("split")] Split,
    }
}
