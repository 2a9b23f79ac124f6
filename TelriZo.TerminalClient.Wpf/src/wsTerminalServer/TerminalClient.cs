namespace TelriZo.TerminalClient.Wpf.wsTerminalServer {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class TerminalClient : System.ServiceModel.ClientBase<ITerminal>, ITerminal {
        
        public TerminalClient() {
        }
        
        public TerminalClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public TerminalClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TerminalClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public TerminalClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string LocalizarProdutoStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubcategoria, string xCodigo, string xDescricao, string xMarca) {
            return base.Channel.LocalizarProdutoStr(out xRetTexto, out xRetNumero, xUsuario, xCategoria, xSubcategoria, xCodigo, xDescricao, xMarca);
        }
        
        public string LocalizarPedidoItensSetoresStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xSetores, int xIndProc) {
            return base.Channel.LocalizarPedidoItensSetoresStr(out xRetTexto, out xRetNumero, xUsuario, xSetores, xIndProc);
        }
        
        public string LocalizarOpcoesStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.LocalizarOpcoesStr(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public string LocalizarPedidoItensOpcoesStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.LocalizarPedidoItensOpcoesStr(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public string LocalizarProdutoEstoqueStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCodigo) {
            return base.Channel.LocalizarProdutoEstoqueStr(out xRetTexto, out xRetNumero, xUsuario, xCodigo);
        }
        
        public string LocalizarUsuarioStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xCodigo, string xUsuarioTerm, string xNome, string xSenha) {
            return base.Channel.LocalizarUsuarioStr(out xRetTexto, out xRetNumero, xUsuario, xCodigo, xUsuarioTerm, xNome, xSenha);
        }
        
        public string ListaMesasStr(out string xRetTexto, out int xRetNumero, string xUsuario) {
            return base.Channel.ListaMesasStr(out xRetTexto, out xRetNumero, xUsuario);
        }
        
        public string retPedidoEntregaDadosXml(out string xRetTexto, out int xRetNumero, int xIdPedido, int xPedIdEntrega, string xPedIdReferencia, string xDocumento, string xNome, string xEndereco, string xData, int xIndStatus, int xTpEntrega, int xTop) {
            return base.Channel.retPedidoEntregaDadosXml(out xRetTexto, out xRetNumero, xIdPedido, xPedIdEntrega, xPedIdReferencia, xDocumento, xNome, xEndereco, xData, xIndStatus, xTpEntrega, xTop);
        }
        
        public string GerarRelatorioGestor(out string xRetTexto, out int xRetNumero, string xDominio, string xSistema, int xTpRelatorio, string xXMLFiltro) {
            return base.Channel.GerarRelatorioGestor(out xRetTexto, out xRetNumero, xDominio, xSistema, xTpRelatorio, xXMLFiltro);
        }
        
        public int RetornaStatusServico() {
            return base.Channel.RetornaStatusServico();
        }
        
        public bool LimparDadosBancoSync(out int xRetNumero, out string xRetTexto, string xSenhaWs) {
            return base.Channel.LimparDadosBancoSync(out xRetNumero, out xRetTexto, xSenhaWs);
        }
        
        public bool RetornarConfiguracoes(out int xVersaoSync, out string xMultiplicador, out int xTelaPrincipal, out string xInicialComanda, out string xCaminhoImpressora, out string xRetTexto, out int xRetNumero) {
            return base.Channel.RetornarConfiguracoes(out xVersaoSync, out xMultiplicador, out xTelaPrincipal, out xInicialComanda, out xCaminhoImpressora, out xRetTexto, out xRetNumero);
        }
        
        public int PedidoSalvar(out string xRetTexto, out int xRetNumero, string xUsuario, string xComanda) {
            return base.Channel.PedidoSalvar(out xRetTexto, out xRetNumero, xUsuario, xComanda);
        }
        
        public int PedidoSalvarV2(out string xRetTexto, out int xRetNumero, string xUsuario, string xComanda, bool xAplicGarcon) {
            return base.Channel.PedidoSalvarV2(out xRetTexto, out xRetNumero, xUsuario, xComanda, xAplicGarcon);
        }
        
        public int PedidoSalvarMesa(out string xRetTexto, out int xRetNumero, int xIdPedido, int xNroMesa) {
            return base.Channel.PedidoSalvarMesa(out xRetTexto, out xRetNumero, xIdPedido, xNroMesa);
        }
        
        public int PedidoSalvarNroCliente(out string xRetTexto, out int xRetNumero, int xIdPedido, int xNroCliente) {
            return base.Channel.PedidoSalvarNroCliente(out xRetTexto, out xRetNumero, xIdPedido, xNroCliente);
        }
        
        public int PedidoImportar(out string xRetTexto, out int xRetNumero, int xIdPedidoOrigem, int xIdPedidoDestino, string xCodVendedor) {
            return base.Channel.PedidoImportar(out xRetTexto, out xRetNumero, xIdPedidoOrigem, xIdPedidoDestino, xCodVendedor);
        }
        
        public int PedidoSalvarComanda(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xComanda) {
            return base.Channel.PedidoSalvarComanda(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xComanda);
        }
        
        public bool PedidoSalvarCliente(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xDoc, string xNome) {
            return base.Channel.PedidoSalvarCliente(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xDoc, xNome);
        }
        
        public bool PedidoSalvarInfAdic(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xInfAdic) {
            return base.Channel.PedidoSalvarInfAdic(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xInfAdic);
        }
        
        public int PedidoItensSalvar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, System.Nullable<int> xIdProduto, int xIdPedido, string xCodVendedor, string xCodigo, string xUCom, decimal xVOrig, decimal xVUnCom, decimal xQtde, string xInfAdic, string xDescProduto, string xCategoria, string xSubcategoria, string xSetor, string xLocalizacao, string xVariavelSalaoSetor) {
            return base.Channel.PedidoItensSalvar(out xRetTexto, out xRetNumero, xUsuario, xIdItem, xIdProduto, xIdPedido, xCodVendedor, xCodigo, xUCom, xVOrig, xVUnCom, xQtde, xInfAdic, xDescProduto, xCategoria, xSubcategoria, xSetor, xLocalizacao, xVariavelSalaoSetor);
        }
        
        public int PedidoItensSalvarMarket(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, System.Nullable<int> xIdProduto, int xIdPedido, string xCodVendedor, string xCodigo, string xUCom, decimal xVOrig, decimal xVUnCom, decimal xQtde, string xInfAdic, string xDescProduto, string xCategoria, string xSubcategoria, string xSetor, string xLocalizacao, string xMarketCNPJ, System.Nullable<int> xMarketTp, string xMarketLoja, string xMarketReferenciaId, string xVariavelSalaoSetor) {
            return base.Channel.PedidoItensSalvarMarket(out xRetTexto, out xRetNumero, xUsuario, xIdItem, xIdProduto, xIdPedido, xCodVendedor, xCodigo, xUCom, xVOrig, xVUnCom, xQtde, xInfAdic, xDescProduto, xCategoria, xSubcategoria, xSetor, xLocalizacao, xMarketCNPJ, xMarketTp, xMarketLoja, xMarketReferenciaId, xVariavelSalaoSetor);
        }
        
        public bool PedidoItensProcessoInicial(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.PedidoItensProcessoInicial(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public bool PedidoItensProcesso(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, int xIndProc) {
            return base.Channel.PedidoItensProcesso(out xRetTexto, out xRetNumero, xUsuario, xIdItem, xIndProc);
        }
        
        public int PedidoTransferir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedidoOrigem, string xComandaDestino) {
            return base.Channel.PedidoTransferir(out xRetTexto, out xRetNumero, xUsuario, xIdPedidoOrigem, xComandaDestino);
        }
        
        public int PedidoTransferirItem(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItemOrigem, string xComandaDestino) {
            return base.Channel.PedidoTransferirItem(out xRetTexto, out xRetNumero, xUsuario, xIdItemOrigem, xComandaDestino);
        }
        
        public int PedidoTransferirItemV2(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItemOrigem, decimal xQtde, string xComandaDestino) {
            return base.Channel.PedidoTransferirItemV2(out xRetTexto, out xRetNumero, xUsuario, xIdItemOrigem, xQtde, xComandaDestino);
        }
        
        public bool PedidoProcesso(out string xRetTexto, out int xRetNumero, string xUsuario, int xNroPedido, int xIndProc) {
            return base.Channel.PedidoProcesso(out xRetTexto, out xRetNumero, xUsuario, xNroPedido, xIndProc);
        }
        
        public int PedidoLocalizarItem(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCodigo) {
            return base.Channel.PedidoLocalizarItem(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xCodigo);
        }
        
        public bool PedidoItensCancelar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.PedidoItensCancelar(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public bool PedidoItensCancelarParcial(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, decimal xQCom) {
            return base.Channel.PedidoItensCancelarParcial(out xRetTexto, out xRetNumero, xUsuario, xIdItem, xQCom);
        }
        
        public bool PedidoBloquear(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.PedidoBloquear(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public bool PedidoCancelar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.PedidoCancelar(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public bool PedidoConfirmar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.PedidoConfirmar(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public bool PedidoReabrir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.PedidoReabrir(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }

        public bool PedidoReabrirPDV(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido)
        {
            return base.Channel.PedidoReabrirPDV(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }

        public bool PedidoSolicitaFechamento(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.PedidoSolicitaFechamento(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public bool PedidoSolicitaFechamentoClientes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xNroPessoas) {
            return base.Channel.PedidoSolicitaFechamentoClientes(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xNroPessoas);
        }

        public string PedidoRetXml(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido)
        {
            return base.Channel.PedidoRetXml(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }

        public int PedidoItensOpcoesSalvar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem, string xDescOpcao) {
            return base.Channel.PedidoItensOpcoesSalvar(out xRetTexto, out xRetNumero, xUsuario, xIdItem, xDescOpcao);
        }
        
        public bool PedidoItensOpcoesCancelar(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdOpcao) {
            return base.Channel.PedidoItensOpcoesCancelar(out xRetTexto, out xRetNumero, xUsuario, xIdOpcao);
        }
        
        public bool EvPedidoImprimir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCaminhoImpressora, bool xCobrarCouvertGarcon) {
            return base.Channel.EvPedidoImprimir(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xCaminhoImpressora, xCobrarCouvertGarcon);
        }
        
        public bool EvPedidoImprimirV2(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCaminhoImpressora, bool xCobrarCouvertGarcon, string xTpImpressao) {
            return base.Channel.EvPedidoImprimirV2(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xCaminhoImpressora, xCobrarCouvertGarcon, xTpImpressao);
        }
        
        public string retPedidoImprimir(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xQuantidadeDeColunas, bool xCobrarCouvertGarcon, string tpImpressao) {
            return base.Channel.retPedidoImprimir(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xQuantidadeDeColunas, xCobrarCouvertGarcon, tpImpressao);
        }
        
        public int TrataDados(out string xRetTexto, out int xRetNumero, out decimal xVUnCom, string xUsuario, string xTexto, int xIdPedido, string xVariavelSalaoSetor) {
            return base.Channel.TrataDados(out xRetTexto, out xRetNumero, out xVUnCom, xUsuario, xTexto, xIdPedido, xVariavelSalaoSetor);
        }
        
        public int TrataDadosV2(out string xRetTexto, out int xRetNumero, out decimal xVUnCom, string xUsuario, string xTexto, int xIdPedido, bool xAplicGarcon, bool xAplicaCouvert, string xVariavelSalaoSetor) {
            return base.Channel.TrataDadosV2(out xRetTexto, out xRetNumero, out xVUnCom, xUsuario, xTexto, xIdPedido, xAplicGarcon, xAplicaCouvert, xVariavelSalaoSetor);
        }
        
        public int AlterarServico(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, bool xAplicGarcon) {
            return base.Channel.AlterarServico(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xAplicGarcon);
        }
        
        public int AlterarCouvert(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, bool xAplicCouvert) {
            return base.Channel.AlterarCouvert(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xAplicCouvert);
        }
        
        public int LocalizarPedidoComanda(out bool xNovoPedido, out string xRetTexto, out int xRetNumero, string xUsuario, string xPedidoComanda) {
            return base.Channel.LocalizarPedidoComanda(out xNovoPedido, out xRetTexto, out xRetNumero, xUsuario, xPedidoComanda);
        }
        
        public int LocalizarPedidoComandaAberta(out string xRetTexto, out int xRetNumero, string xUsuario, string xPedidoComanda) {
            return base.Channel.LocalizarPedidoComandaAberta(out xRetTexto, out xRetNumero, xUsuario, xPedidoComanda);
        }
        
        public bool LocalizarCep(out string xEndereco, out string xBairro, out string xMunicipio, out string xUF, out int xCodMun, out int xCodUF, out int xRetNumero, out string xRetTexto, string xCep) {
            return base.Channel.LocalizarCep(out xEndereco, out xBairro, out xMunicipio, out xUF, out xCodMun, out xCodUF, out xRetNumero, out xRetTexto, xCep);
        }
        
        public bool PedidoSalvarTodasInformacoes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xDoc, string xNome, string xTelefone, string xLgr, string xNumero, string xComplemento, string xCep, string xBairro, System.Nullable<int> cMun, string xMun, string xUf, string xInfAdic, string xReferencia) {
            return base.Channel.PedidoSalvarTodasInformacoes(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xDoc, xNome, xTelefone, xLgr, xNumero, xComplemento, xCep, xBairro, cMun, xMun, xUf, xInfAdic, xReferencia);
        }
        
        public bool PedidoSalvarTodasInformacoesV2(out string xRetTexto, out int xRetNumero, bool xAplicGarcon, string xUsuario, int xIdPedido, string xDoc, string xNome, string xTelefone, string xLgr, string xNumero, string xComplemento, string xCep, string xBairro, System.Nullable<int> cMun, string xMun, string xUf, string xInfAdic, string xReferencia) {
            return base.Channel.PedidoSalvarTodasInformacoesV2(out xRetTexto, out xRetNumero, xAplicGarcon, xUsuario, xIdPedido, xDoc, xNome, xTelefone, xLgr, xNumero, xComplemento, xCep, xBairro, cMun, xMun, xUf, xInfAdic, xReferencia);
        }
        
        public bool PedidoSalvarTodasInformacoesV3(out string xRetTexto, out int xRetNumero, bool xAplicGarcon, string xUsuario, int xIdPedido, string xDoc, string xNome, string xTelefone, string xLgr, string xNumero, string xComplemento, string xCep, string xBairro, System.Nullable<int> cMun, string xMun, string xUf, string xInfAdic, string xReferencia, string xIe) {
            return base.Channel.PedidoSalvarTodasInformacoesV3(out xRetTexto, out xRetNumero, xAplicGarcon, xUsuario, xIdPedido, xDoc, xNome, xTelefone, xLgr, xNumero, xComplemento, xCep, xBairro, cMun, xMun, xUf, xInfAdic, xReferencia, xIe);
        }
        
        public string PedidoItensOpcoesSelecionados(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.PedidoItensOpcoesSelecionados(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public bool PedidoEntregaInserir(out string xRetTexto, out int xRetNumero, int xIdPedido, string xIdReferencia, int xIndStatus, int xTpEntrega) {
            return base.Channel.PedidoEntregaInserir(out xRetTexto, out xRetNumero, xIdPedido, xIdReferencia, xIndStatus, xTpEntrega);
        }
        
        public bool PedidoEntregaDeletar(out string xRetTexto, out int xRetNumero, int xIdEntrega) {
            return base.Channel.PedidoEntregaDeletar(out xRetTexto, out xRetNumero, xIdEntrega);
        }
        
        public int PedidoSalvarEntregador(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCodEntregador) {
            return base.Channel.PedidoSalvarEntregador(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xCodEntregador);
        }
        
        public int LocalizarIntegracoesImportadas(out string xRetTexto, out int xRetNumero, string xCodigoIntegracao) {
            return base.Channel.LocalizarIntegracoesImportadas(out xRetTexto, out xRetNumero, xCodigoIntegracao);
        }
        
        public byte[] retConfiguracoes(out string xRetTexto, out int xRetNumero) {
            return base.Channel.retConfiguracoes(out xRetTexto, out xRetNumero);
        }
        
        public byte[] retPedidosDados(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.retPedidosDados(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public byte[] evPedidoPagamento(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.evPedidoPagamento(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public byte[] retPedidoPagamento(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.retPedidoPagamento(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public byte[] evPedidoImprimirPagamento(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.evPedidoImprimirPagamento(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public byte[] retUsuarioDados(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.retUsuarioDados(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public byte[] retPedidoEntregaDados(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.retPedidoEntregaDados(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public byte[] retPromocoesVigentes(out string xRetTexto, out int xRetNumero, byte[] xBytesParametros) {
            return base.Channel.retPromocoesVigentes(out xRetTexto, out xRetNumero, xBytesParametros);
        }
        
        public System.Data.DataTable RetornaEntregadores(out string xRetTexto, out int xRetNumero) {
            return base.Channel.RetornaEntregadores(out xRetTexto, out xRetNumero);
        }
        
        public System.Data.DataTable LocalizarPedido(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.LocalizarPedido(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public System.Data.DataTable LocalizarClienteSync(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone) {
            return base.Channel.LocalizarClienteSync(out xRetTexto, out xRetNumero, xUsuario, xDoc, xNome, xEndereco, xTelefone);
        }
        
        public System.Data.DataTable LocalizarHistoricoCliente(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xTelefone) {
            return base.Channel.LocalizarHistoricoCliente(out xRetTexto, out xRetNumero, xUsuario, xDoc, xNome, xTelefone);
        }
        
        public System.Data.DataTable LocalizarPedidoTable(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.LocalizarPedidoTable(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public System.Data.DataTable LocalizarAbertoPedidos(out string xRetTexto, out int xRetNumero, string xUsuario) {
            return base.Channel.LocalizarAbertoPedidos(out xRetTexto, out xRetNumero, xUsuario);
        }
        
        public System.Data.DataTable LocalizarTodosPedidos(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xComanda, string xDoc, string xNome, int xQtdRegistros) {
            return base.Channel.LocalizarTodosPedidos(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xComanda, xDoc, xNome, xQtdRegistros);
        }
        
        public System.Data.DataTable LocalizarPedidoItens(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xIndStatus, int xIndProc) {
            return base.Channel.LocalizarPedidoItens(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xIndStatus, xIndProc);
        }
        
        public System.Data.DataTable LocalizarPedidoItem(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.LocalizarPedidoItem(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public System.Data.DataTable LocalizarCliente(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone) {
            return base.Channel.LocalizarCliente(out xRetTexto, out xRetNumero, xUsuario, xDoc, xNome, xEndereco, xTelefone);
        }
        
        public System.Data.DataTable LocalizarProdutoCategoria(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria) {
            return base.Channel.LocalizarProdutoCategoria(out xRetTexto, out xRetNumero, xUsuario, xCategoria);
        }
        
        public System.Data.DataTable LocalizarProdutoSubCategoria(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubCategoria) {
            return base.Channel.LocalizarProdutoSubCategoria(out xRetTexto, out xRetNumero, xUsuario, xCategoria, xSubCategoria);
        }
        
        public System.Data.DataTable LocalizarProduto(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubcategoria, string xCodigo, string xDescricao, string xMarca) {
            return base.Channel.LocalizarProduto(out xRetTexto, out xRetNumero, xUsuario, xCategoria, xSubcategoria, xCodigo, xDescricao, xMarca);
        }
        
        public bool SalvarFavoritos(out string xRetTexto, out int xRetNumero, string xUsuario, string xCodigos) {
            return base.Channel.SalvarFavoritos(out xRetTexto, out xRetNumero, xUsuario, xCodigos);
        }
        
        public System.Data.DataTable LocalizarUsuario(out string xRetTexto, out int xRetNumero, string xUsuario, int xCodigo, string xUsuarioTerm, string xNome, string xSenha) {
            return base.Channel.LocalizarUsuario(out xRetTexto, out xRetNumero, xUsuario, xCodigo, xUsuarioTerm, xNome, xSenha);
        }
        
        public System.Data.DataTable LocalizarPedidoItensSetores(out string xRetTexto, out int xRetNumero, string xUsuario, string xSetores, int xIndProc) {
            return base.Channel.LocalizarPedidoItensSetores(out xRetTexto, out xRetNumero, xUsuario, xSetores, xIndProc);
        }
        
        public System.Data.DataTable LocalizarOpcoes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.LocalizarOpcoes(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public System.Data.DataTable LocalizarPedidoItensOpcoes(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdItem) {
            return base.Channel.LocalizarPedidoItensOpcoes(out xRetTexto, out xRetNumero, xUsuario, xIdItem);
        }
        
        public System.Data.DataTable LocalizarProdutoEstoque(out string xRetTexto, out int xRetNumero, string xUsuario, string xCodigo) {
            return base.Channel.LocalizarProdutoEstoque(out xRetTexto, out xRetNumero, xUsuario, xCodigo);
        }
        
        public System.Data.DataTable ListaMesas(out string xRetTexto, out int xRetNumero, string xUsuario) {
            return base.Channel.ListaMesas(out xRetTexto, out xRetNumero, xUsuario);
        }
        
        public System.Data.DataTable LocalizarUltimoValorProdutoCep(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, string xCodProduto) {
            return base.Channel.LocalizarUltimoValorProdutoCep(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xCodProduto);
        }
        
        public string LocalizarPedidoStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.LocalizarPedidoStr(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public string LocalizarAbertoPedidosStr(out string xRetTexto, out int xRetNumero, string xUsuario) {
            return base.Channel.LocalizarAbertoPedidosStr(out xRetTexto, out xRetNumero, xUsuario);
        }
        
        public string LocalizarClienteSyncStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone) {
            return base.Channel.LocalizarClienteSyncStr(out xRetTexto, out xRetNumero, xUsuario, xDoc, xNome, xEndereco, xTelefone);
        }
        
        public string LocalizarPedidoTableStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido) {
            return base.Channel.LocalizarPedidoTableStr(out xRetTexto, out xRetNumero, xUsuario, xIdPedido);
        }
        
        public string LocalizarPedidoItensStr(out string xRetTexto, out int xRetNumero, string xUsuario, int xIdPedido, int xIndStatus, int xIndProc) {
            return base.Channel.LocalizarPedidoItensStr(out xRetTexto, out xRetNumero, xUsuario, xIdPedido, xIndStatus, xIndProc);
        }
        
        public string LocalizarClienteStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xDoc, string xNome, string xEndereco, string xTelefone) {
            return base.Channel.LocalizarClienteStr(out xRetTexto, out xRetNumero, xUsuario, xDoc, xNome, xEndereco, xTelefone);
        }
        
        public string LocalizarProdutoCategoriaStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria) {
            return base.Channel.LocalizarProdutoCategoriaStr(out xRetTexto, out xRetNumero, xUsuario, xCategoria);
        }
        
        public string LocalizarProdutoSubCategoriaStr(out string xRetTexto, out int xRetNumero, string xUsuario, string xCategoria, string xSubCategoria) {
            return base.Channel.LocalizarProdutoSubCategoriaStr(out xRetTexto, out xRetNumero, xUsuario, xCategoria, xSubCategoria);
        }
    }
}
