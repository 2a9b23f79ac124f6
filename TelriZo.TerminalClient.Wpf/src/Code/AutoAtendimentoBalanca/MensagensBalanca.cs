/*
 * Fixed texts for the scale self-service flow: log prefixes passed as the first argument to
 * Log.SalvarLogDia, customer prompts for each operating mode, and status or error texts for weight
 * readings, comanda and order handling, the worker thread and printing. The type holds nothing but
 * these fields, so callers such as BalancaService and AtendimentoBalancaService read them through
 * the type name and never create an instance. Several texts embed \n to split a message over two
 * lines.
 */
namespace TelriZo.TerminalClient.Wpf.Code.AutoAtendimentoBalanca
{
    /// <summary>
    /// A struct used only to group constants and two static strings; it has no instance members, so
    /// an instance carries no data.
    /// </summary>
    public struct MensagensBalanca
    {
        /// <summary>
        /// Text that stands in for the comanda when none is linked to the attendance.
        /// </summary>
        public const string COMANDA_VAZIA = "Sem Comanda Vinculada";
        /// <summary>
        /// Each log prefix has separators on both sides so it sits between the log's own fields and
        /// the message; the thread variant differs only by the word Thread.
        /// </summary>
        public const string PREFIXO_LOG = " | AutoAtendimentoBalança | ";
        public const string PREFIXO_LOG_THREAD = " | Thread AutoAtendimentoBalança | ";


        /// <summary>
        /// Opening customer prompts, one per operating mode: the comanda variant asks for the card
        /// to be read or the attendance will be cancelled, the scale variant asks to keep the
        /// weight in place.
        /// </summary>
        public const string MENSAGEM_CLIENTE_INICIAL_COMANDA = "PASSE A COMANDA NO LEITOR PARA CONFIRMAR\n OU AGUARDE PARA CANCELAR ESSE ATENDIMENTO";
        public const string MENSAGEM_CLIENTE_INICIAL_BALANCA = "MANTENHA O PESO\n SOBRE A BALANÇA PARA FINALIZAR O ATENDIMENTO";

        public const string MENSAGEM_INICIAL = "TUDO OK! AGUARDANDO NOVAS INSTRUÇÕES :)";
        /// <summary>
        /// Declared static rather than const, so these two prompts can be reassigned at run time
        /// and every reader sees the new value.
        /// </summary>
        public static string MODO_COMANDA = "PASSE A COMANDA OU COLOQUE O PESO SOBRE A BALANÇA";
        public static string MODO_BALANCA = "PARA INICIAR COLOQUE O PRODUTO SOBRE A BALANÇA";
        public const string MENSAGEM_REMOVER_PESO = "PARA FINALIZAR, REMOVA O PESO DA BALANÇA";

