/*
 * Calls a remote SOAP service over HTTP for licence-key checks, the latest and minimum client
 * versions, error reports and event logs. Each method packs its arguments into an object array and
 * hands it to Invoke along with the operation name. The attributes make each call a
 * document/literal message wrapped in an element named after the operation, sent with the
 * SOAPAction given in the attribute. Methods that return a value take it from the first element of
 * the array that Invoke returns.
 */
namespace FormsTest.LicenseService {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// SOAP client for the licence, version, error-report and event-log service. Invoke throws
    /// SoapException when the server reports a fault, and WebException when the network fails.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LicenseServiceSoap", Namespace="http://licensing.example/")]
    public class LicenseService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public LicenseService() {
            // The endpoint address comes from application settings; a caller may still set Url
            // after construction.
            this.Url = global::FormsTest.Properties.Settings.Default.TorsaRio_LicenseService_LicenseService;
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/ValidateKey", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ValidateKey(string username, string key, string clientVersion, string outlookVersion) {
            // The argument order must follow the method's parameter list, because Invoke pairs the
            // values with those parameters when it serializes them.
            object[] results = this.Invoke("ValidateKey", new object[] {
                        username,
                        key,
                        clientVersion,
                        outlookVersion});
            // A fault from the server throws before this line, so the cast only sees a real reply.
            return ((bool)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/PostError", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PostError(string clientVersion, string data, string exceptionMessage, string email, bool contactMe) {
            // Nothing is returned; if the call completes, the server answered without a fault.
            this.Invoke("PostError", new object[] {
                        clientVersion,
                        data,
                        exceptionMessage,
                        email,
                        contactMe});
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/LogEvent", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void LogEvent(string key, string description, string data) {
            this.Invoke("LogEvent", new object[] {
                        key,
                        description,
                        data});
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/GetLatestVersion", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetLatestVersion(string outlookVersion) {
            // The version arrives as text; comparing it with the running version is left to the
            // caller.
            object[] results = this.Invoke("GetLatestVersion", new object[] {
                        outlookVersion});
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/GetMinimumVersion", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetMinimumVersion(string outlookVersion) {
            // Same request shape as GetLatestVersion, sent under the GetMinimumVersion action.
            object[] results = this.Invoke("GetMinimumVersion", new object[] {
                        outlookVersion});
            return ((string)(results[0]));
        }
    }
}
