namespace TelriZo.TerminalClient.Wpf.wsTerminalServer {
    using System.Data;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="wsTerminalServer.ITerminal")]
    internal interface ITerminal {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoStrResponse")]
        string LocalizarProdutoStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubcategoria, string xCodigo, string xDescricao, string xMarca);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItensSetoresStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItensSetoresStrResponse")]
        string LocalizarPedidoItensSetoresStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xSetores, int xIndProc);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarOpcoesStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarOpcoesStrResponse")]
        string LocalizarOpcoesStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItensOpcoesStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItensOpcoesStrResponse")]
        string LocalizarPedidoItensOpcoesStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoEstoqueStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoEstoqueStrResponse")]
        string LocalizarProdutoEstoqueStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCodigo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarUsuarioStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarUsuarioStrResponse")]
        string LocalizarUsuarioStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xCodigo, string xUsuarioTerm, string xNome, string xSenha);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/ListaMesasStr", ReplyAction="http://tempuri.org/ITerminal/ListaMesasStrResponse")]
        string ListaMesasStr(out string xRetTexto, out int xRetNumero, string xUsuario);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retPedidoEntregaDadosXml", ReplyAction="http://tempuri.org/ITerminal/retPedidoEntregaDadosXmlResponse")]
        string retPedidoEntregaDadosXml(out string xRetTexto, out int xRetNumero, int xIdPedido, int xPedIdEntrega, string xPedIdReferencia, string xDocumento, string xNome, string xEndereco, string xData, int xIndStatus, int xTpEntrega, int xTop);
      
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/GerarRelatorioGestor", ReplyAction="http://tempuri.org/ITerminal/GerarRelatorioGestorResponse")]
        string GerarRelatorioGestor(out string xRetTexto, out int xRetNumero, string xDominio, string xSistema, int xTpRelatorio, string xXMLFiltro);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/RetornaStatusServico", ReplyAction="http://tempuri.org/ITerminal/RetornaStatusServicoResponse")]
        int RetornaStatusServico();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LimparDadosBancoSync", ReplyAction="http://tempuri.org/ITerminal/LimparDadosBancoSyncResponse")]
        bool LimparDadosBancoSync(out int xRetNumero, out string xRetTexto, string xSenhaWs);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/RetornarConfiguracoes", ReplyAction="http://tempuri.org/ITerminal/RetornarConfiguracoesResponse")]
        bool RetornarConfiguracoes(out int xVersaoSync, out string xMultiplicador, out int xTelaPrincipal, out string xInicialComanda, out string xCaminhoImpressora, out string xRetTexto, out int xRetNumero);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvar", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarResponse")]
        int PedidoSalvar(out string xRetTexto, out int xRetNumero, string xUsuario, string xComanda);
     
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarV2", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarV2Response")]
        int PedidoSalvarV2(out string xRetTexto, out int xRetNumero, string xUsuario, string xComanda, bool xAplicGarcon);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarMesa", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarMesaResponse")]
        int PedidoSalvarMesa(out string xRetTexto, out int xRetNumero, int xIdPedido, int xNroMesa);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarNroCliente", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarNroClienteResponse")]
        int PedidoSalvarNroCliente(out string xRetTexto, out int xRetNumero, int xIdPedido, int xNroCliente);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoImportar", ReplyAction="http://tempuri.org/ITerminal/PedidoImportarResponse")]
        int PedidoImportar(out string xRetTexto, out int xRetNumero, int xIdPedidoOrigem, int xIdPedidoDestino, string xCodVendedor);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarComanda", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarComandaResponse")]
        int PedidoSalvarComanda(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xComanda);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarCliente", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarClienteResponse")]
        bool PedidoSalvarCliente(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xDoc, string xNome);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarInfAdic", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarInfAdicResponse")]
        bool PedidoSalvarInfAdic(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xInfAdic);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensSalvar", ReplyAction="http://tempuri.org/ITerminal/PedidoItensSalvarResponse")]
        int PedidoItensSalvar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, System.Nullable<int> xIdProduto, int xIdPedido, string xCodVendedor, string xCodigo, string xUCom, decimal xVOrig, decimal xVUnCom, decimal xQtde, string xInfAdic, string xDescProduto, string xCategoria, string xSubcategoria, string xSetor, string xLocalizacao, string xVariavelSalaoSetor);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensSalvarMarket", ReplyAction="http://tempuri.org/ITerminal/PedidoItensSalvarMarketResponse")]
        int PedidoItensSalvarMarket(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, System.Nullable<int> xIdProduto, int xIdPedido, string xCodVendedor, string xCodigo, string xUCom, decimal xVOrig, decimal xVUnCom, decimal xQtde, string xInfAdic, string xDescProduto, string xCategoria, string xSubcategoria, string xSetor, string xLocalizacao, string xMarketCNPJ, System.Nullable<int> xMarketTp, string xMarketLoja, string xMarketReferenciaId, string xVariavelSalaoSetor);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensProcessoInicial", ReplyAction="http://tempuri.org/ITerminal/PedidoItensProcessoInicialResponse")]
        bool PedidoItensProcessoInicial(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensProcesso", ReplyAction="http://tempuri.org/ITerminal/PedidoItensProcessoResponse")]
        bool PedidoItensProcesso(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, int xIndProc);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoTransferir", ReplyAction="http://tempuri.org/ITerminal/PedidoTransferirResponse")]
        int PedidoTransferir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedidoOrigem, string xComandaDestino);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoTransferirItem", ReplyAction="http://tempuri.org/ITerminal/PedidoTransferirItemResponse")]
        int PedidoTransferirItem(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItemOrigem, string xComandaDestino);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoTransferirItemV2", ReplyAction="http://tempuri.org/ITerminal/PedidoTransferirItemV2Response")]
        int PedidoTransferirItemV2(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItemOrigem, decimal xQtde, string xComandaDestino);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoProcesso", ReplyAction="http://tempuri.org/ITerminal/PedidoProcessoResponse")]
        bool PedidoProcesso(out string xRetTexto, out int xRetNumero, string xUsuario, int xNroPedido, int xIndProc);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoLocalizarItem", ReplyAction="http://tempuri.org/ITerminal/PedidoLocalizarItemResponse")]
        int PedidoLocalizarItem(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCodigo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensCancelar", ReplyAction="http://tempuri.org/ITerminal/PedidoItensCancelarResponse")]
        bool PedidoItensCancelar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensCancelarParcial", ReplyAction="http://tempuri.org/ITerminal/PedidoItensCancelarParcialResponse")]
        bool PedidoItensCancelarParcial(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, decimal xQCom);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoBloquear", ReplyAction="http://tempuri.org/ITerminal/PedidoBloquearResponse")]
        bool PedidoBloquear(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoCancelar", ReplyAction="http://tempuri.org/ITerminal/PedidoCancelarResponse")]
        bool PedidoCancelar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoConfirmar", ReplyAction="http://tempuri.org/ITerminal/PedidoConfirmarResponse")]
        bool PedidoConfirmar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoReabrir", ReplyAction="http://tempuri.org/ITerminal/PedidoReabrirResponse")]
        bool PedidoReabrir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoReabrirPDV", ReplyAction="http://tempuri.org/ITerminal/PedidoReabrirPDVResponse")]
        bool PedidoReabrirPDV(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSolicitaFechamento", ReplyAction="http://tempuri.org/ITerminal/PedidoSolicitaFechamentoResponse")]
        bool PedidoSolicitaFechamento(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSolicitaFechamentoClientes", ReplyAction="http://tempuri.org/ITerminal/PedidoSolicitaFechamentoClientesResponse")]
        bool PedidoSolicitaFechamentoClientes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xNroPessoas);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoRetXml", ReplyAction="http://tempuri.org/ITerminal/PedidoRetXmlResponse")]
        string PedidoRetXml(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensOpcoesSalvar", ReplyAction="http://tempuri.org/ITerminal/PedidoItensOpcoesSalvarResponse")]
        int PedidoItensOpcoesSalvar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, string xDescOpcao);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensOpcoesCancelar", ReplyAction="http://tempuri.org/ITerminal/PedidoItensOpcoesCancelarResponse")]
        bool PedidoItensOpcoesCancelar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdOpcao);
       
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/EvPedidoImprimir", ReplyAction="http://tempuri.org/ITerminal/EvPedidoImprimirResponse")]
        bool EvPedidoImprimir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCaminhoImpressora, bool xCobrarCouvertGarcon);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/EvPedidoImprimirV2", ReplyAction="http://tempuri.org/ITerminal/EvPedidoImprimirV2Response")]
        bool EvPedidoImprimirV2(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCaminhoImpressora, bool xCobrarCouvertGarcon, string xTpImpressao);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retPedidoImprimir", ReplyAction="http://tempuri.org/ITerminal/retPedidoImprimirResponse")]
        string retPedidoImprimir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xQuantidadeDeColunas, bool xCobrarCouvertGarcon, string tpImpressao);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/TrataDados", ReplyAction="http://tempuri.org/ITerminal/TrataDadosResponse")]
        int TrataDados(out string xRetTexto, out int xRetNumero, out decimal xVUnCom, string xUsuario, string xTexto, int xIdPedido, string xVariavelSalaoSetor);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/TrataDadosV2", ReplyAction="http://tempuri.org/ITerminal/TrataDadosV2Response")]
        int TrataDadosV2(out string xRetTexto, out int xRetNumero, out decimal xVUnCom, string xUsuario, string xTexto, int xIdPedido, bool xAplicGarcon, bool xAplicaCouvert, string xVariavelSalaoSetor);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/AlterarServico", ReplyAction="http://tempuri.org/ITerminal/AlterarServicoResponse")]
        int AlterarServico(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, bool xAplicGarcon);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/AlterarCouvert", ReplyAction="http://tempuri.org/ITerminal/AlterarCouvertResponse")]
        int AlterarCouvert(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, bool xAplicCouvert);           

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoComanda", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoComandaResponse")]
        int LocalizarPedidoComanda(out bool xNovoPedido, out string xRetTexto, out int xRetNumero, string xUsuario, string xPedidoComanda);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoComandaAberta", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoComandaAbertaResponse")]
        int LocalizarPedidoComandaAberta(out string xRetTexto, out int xRetNumero, string xUsuario, string xPedidoComanda);
                  
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarCep", ReplyAction="http://tempuri.org/ITerminal/LocalizarCepResponse")]
        bool LocalizarCep(out string xEndereco, out string xBairro, out string xMunicipio, out string xUF, out int xCodMun, out int xCodUF, out int xRetNumero, out string xRetTexto, string xCep);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarTodasInformacoes", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarTodasInformacoesResponse")]
        bool PedidoSalvarTodasInformacoes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xDoc, string xNome, string xTelefone, string xLgr, string xNumero, string xComplemento, string xCep, string xBairro, System.Nullable<int> cMun, string xMun, string xUf, string xInfAdic, string xReferencia);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarTodasInformacoesV2", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarTodasInformacoesV2Response")]
        bool PedidoSalvarTodasInformacoesV2(out string xRetTexto, out int xRetNumero, bool xAplicGarcon, string xUsuario, int xIdPedido, string xDoc, string xNome, string xTelefone, string xLgr, string xNumero, string xComplemento, string xCep, string xBairro, System.Nullable<int> cMun, string xMun, string xUf, string xInfAdic, string xReferencia);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarTodasInformacoesV3", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarTodasInformacoesV3Response")]
        bool PedidoSalvarTodasInformacoesV3(out string xRetTexto, out int xRetNumero, bool xAplicGarcon, string xUsuario, int xIdPedido, string xDoc, string xNome, string xTelefone, string xLgr, string xNumero, string xComplemento, string xCep, string xBairro, System.Nullable<int> cMun, string xMun, string xUf, string xInfAdic, string xReferencia, string xIe);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoItensOpcoesSelecionados", ReplyAction="http://tempuri.org/ITerminal/PedidoItensOpcoesSelecionadosResponse")]
        string PedidoItensOpcoesSelecionados(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoEntregaInserir", ReplyAction="http://tempuri.org/ITerminal/PedidoEntregaInserirResponse")]
        bool PedidoEntregaInserir(out string xRetTexto, out int xRetNumero, int xIdPedido, string xIdReferencia , int xIndStatus, int xTpEntrega);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoEntregaDeletar", ReplyAction="http://tempuri.org/ITerminal/PedidoEntregaDeletarResponse")]
        bool PedidoEntregaDeletar(out string xRetTexto, out int xRetNumero, int xIdEntrega);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/PedidoSalvarEntregador", ReplyAction="http://tempuri.org/ITerminal/PedidoSalvarEntregadorResponse")]
        int PedidoSalvarEntregador(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCodEntregador);           

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarIntegracoesImportadas", ReplyAction="http://tempuri.org/ITerminal/LocalizarIntegracoesImportadasResponse")]
        int LocalizarIntegracoesImportadas(out string xRetTexto, out int xRetNumero, string xCodigoIntegracao);
 
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retConfiguracoes", ReplyAction="http://tempuri.org/ITerminal/retConfiguracoesResponse")]
        byte[] retConfiguracoes(out string xRetTexto, out int xRetNumero);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retPedidosDados", ReplyAction="http://tempuri.org/ITerminal/retPedidosDadosResponse")]
        byte[] retPedidosDados(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/evPedidoPagamento", ReplyAction="http://tempuri.org/ITerminal/evPedidoPagamentoResponse")]
        byte[] evPedidoPagamento(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retPedidoPagamento", ReplyAction="http://tempuri.org/ITerminal/retPedidoPagamentoResponse")]
        byte[] retPedidoPagamento(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/evPedidoImprimirPagamento", ReplyAction="http://tempuri.org/ITerminal/evPedidoImprimirPagamentoResponse")]
        byte[] evPedidoImprimirPagamento(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retUsuarioDados", ReplyAction="http://tempuri.org/ITerminal/retUsuarioDadosResponse")]
        byte[] retUsuarioDados(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retPedidoEntregaDados", ReplyAction="http://tempuri.org/ITerminal/retPedidoEntregaDadosResponse")]
        byte[] retPedidoEntregaDados(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/retPromocoesVigentes", ReplyAction="http://tempuri.org/ITerminal/retPromocoesVigentesResponse")]
        byte[] retPromocoesVigentes(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/RetornaEntregadores", ReplyAction="http://tempuri.org/ITerminal/RetornaEntregadoresResponse")]
        System.Data.DataTable RetornaEntregadores(out string xRetTexto, out int xRetNumero);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedido", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoResponse")]
        DataTable LocalizarPedido(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarClienteSync", ReplyAction="http://tempuri.org/ITerminal/LocalizarClienteSyncResponse")]
        DataTable LocalizarClienteSync(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarHistoricoCliente", ReplyAction="http://tempuri.org/ITerminal/LocalizarHistoricoClienteResponse")]
        DataTable LocalizarHistoricoCliente(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xTelefone);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoTable", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoTableResponse")]
        DataTable LocalizarPedidoTable(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarAbertoPedidos", ReplyAction="http://tempuri.org/ITerminal/LocalizarAbertoPedidosResponse")]
        DataTable LocalizarAbertoPedidos(out string xRetTexto, out int xRetNumero, string xUsuario);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarTodosPedidos", ReplyAction="http://tempuri.org/ITerminal/LocalizarTodosPedidosResponse")]
        DataTable LocalizarTodosPedidos(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xComanda, string xDoc, string xNome, int xQtdRegistros);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItens", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItensResponse")]
        DataTable LocalizarPedidoItens(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xIndStatus, int xIndProc);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItem", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItemResponse")]
        DataTable LocalizarPedidoItem(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarCliente", ReplyAction="http://tempuri.org/ITerminal/LocalizarClienteResponse")]
        DataTable LocalizarCliente(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoCategoria", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoCategoriaResponse")]
        DataTable LocalizarProdutoCategoria(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoSubCategoria", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoSubCategoriaResponse")]
        DataTable LocalizarProdutoSubCategoria(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubCategoria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProduto", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoResponse")]
        DataTable LocalizarProduto(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubcategoria, string xCodigo, string xDescricao, string xMarca);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/SalvarFavoritos", ReplyAction="http://tempuri.org/ITerminal/SalvarFavoritosResponse")]
        bool SalvarFavoritos(out string xRetTexto, out int xRetNumero, string xUsuario, string xCodigos);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarUsuario", ReplyAction="http://tempuri.org/ITerminal/LocalizarUsuarioResponse")]
        DataTable LocalizarUsuario(out string xRetTexto, out int xRetNumero, string xUsuario, int xCodigo, string xUsuarioTerm, string xNome, string xSenha);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItensSetores", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItensSetoresResponse")]
        DataTable LocalizarPedidoItensSetores(out string xRetTexto, out int xRetNumero, string xUsuario, string xSetores, int xIndProc);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarOpcoes", ReplyAction="http://tempuri.org/ITerminal/LocalizarOpcoesResponse")]
        DataTable LocalizarOpcoes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItensOpcoes", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItensOpcoesResponse")]
        DataTable LocalizarPedidoItensOpcoes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoEstoque", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoEstoqueResponse")]
        DataTable LocalizarProdutoEstoque(out string xRetTexto, out int xRetNumero, string xUsuario, string xCodigo);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/ListaMesas", ReplyAction="http://tempuri.org/ITerminal/ListaMesasResponse")]
        DataTable ListaMesas(out string xRetTexto, out int xRetNumero, string xUsuario);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarUltimoValorProdutoCep", ReplyAction="http://tempuri.org/ITerminal/LocalizarUltimoValorProdutoCepResponse")]
        DataTable LocalizarUltimoValorProdutoCep(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCodProduto);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoStrResponse")]
        string LocalizarPedidoStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarAbertoPedidosStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarAbertoPedidosStrResponse")]
        string LocalizarAbertoPedidosStr(out string xRetTexto, out int xRetNumero, string xUsuario);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarClienteSyncStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarClienteSyncStrResponse")]
        string LocalizarClienteSyncStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoTableStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoTableStrResponse")]
        string LocalizarPedidoTableStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarPedidoItensStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarPedidoItensStrResponse")]
        string LocalizarPedidoItensStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xIndStatus, int xIndProc);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarClienteStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarClienteStrResponse")]
        string LocalizarClienteStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoCategoriaStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoCategoriaStrResponse")]
        string LocalizarProdutoCategoriaStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITerminal/LocalizarProdutoSubCategoriaStr", ReplyAction="http://tempuri.org/ITerminal/LocalizarProdutoSubCategoriaStrResponse")]
        string LocalizarProdutoSubCategoriaStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubCategoria);
    }
}
