using System.ServiceModel;
using System.ServiceModel.Web;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ServiceModel.Channels;

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum ItemsChoiceType {
    
    and,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-equal")]
    doesnotequal,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-equal-ignore-case")]
    doesnotequalignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-prefix")]
    doesnothaveprefix,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-prefix-ignore-case")]
    doesnothaveprefixignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-substring")]
    doesnothavesubstring,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-substring-ignore-case")]
    doesnothavesubstringignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-suffix")]
    doesnothavesuffix,
    
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-suffix-ignore-case")]
    doesnothavesuffixignorecase,
    
    equals,
    
    [System.Xml.Serialization.XmlEnumAttribute("equals-ignore-case")]
    equalsignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("greater-than")]
    greaterthan,
    
    [System.Xml.Serialization.XmlEnumAttribute("greater-than-or-equals")]
    greaterthanorequals,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-pcre")]
    haspcre,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-pcre-ignore-case")]
    haspcreignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-prefix")]
    hasprefix,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-prefix-ignore-case")]
    hasprefixignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-substring")]
    hassubstring,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-substring-ignore-case")]
    hassubstringignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-suffix")]
    hassuffix,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-suffix-ignore-case")]
    hassuffixignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-wildcard")]
    haswildcard,
    
    [System.Xml.Serialization.XmlEnumAttribute("has-wildcard-ignore-case")]
    haswildcardignorecase,
    
    [System.Xml.Serialization.XmlEnumAttribute("is-derived-from")]
    isderivedfrom,
    
    [System.Xml.Serialization.XmlEnumAttribute("less-than")]
    lessthan,
    
    [System.Xml.Serialization.XmlEnumAttribute("less-than-or-equals")]
    lessthanorequals,
    
    not,
    
    [System.Xml.Serialization.XmlEnumAttribute("not-is-derived-from")]
    notisderivedfrom,
    
    or,
    
    [System.Xml.Serialization.XmlEnumAttribute("search-criteria")]
    searchcriteria,
}
