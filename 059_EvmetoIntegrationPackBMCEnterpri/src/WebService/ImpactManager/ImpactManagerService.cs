namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://blueprint.bmc.com/ImapiElems")]
    public class Connect {
        
        private string userNameField;
        
        private string passwordField;
        
        private string imnameField;
        
        private System.Nullable<IMBufferType> bufferTypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public string imname {
            get {
                return this.imnameField;
            }
            set {
                this.imnameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=3)]
        public System.Nullable<IMBufferType> bufferType {
            get {
                return this.bufferTypeField;
            }
            set {
                this.bufferTypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public class StateChangeType {
        
        private bool bCompChangeField;
        
        private bool bCompDeleteField;
        
        private bool bRelChangeField;
        
        private bool bRelDeleteField;
        
        private bool bAllField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool bCompChange {
            get {
                return this.bCompChangeField;
            }
            set {
                this.bCompChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool bCompDelete {
            get {
                return this.bCompDeleteField;
            }
            set {
                this.bCompDeleteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool bRelChange {
            get {
                return this.bRelChangeField;
            }
            set {
                this.bRelChangeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool bRelDelete {
            get {
                return this.bRelDeleteField;
            }
            set {
                this.bRelDeleteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool bAll {
            get {
                return this.bAllField;
            }
            set {
                this.bAllField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public class SlotDefInfo {
        
        private string slot_nameField;
        
        private string slot_typeField;
        
        private string slot_rep_typeField;

        private string slot_flagsField;

        private string slot_def_valField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string slot_name {
            get {
                return this.slot_nameField;
            }
            set {
                this.slot_nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string slot_type {
            get {
                return this.slot_typeField;
            }
            set {
                this.slot_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string slot_rep_type {
            get {
                return this.slot_rep_typeField;
            }
            set {
                this.slot_rep_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string slot_flags {
            get {
                return this.slot_flagsField;
            }
            set {
                this.slot_flagsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string slot_def_val {
            get {
                return this.slot_def_valField;
            }
            set {
                this.slot_def_valField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public class ClassDefInfo {
        
        private int class_parent_idxField;
        
        private int class_child_cntField;
        
        private string class_nameField;
        
        private int[] child_idxField;
        
        private int slots_countField;
        
        private SlotDefInfo[] slots_listField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int class_parent_idx {
            get {
                return this.class_parent_idxField;
            }
            set {
                this.class_parent_idxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int class_child_cnt {
            get {
                return this.class_child_cntField;
            }
            set {
                this.class_child_cntField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string class_name {
            get {
                return this.class_nameField;
            }
            set {
                this.class_nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=3)]
        [System.Xml.Serialization.XmlArrayItemAttribute("int_element", Namespace="http://blueprint.bmc.com/BasicTypes", IsNullable=false)]
        public int[] child_idx {
            get {
                return this.child_idxField;
            }
            set {
                this.child_idxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int slots_count {
            get {
                return this.slots_countField;
            }
            set {
                this.slots_countField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=5)]
        [System.Xml.Serialization.XmlArrayItemAttribute("items", IsNullable=false)]
        public SlotDefInfo[] slots_list {
            get {
                return this.slots_listField;
            }
            set {
                this.slots_listField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public class GetEventsResponse {
        
        private Event[] responseField;
        
        private int num_of_eventsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Event_element", Namespace="http://blueprint.bmc.com/Event", IsNullable=false)]
        public Event[] response {
            get {
                return this.responseField;
            }
            set {
                this.responseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int num_of_events {
            get {
                return this.num_of_eventsField;
            }
            set {
                this.num_of_eventsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/Event")]
    public class Event : ArrayOf_NameValue {
        
        private string subjectField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                this.subjectField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/BasicTypes")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Event))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SMComponent))]
    public class ArrayOf_NameValue {
        
        private NameValue[] nameValue_elementField;

        [System.Xml.Serialization.XmlElementAttribute("NameValue_element", Order=0)]
        public NameValue[] NameValue_element {
            get {
                return this.nameValue_elementField;
            }
            set {
                this.nameValue_elementField = value;
            }
        }

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class NameValue {
        
        private string nameField;

        private value valueField;
        
        private DataType value_typeField;

        private bool value_typeFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public value value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DataType value_type {
            get {
                return this.value_typeField;
            }
            set {
                this.value_typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool value_typeSpecified {
            get {
                return this.value_typeFieldSpecified;
            }
            set {
                this.value_typeFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class value {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ByteArray", typeof(ArrayOf_Byte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("DoubleArray", typeof(ArrayOf_Double), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("FloatArray", typeof(ArrayOf_Float), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("IntArray", typeof(ArrayOf_Int), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("LongArray", typeof(ArrayOf_Long), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("ShortArray", typeof(ArrayOf_Short), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("StringArray", typeof(ArrayOf_String), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("byte_value", typeof(sbyte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("double_value", typeof(double), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("float_value", typeof(float), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("int_value", typeof(int), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("long_value", typeof(long), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("short_value", typeof(short), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("string_value", typeof(string), Order=0)]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_Byte {
        
        private sbyte[] byte_elementField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("byte_element", Order=0)]
        public sbyte[] byte_element {
            get {
                return this.byte_elementField;
            }
            set {
                this.byte_elementField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public class ArrayOf_Double {
        
        private double[] double_elementField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("double_element", Order=0)]
        public double[] double_element {
            get {
                return this.double_elementField;
            }
            set {
                this.double_elementField = value;
            }
        }
    }
}
