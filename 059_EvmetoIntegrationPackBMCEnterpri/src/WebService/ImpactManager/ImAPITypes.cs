namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/BasicTypes")]
    public enum DataType
    {
        BYTE=0, SHORT=1, INT=2, LONG=3, FLOAT=4, DOUBLE=5, STRING=6, BYTE_ARRAY=7, SHORT_ARRAY=8, INT_ARRAY=9, LONG_ARRAY=10, FLOAT_ARRAY=11, DOUBLE_ARRAY=12, STRING_ARRAY=13
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public enum IMBufferType {
        BMCII_BUFFER_MODE_DEFAULT,
        BMCII_BUFFER_MODE_NONE,
        BMCII_BUFFER_MODE_LOW,
        BMCII_BUFFER_MODE_HIGH,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://blueprint.bmc.com/ImapiTypes")]
    public enum IMMessageType {
        MSG_TYPE_NONE,
        MSG_TYPE_NEW_EVENT,
        MSG_TYPE_MOD_EVENT,
        MSG_TYPE_NEW_DATA,
        MSG_TYPE_OVERWRITE_DATA,
        MSG_TYPE_MOD_DATA,
    }
}
