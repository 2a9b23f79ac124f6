namespace wsMaster {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    public class serviceMasterSoapClient : System.ServiceModel.ClientBase<serviceMasterSoap>, serviceMasterSoap {

        public serviceMasterSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(GetBindingForEndpoint(endpointConfiguration), GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public serviceMasterSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public serviceMasterSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public serviceMasterSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retListaAplicativosResponse> serviceMasterSoap.retListaAplicativosAsync(retListaAplicativosRequest request) {
            return base.Channel.retListaAplicativosAsync(request);
        }
        
        public System.Threading.Tasks.Task<retListaAplicativosResponse> retListaAplicativosAsync(string xSenha) {
            retListaAplicativosRequest inValue = new retListaAplicativosRequest();
            inValue.Body = new retListaAplicativosRequestBody();
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retListaAplicativosAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retListaDominiosResponse> serviceMasterSoap.retListaDominiosAsync(retListaDominiosRequest request) {
            return base.Channel.retListaDominiosAsync(request);
        }
        
        public System.Threading.Tasks.Task<retListaDominiosResponse> retListaDominiosAsync(string xXMLParametros, string xSenha) {
            retListaDominiosRequest inValue = new retListaDominiosRequest();
            inValue.Body = new retListaDominiosRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retListaDominiosAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaCepResponse> serviceMasterSoap.retConsultaCepAsync(retConsultaCepRequest request) {
            return base.Channel.retConsultaCepAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaCepResponse> retConsultaCepAsync(string xXMLParametros, string xSenha) {
            retConsultaCepRequest inValue = new retConsultaCepRequest();
            inValue.Body = new retConsultaCepRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaCepAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaDocumentoResponse> serviceMasterSoap.retConsultaDocumentoAsync(retConsultaDocumentoRequest request) {
            return base.Channel.retConsultaDocumentoAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaDocumentoResponse> retConsultaDocumentoAsync(string xXMLParametros, string xSenha) {
            retConsultaDocumentoRequest inValue = new retConsultaDocumentoRequest();
            inValue.Body = new retConsultaDocumentoRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaDocumentoAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retAssinaturaACSATResponse> serviceMasterSoap.retAssinaturaACSATAsync(retAssinaturaACSATRequest request) {
            return base.Channel.retAssinaturaACSATAsync(request);
        }
        
        public System.Threading.Tasks.Task<retAssinaturaACSATResponse> retAssinaturaACSATAsync(string xXMLParametros, string xSenha) {
            retAssinaturaACSATRequest inValue = new retAssinaturaACSATRequest();
            inValue.Body = new retAssinaturaACSATRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retAssinaturaACSATAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaMunicipioResponse> serviceMasterSoap.retConsultaMunicipioAsync(retConsultaMunicipioRequest request) {
            return base.Channel.retConsultaMunicipioAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaMunicipioResponse> retConsultaMunicipioAsync(string xXMLParametros, string xSenha) {
            retConsultaMunicipioRequest inValue = new retConsultaMunicipioRequest();
            inValue.Body = new retConsultaMunicipioRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaMunicipioAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaNCMResponse> serviceMasterSoap.retConsultaNCMAsync(retConsultaNCMRequest request) {
            return base.Channel.retConsultaNCMAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaNCMResponse> retConsultaNCMAsync(string xXMLParametros, string xSenha) {
            retConsultaNCMRequest inValue = new retConsultaNCMRequest();
            inValue.Body = new retConsultaNCMRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaNCMAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retValidaNovasAliquotasNCMResponse> serviceMasterSoap.retValidaNovasAliquotasNCMAsync(retValidaNovasAliquotasNCMRequest request) {
            return base.Channel.retValidaNovasAliquotasNCMAsync(request);
        }
        
        public System.Threading.Tasks.Task<retValidaNovasAliquotasNCMResponse> retValidaNovasAliquotasNCMAsync(string xXMLParametros, string xSenha) {
            retValidaNovasAliquotasNCMRequest inValue = new retValidaNovasAliquotasNCMRequest();
            inValue.Body = new retValidaNovasAliquotasNCMRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retValidaNovasAliquotasNCMAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaAliquotasNCMResponse> serviceMasterSoap.retConsultaAliquotasNCMAsync(retConsultaAliquotasNCMRequest request) {
            return base.Channel.retConsultaAliquotasNCMAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaAliquotasNCMResponse> retConsultaAliquotasNCMAsync(string xXMLParametros, string xSenha) {
            retConsultaAliquotasNCMRequest inValue = new retConsultaAliquotasNCMRequest();
            inValue.Body = new retConsultaAliquotasNCMRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaAliquotasNCMAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaChaveTerminalResponse> serviceMasterSoap.retConsultaChaveTerminalAsync(retConsultaChaveTerminalRequest request) {
            return base.Channel.retConsultaChaveTerminalAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaChaveTerminalResponse> retConsultaChaveTerminalAsync(string xXMLParametros, string xSenha) {
            retConsultaChaveTerminalRequest inValue = new retConsultaChaveTerminalRequest();
            inValue.Body = new retConsultaChaveTerminalRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaChaveTerminalAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaDominioResponse> serviceMasterSoap.retConsultaDominioAsync(retConsultaDominioRequest request) {
            return base.Channel.retConsultaDominioAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaDominioResponse> retConsultaDominioAsync(string xXMLParametros, string xSenha) {
            retConsultaDominioRequest inValue = new retConsultaDominioRequest();
            inValue.Body = new retConsultaDominioRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaDominioAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaDocEmitidosResponse> serviceMasterSoap.retConsultaDocEmitidosAsync(retConsultaDocEmitidosRequest request) {
            return base.Channel.retConsultaDocEmitidosAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaDocEmitidosResponse> retConsultaDocEmitidosAsync(string xXMLParametros, string xSenha) {
            retConsultaDocEmitidosRequest inValue = new retConsultaDocEmitidosRequest();
            inValue.Body = new retConsultaDocEmitidosRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaDocEmitidosAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<envFaturaCobrancaResponse> serviceMasterSoap.envFaturaCobrancaAsync(envFaturaCobrancaRequest request) {
            return base.Channel.envFaturaCobrancaAsync(request);
        }
        
        public System.Threading.Tasks.Task<envFaturaCobrancaResponse> envFaturaCobrancaAsync(string xXMLParametros, string xSenha) {
            envFaturaCobrancaRequest inValue = new envFaturaCobrancaRequest();
            inValue.Body = new envFaturaCobrancaRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).envFaturaCobrancaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaFaturaCobrancaResponse> serviceMasterSoap.retConsultaFaturaCobrancaAsync(retConsultaFaturaCobrancaRequest request) {
            return base.Channel.retConsultaFaturaCobrancaAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaFaturaCobrancaResponse> retConsultaFaturaCobrancaAsync(string xXMLParametros, string xSenha) {
            retConsultaFaturaCobrancaRequest inValue = new retConsultaFaturaCobrancaRequest();
            inValue.Body = new retConsultaFaturaCobrancaRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaFaturaCobrancaAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retMercadoPagoTgCodeResponse> serviceMasterSoap.retMercadoPagoTgCodeAsync(retMercadoPagoTgCodeRequest request) {
            return base.Channel.retMercadoPagoTgCodeAsync(request);
        }
        
        public System.Threading.Tasks.Task<retMercadoPagoTgCodeResponse> retMercadoPagoTgCodeAsync(string xXMLParametros, string xSenha) {
            retMercadoPagoTgCodeRequest inValue = new retMercadoPagoTgCodeRequest();
            inValue.Body = new retMercadoPagoTgCodeRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retMercadoPagoTgCodeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retConsultaAtualizacaoBDResponse> serviceMasterSoap.retConsultaAtualizacaoBDAsync(retConsultaAtualizacaoBDRequest request) {
            return base.Channel.retConsultaAtualizacaoBDAsync(request);
        }
        
        public System.Threading.Tasks.Task<retConsultaAtualizacaoBDResponse> retConsultaAtualizacaoBDAsync(string xXMLParametros, string xSenha) {
            retConsultaAtualizacaoBDRequest inValue = new retConsultaAtualizacaoBDRequest();
            inValue.Body = new retConsultaAtualizacaoBDRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retConsultaAtualizacaoBDAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<retAtualizacaoBDResponse> serviceMasterSoap.retAtualizacaoBDAsync(retAtualizacaoBDRequest request) {
            return base.Channel.retAtualizacaoBDAsync(request);
        }
        
        public System.Threading.Tasks.Task<retAtualizacaoBDResponse> retAtualizacaoBDAsync(string xXMLParametros, string xSenha) {
            retAtualizacaoBDRequest inValue = new retAtualizacaoBDRequest();
            inValue.Body = new retAtualizacaoBDRequestBody();
            inValue.Body.xXMLParametros = xXMLParametros;
            inValue.Body.xSenha = xSenha;
            return ((serviceMasterSoap)(this)).retAtualizacaoBDAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.serviceMasterSoap)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.serviceMasterSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpsTransportBindingElement httpsBindingElement = new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpsBindingElement.AllowCookies = true;
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpsBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.serviceMasterSoap)) {
                return new System.ServiceModel.EndpointAddress("https://wsmaster.example/v003/serviceMaster.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.serviceMasterSoap12)) {
                return new System.ServiceModel.EndpointAddress("https://wsmaster.example/v003/serviceMaster.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        public enum EndpointConfiguration {
            
            serviceMasterSoap,
            
            serviceMasterSoap12,
        }
    }
}
