namespace ZendeLor.WebService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CurrentConfigSoap", Namespace="http://www.vendor.example/")]
    public partial class CurrentConfig : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public CurrentConfig() {
            this.Url = global::ZendeLor.Properties.Settings.Default.ZendeLor_WebService_CurrentConfig;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/GetCurrentConfigVersion", RequestNamespace="http://www.vendor.example/", ResponseNamespace="http://www.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetCurrentConfigVersion(out int configVersion) {
            object[] results = this.Invoke("GetCurrentConfigVersion", new object[0]);
            configVersion = ((int)(results[1]));
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/GetConfigFiles", RequestNamespace="http://www.vendor.example/", ResponseNamespace="http://www.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] GetConfigFiles() {
            object[] results = this.Invoke("GetConfigFiles", new object[0]);
            return ((string[])(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.vendor.example/GetConfigFile", RequestNamespace="http://www.vendor.example/", ResponseNamespace="http://www.vendor.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Xml.XmlNode GetConfigFile(string name) {
            object[] results = this.Invoke("GetConfigFile", new object[] {
                        name});
            return ((System.Xml.XmlNode)(results[0]));
        }
    }
}
