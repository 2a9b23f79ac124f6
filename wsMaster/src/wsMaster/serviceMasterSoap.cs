namespace wsMaster {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://wsmaster.example/", ConfigurationName="wsMaster.serviceMasterSoap")]
    public interface serviceMasterSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retListaAplicativos", ReplyAction="*")]
        System.Threading.Tasks.Task<retListaAplicativosResponse> retListaAplicativosAsync(retListaAplicativosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retListaDominios", ReplyAction="*")]
        System.Threading.Tasks.Task<retListaDominiosResponse> retListaDominiosAsync(retListaDominiosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaCep", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaCepResponse> retConsultaCepAsync(retConsultaCepRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaDocumento", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaDocumentoResponse> retConsultaDocumentoAsync(retConsultaDocumentoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retAssinaturaACSAT", ReplyAction="*")]
        System.Threading.Tasks.Task<retAssinaturaACSATResponse> retAssinaturaACSATAsync(retAssinaturaACSATRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaMunicipio", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaMunicipioResponse> retConsultaMunicipioAsync(retConsultaMunicipioRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaNCM", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaNCMResponse> retConsultaNCMAsync(retConsultaNCMRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retValidaNovasAliquotasNCM", ReplyAction="*")]
        System.Threading.Tasks.Task<retValidaNovasAliquotasNCMResponse> retValidaNovasAliquotasNCMAsync(retValidaNovasAliquotasNCMRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaAliquotasNCM", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaAliquotasNCMResponse> retConsultaAliquotasNCMAsync(retConsultaAliquotasNCMRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaChaveTerminal", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaChaveTerminalResponse> retConsultaChaveTerminalAsync(retConsultaChaveTerminalRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaDominio", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaDominioResponse> retConsultaDominioAsync(retConsultaDominioRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaDocEmitidos", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaDocEmitidosResponse> retConsultaDocEmitidosAsync(retConsultaDocEmitidosRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/envFaturaCobranca", ReplyAction="*")]
        System.Threading.Tasks.Task<envFaturaCobrancaResponse> envFaturaCobrancaAsync(envFaturaCobrancaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaFaturaCobranca", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaFaturaCobrancaResponse> retConsultaFaturaCobrancaAsync(retConsultaFaturaCobrancaRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retMercadoPagoTgCode", ReplyAction="*")]
        System.Threading.Tasks.Task<retMercadoPagoTgCodeResponse> retMercadoPagoTgCodeAsync(retMercadoPagoTgCodeRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retConsultaAtualizacaoBD", ReplyAction="*")]
        System.Threading.Tasks.Task<retConsultaAtualizacaoBDResponse> retConsultaAtualizacaoBDAsync(retConsultaAtualizacaoBDRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://wsmaster.example/retAtualizacaoBD", ReplyAction="*")]
        System.Threading.Tasks.Task<retAtualizacaoBDResponse> retAtualizacaoBDAsync(retAtualizacaoBDRequest request);
    }
}
