using System;
using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum ActionError {
    Success,
    Failure,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum AlarmError {
    Success,
    NoSuchAlarm,
    NoPermission,
    LandscapeNotAvailable,
    PartialFailure,
    Failure,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum AssociationError {
    Success,
    NoSuchLandscape,
    LandscapeNotAvailable,
    NoSuchModel,
    NoSuchRelation,
    NoPermission,
    Failure,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum AttributeError {
    Success,
    Error,
    NoSuchAttribute,
    NotWritable,
    NoPermission,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum AttributeRequestError {
    Success,
    NoSuchAttribute,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/response")]
public enum EventError {
    Success,
    NoTargetSpecified,
    NoTargetFound,
    EventCreationFailed,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum ItemChoiceType4 {
    
    /// <remarks/>
    and,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-equal")]
    doesnotequal,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-equal-ignore-case")]
    doesnotequalignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-prefix")]
    doesnothaveprefix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-prefix-ignore-case")]
    doesnothaveprefixignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-substring")]
    doesnothavesubstring,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-substring-ignore-case")]
    doesnothavesubstringignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-suffix")]
    doesnothavesuffix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-suffix-ignore-case")]
    doesnothavesuffixignorecase,
    
    /// <remarks/>
    equals,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("equals-ignore-case")]
    equalsignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("greater-than")]
    greaterthan,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("greater-than-or-equals")]
    greaterthanorequals,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-pcre")]
    haspcre,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-pcre-ignore-case")]
    haspcreignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-prefix")]
    hasprefix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-prefix-ignore-case")]
    hasprefixignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-substring")]
    hassubstring,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-substring-ignore-case")]
    hassubstringignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-suffix")]
    hassuffix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-suffix-ignore-case")]
    hassuffixignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-wildcard")]
    haswildcard,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-wildcard-ignore-case")]
    haswildcardignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("is-derived-from")]
    isderivedfrom,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("less-than")]
    lessthan,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("less-than-or-equals")]
    lessthanorequals,
    
    /// <remarks/>
    not,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("not-is-derived-from")]
    notisderivedfrom,
    
    /// <remarks/>
    or,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("search-criteria")]
    searchcriteria,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum ItemChoiceType1 {
    
    /// <remarks/>
    and,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-equal")]
    doesnotequal,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-equal-ignore-case")]
    doesnotequalignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-prefix")]
    doesnothaveprefix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-prefix-ignore-case")]
    doesnothaveprefixignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-substring")]
    doesnothavesubstring,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-substring-ignore-case")]
    doesnothavesubstringignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-suffix")]
    doesnothavesuffix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("does-not-have-suffix-ignore-case")]
    doesnothavesuffixignorecase,
    
    /// <remarks/>
    equals,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("equals-ignore-case")]
    equalsignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("greater-than")]
    greaterthan,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("greater-than-or-equals")]
    greaterthanorequals,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-pcre")]
    haspcre,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-pcre-ignore-case")]
    haspcreignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-prefix")]
    hasprefix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-prefix-ignore-case")]
    hasprefixignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-substring")]
    hassubstring,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-substring-ignore-case")]
    hassubstringignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-suffix")]
    hassuffix,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-suffix-ignore-case")]
    hassuffixignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-wildcard")]
    haswildcard,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("has-wildcard-ignore-case")]
    haswildcardignorecase,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("is-derived-from")]
    isderivedfrom,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("less-than")]
    lessthan,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("less-than-or-equals")]
    lessthanorequals,
    
    /// <remarks/>
    not,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("not-is-derived-from")]
    notisderivedfrom,
    
    /// <remarks/>
    or,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum ItemChoiceType2 {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("action-models")]
    actionmodels,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("child-models")]
    childmodels,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("filtered-models")]
    filteredmodels,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("parent-models")]
    parentmodels,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum ItemChoiceType3 {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("action-models")]
    actionmodels,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("child-models")]
    childmodels,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("filtered-models")]
    filteredmodels,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("parent-models")]
    parentmodels,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum Item1ChoiceType {
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("is-derived-from")]
    isderivedfrom,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("model-type")]
    modeltype,
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.ca.com/spectrum/restful/schema/filter", IncludeInSchema=false)]
public enum ItemChoiceType {
    
    /// <remarks/>
    attribute,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("attribute-list")]
    attributelist,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("ip-address")]
    ipaddress,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("model-class")]
    modelclass,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("model-name")]
    modelname,
    
    /// <remarks/>
    [System.Xml.Serialization.XmlEnumAttribute("model-type")]
    modeltype,
}
