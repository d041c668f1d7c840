/*
 * SOAP client for a licensing web service with two operations. ValidateKey sends a user name and
 * key and returns the service's bool verdict. PostError sends a client version string and error
 * data and gets no result value back. Each operation has a blocking form built on Invoke and a
 * Begin/End pair built on BeginInvoke and EndInvoke.
 */
namespace TorsaRio.LicenseServer {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LicenseServiceSoap", Namespace="http://licensing.example/")]
    public class LicenseService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Sets the endpoint that every call on this instance posts to; assigning Url afterwards
        /// sends the calls elsewhere.
        /// </summary>
        public LicenseService() {
            this.Url = "http://licensing.example/service.php5";
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/ValidateKey", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool ValidateKey(string username, string key) {
            // The arguments go in the order of the wrapped request element, and the first element
            // of the reply holds the bool result.
            object[] results = this.Invoke("ValidateKey", new object[] {
                        username,
                        key});
            return ((bool)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. Pass the returned IAsyncResult to
        /// EndValidateKey to get the result or any exception.
        /// </summary>
        public System.IAsyncResult BeginValidateKey(string username, string key, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ValidateKey", new object[] {
                        username,
                        key}, callback, asyncState);
        }
        
        public bool EndValidateKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://licensing.example/PostError", RequestNamespace="http://licensing.example/", ResponseNamespace="http://licensing.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PostError(string clientVersion, string data) {
            // No result is read, but a SOAP fault from the service still comes back as an
            // exception from Invoke.
            this.Invoke("PostError", new object[] {
                        clientVersion,
                        data});
        }
        
        public System.IAsyncResult BeginPostError(string clientVersion, string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PostError", new object[] {
                        clientVersion,
                        data}, callback, asyncState);
        }
        
        public void EndPostError(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
    }
}
