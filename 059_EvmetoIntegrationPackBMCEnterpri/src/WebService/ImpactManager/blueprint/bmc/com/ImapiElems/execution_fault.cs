namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager.blueprint.bmc.com.ImapiElems {
    
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="execution_fault", Namespace="http://blueprint.bmc.com/ImapiElems")]
    public partial class execution_fault : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string IMFailureField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string IMFailure {
            get {
                return this.IMFailureField;
            }
            set {
                this.IMFailureField = value;
            }
        }
    }
}