        /// <summary>
        /// Some entries below repeat the same wording under different names, for example
        /// MENSAGEM_INICIAL and RETORNO_INICIO, or BALANCA_LEITURA_INSTAVEL and
        /// RETORNO_BALANCA_INSTAVEL, so editing one does not change the other.
        /// </summary>
        public const string RETORNO_SAIR = "FINALIZE OU CANCELE O ATENDIMENTO PARA PODER SAIR";
        public const string RETORNO_SOLICITACAO = "AGUARDE ENVIANDO A SOLICITAÇÃO...";
        public const string RETORNO_SOLICITACAO_EXECUTADA = "SOLICITAÇÃO EXECUTADA COM SUCESSO";
        public const string SEM_RETORNOS = "SEM RETORNOS";
        public const string RETORNO_FALHA = "FALHA AO CONFIRMAR A OPERAÇÃO";
        /// <summary>
        /// One text for each reading outcome: reading taken, zero weight, unstable, overweight,
        /// negative, or no quantity obtained.
        /// </summary>
        public const string BALANCA_LEITURA_REALIZADA = "LEITURA DO PESO REALIZADA";
        public const string BALANCA_LEITURA_ZERADA = "SEM PESO SOBRE A BALANÇA";
        public const string BALANCA_LEITURA_INSTAVEL = "AGUARDANDO A BALANÇA ESTABILIZAR";
        public const string BALANCA_LEITURA_SOBREPESO = "BALANÇA COM SOBREPESO\nVERIFIQUE O LIMITE DA BALANÇA E TENTE NOVAMENTE";
        public const string BALANCA_LEITURA_NEGATIVA = "BALANÇA COM PESO NEGATIVO\nVERIFIQUE A BALANÇA E TENTE NOVAMENTE";
        public const string BALANCA_LEITURA = "FALHA NA LEITURA DA BALANÇA\nNÃO FOI POSSIVEL OBTER A QUANTIDADE";
        /// <summary>
        /// BalancaService.ComunicarBalanca writes this same wording into its log as a separate
        /// literal, not through this constant.
        /// </summary>
        public const string BALANCA_CONFIGURACAO = "FALHA NA LEITURA DO PESO NA BALANÇA. VERIFIQUE SE A BALANÇA ESTA CONECTADA CORRETAMENTE OU ENTRE EM CONTATO COM O SUPORTE";
        public const string BALANCA_PROCESSAMENTO = "BALANÇA DESESTABILIZADA\nAGUARDE O PROCESSAMENTO E A ESTABILIZAÇÃO";
        /// <summary>
        /// Constants ending in _1 and _2 are the two lines of one comanda-mode message.
        /// </summary>
        public const string COMANDA_INICIAL_1 = "COLOQUE UM PESO SOBRE A BALANÇA";
        public const string COMANDA_INICIAL_2 = "AGUARDE O PROCESSAMENTO DA PESAGEM";
        public const string COMANDA_ENTER_IGUAL_1 = "A COMANDA JA FOI INFORMADA";
        public const string COMANDA_ENTER_IGUAL_2 = "COLOQUE O PESO SOBRE A BALANÇA";
        public const string COMANDA_FALHA_BALANCA_1 = "FALHA NA LEITURA DO PESO NA BALANÇA";
        public const string CONSULTA_PRODUTO_FALHA = "FALHA NA CONSULTA DO PRODUTO";
        public const string CONSULTA_PRODUTO_SUCESSO = "PRODUTO INSERIDO COM SUCESSO";
        public const string RETORNO_COMANDA_VAZIA = "COMANDA NÃO INFORMADA.\nPASSE A COMANDA NO LEITOR E TENTE NOVAMENTE!";
        public const string RETORNO_COMANDA = "NÃO FOI POSSIVEL ABRIR A COMANDA VERIFIQUE AS CONFIGURAÇÕES REALIZADAS NO SERVIDOR";
        public const string RETORNO_PEDIDO_ID = "ID DO PEDIDO NÃO LOCALIZADO";
        public const string RETORNO_PEDIDO_INSERCAO = "NÃO FOI POSSIVEL INSERIR O PEDIDO";
        public const string RETORNO_PEDIDO_LOCALIZANDO = "BUSCANDO O PEDIDO";
        public const string RETORNO_PEDIDO_NAO_LOCALIZADO = "NÃO FOI POSSIVEL LOCALIZAR O PEDIDO";
        public const string RETORNO_PEDIDO_LOCALIZADO = "PEDIDO LOCALIZADO COM SUCESSO";
        public const string RETORNO_PEDIDO_SUCESSO = "PEDIDO SALVO COM SUCESSO";
        public const string RETORNO_AGUARDANDO_PESO = "CONECTADO A BALANÇA";
        public const string RETORNO_MODO_OPERACAO_COMANDA_ERRO = "NÃO É POSSIVEL INSERIR A COMANDA.\nSISTEMA CONFIGURADO PARA OPERAR APENAS COM BALANÇA";
        public const string RETORNO_SEM_PESO_DESCONECTADA = "BALANCA SEM PESO!";
        public const string RETORNO_BALANCA_INSTAVEL = "AGUARDANDO A BALANÇA ESTABILIZAR";
        public const string RETORNO_INICIO = "TUDO OK! AGUARDANDO NOVAS INSTRUÇÕES :)";
        public const string RETORNO_THREAD_FALHA = "HOUVE UMA FALHA NA THREAD";
        /// <summary>
        /// Ends with " - " so text concatenated after it reads as a suffix.
        /// </summary>
        public const string RETORNO_THREAD_FINALIZACAO = "THREAD FINALIZADO COM SUCESSO - ";
        public const string RETORNO_IMPRESSAO_SUCESSO = "IMPRESSÃO REALIZADA COM SUCESSO";
        public const string RETORNO_IMPRESSAO_FALHA = "FALHA AO IMPRIMIR";

    }
}
