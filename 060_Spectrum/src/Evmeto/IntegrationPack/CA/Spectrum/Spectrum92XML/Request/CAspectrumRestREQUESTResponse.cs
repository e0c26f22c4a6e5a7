namespace Evmeto.IntegrationPack.CA.Spectrum.Spectrum92XML.Request {

    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="alarm-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
    [System.Xml.Serialization.XmlRootAttribute("alarm-request", Namespace="http://www.ca.com/spectrum/restful/schema/request", IsNullable=false)]
    public partial class alarmrequest : simplealarmrequest {
        
        private object[] itemsField;
        
        [System.Xml.Serialization.XmlElementAttribute("alarms", typeof(alarm1))]
        [System.Xml.Serialization.XmlElementAttribute("target-models", typeof(targetmodels))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="target-models", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
    public partial class targetmodels {
        
        private object[] itemsField;
        
        [System.Xml.Serialization.XmlElementAttribute("model", typeof(model1))]
        [System.Xml.Serialization.XmlElementAttribute("models-search", typeof(modelssearch))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="model", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
    public partial class model1 {
        
        private string mhField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mh {
            get {
                return this.mhField;
            }
            set {
                this.mhField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="models-search", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
    public partial class modelssearch {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("search-criteria", typeof(searchcriteria))]
        [System.Xml.Serialization.XmlElementAttribute("search-criteria-file", typeof(string))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="search-criteria", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    [System.Xml.Serialization.XmlRootAttribute("search-criteria", Namespace="http://www.ca.com/spectrum/restful/schema/filter", IsNullable=false)]
    public partial class searchcriteria {
        
        private string debugField;
        
        private object devicesonlysearchField;
        
        private object interfacesofdevicessearchField;
        
        private ItemChoiceType3 itemElementNameField;
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("devices-only-search")]
        public object devicesonlysearch {
            get {
                return this.devicesonlysearchField;
            }
            set {
                this.devicesonlysearchField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("interfaces-of-devices-search")]
        public object interfacesofdevicessearch {
            get {
                return this.interfacesofdevicessearchField;
            }
            set {
                this.interfacesofdevicessearchField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("action-models", typeof(actionmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("child-models", typeof(assocmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("filtered-models", typeof(filteredmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("parent-models", typeof(assocmodelstype))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType3 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string debug {
            get {
                return this.debugField;
            }
            set {
                this.debugField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="action-models-type", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    public partial class actionmodelstype {
        
        private actionmodelstypeAction actionField;
        
        private attributevaluetype[] attributeField;
        
        private object includeinputmodelsField;
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("action-models", typeof(actionmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("filtered-models", typeof(filteredmodelstype))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        public actionmodelstypeAction action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("attribute")]
        public attributevaluetype[] attribute {
            get {
                return this.attributeField;
            }
            set {
                this.attributeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("include-input-models")]
        public object includeinputmodels {
            get {
                return this.includeinputmodelsField;
            }
            set {
                this.includeinputmodelsField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="filtered-models-type", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    public partial class filteredmodelstype {
        
        private ItemChoiceType1 itemElementNameField;
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("and", typeof(binaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-equal", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-equal-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-prefix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-prefix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-substring", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-substring-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-suffix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-suffix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("equals-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("greater-than", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("greater-than-or-equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-pcre", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-pcre-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-prefix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-prefix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-substring", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-substring-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-suffix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-suffix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-wildcard", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-wildcard-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("is-derived-from", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("less-than", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("less-than-or-equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("not", typeof(unaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("not-is-derived-from", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("or", typeof(binaryopertype))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType1 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="binary-oper-type", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    public partial class binaryopertype {
        
        private ItemsChoiceType[] itemsElementNameField;
        
        private object[] itemsField;
        
        [System.Xml.Serialization.XmlElementAttribute("and", typeof(binaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-equal", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-equal-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-prefix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-prefix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-substring", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-substring-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-suffix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-suffix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("equals-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("greater-than", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("greater-than-or-equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-pcre", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-pcre-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-prefix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-prefix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-substring", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-substring-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-suffix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-suffix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-wildcard", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-wildcard-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("is-derived-from", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("less-than", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("less-than-or-equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("not", typeof(unaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("not-is-derived-from", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("or", typeof(binaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("search-criteria", typeof(searchcriteria))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="comparison-oper-type", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    public partial class comparisonopertype {
        
        private ItemChoiceType itemElementNameField;
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("attribute", typeof(attributevaluetype))]
        [System.Xml.Serialization.XmlElementAttribute("attribute-list", typeof(attributelisttype))]
        [System.Xml.Serialization.XmlElementAttribute("ip-address", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("model-class", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("model-name", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("model-type", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="unary-oper-type", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(attributefilter))]
    public partial class unaryopertype {
        
        private ItemChoiceType4 itemElementNameField;
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("and", typeof(binaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-equal", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-equal-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-prefix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-prefix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-substring", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-substring-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-suffix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("does-not-have-suffix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("equals-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("greater-than", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("greater-than-or-equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-pcre", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-pcre-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-prefix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-prefix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-substring", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-substring-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-suffix", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-suffix-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-wildcard", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("has-wildcard-ignore-case", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("is-derived-from", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("less-than", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("less-than-or-equals", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("not", typeof(unaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("not-is-derived-from", typeof(comparisonopertype))]
        [System.Xml.Serialization.XmlElementAttribute("or", typeof(binaryopertype))]
        [System.Xml.Serialization.XmlElementAttribute("search-criteria", typeof(searchcriteria))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType4 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="attribute-filter", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    [System.Xml.Serialization.XmlRootAttribute("attribute-filter", Namespace="http://www.ca.com/spectrum/restful/schema/filter", IsNullable=false)]
    public partial class attributefilter : unaryopertype {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="assoc-models-type", Namespace="http://www.ca.com/spectrum/restful/schema/filter")]
    public partial class assocmodelstype {
        
        private Item1ChoiceType item1ElementNameField;
        
        private string item1Field;
        
        private ItemChoiceType2 itemElementNameField;
        
        private object itemField;
        
        private string relationField;
        
        [System.Xml.Serialization.XmlElementAttribute("action-models", typeof(actionmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("child-models", typeof(assocmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("filtered-models", typeof(filteredmodelstype))]
        [System.Xml.Serialization.XmlElementAttribute("parent-models", typeof(assocmodelstype))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType2 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        public string relation {
            get {
                return this.relationField;
            }
            set {
                this.relationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("is-derived-from", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("model-type", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("Item1ElementName")]
        public string Item1 {
            get {
                return this.item1Field;
            }
            set {
                this.item1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public Item1ChoiceType Item1ElementName {
            get {
                return this.item1ElementNameField;
            }
            set {
                this.item1ElementNameField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="simple-alarm-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(alarmrequest))]
    public partial class simplealarmrequest {
        
        private attributefilter attributefilterField;
        
        private requestedattribute[] requestedattributeField;
        
        private int throttlesizeField;
        
        private bool throttlesizeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("attribute-filter")]
        public attributefilter attributefilter {
            get {
                return this.attributefilterField;
            }
            set {
                this.attributefilterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("requested-attribute")]
        public requestedattribute[] requestedattribute {
            get {
                return this.requestedattributeField;
            }
            set {
                this.requestedattributeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int throttlesize {
            get {
                return this.throttlesizeField;
            }
            set {
                this.throttlesizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool throttlesizeSpecified {
            get {
                return this.throttlesizeFieldSpecified;
            }
            set {
                this.throttlesizeFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="model-request", Namespace="http://www.ca.com/spectrum/restful/schema/request")]
    [System.Xml.Serialization.XmlRootAttribute("model-request", Namespace="http://www.ca.com/spectrum/restful/schema/request", IsNullable=false)]
    public partial class modelrequest {
        
        private requestedattribute[] requestedattributeField;
        
        private targetmodels targetmodelsField;
        
        private int throttlesizeField;
        
        private bool throttlesizeFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("target-models")]
        public targetmodels targetmodels {
            get {
                return this.targetmodelsField;
            }
            set {
                this.targetmodelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("requested-attribute")]
        public requestedattribute[] requestedattribute {
            get {
                return this.requestedattributeField;
            }
            set {
                this.requestedattributeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int throttlesize {
            get {
                return this.throttlesizeField;
            }
            set {
                this.throttlesizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool throttlesizeSpecified {
            get {
                return this.throttlesizeFieldSpecified;
            }
            set {
                this.throttlesizeFieldSpecified = value;
            }
        }
    }
}
