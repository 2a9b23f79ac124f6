/*
 * Keeps one shared instance of each freight integration in static fields, plus a list holding both
 * of them. Registro_IniciaIntegracoes creates any instance still missing and rebuilds the list.
 * Registro_RetornaInstanciaIntegracao maps an enum value to the matching static field. The lookup
 * reads the fields directly, so it returns null for a type until the init has created that
 * instance. If the init fails, the error is shown to the user in a message box and the method
 * returns false.
 */
using TelriZo.TerminalClient.Wpf.Delivery.Interno;
using TelriZo.TerminalClient.Wpf.ZappLivery;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TelriZo.TerminalClient.Wpf.Code.Integracao
{
    public static class FreteHelper
    {
        /// <summary>
        /// Every member needs a case in Registro_RetornaInstanciaIntegracao, or asking for it
        /// throws.
        /// </summary>
        public enum TpIntegracaoFrete
        {
            Interno = 0,
            ZappLivery = 1
        }

        /// <summary>
        /// Null until Registro_IniciaIntegracoes runs. After that the same instance is reused by
        /// every later init call and every lookup.
        /// </summary>
        public static ZappLivery.DeliveryZappLivery ZappLivery;
        public static DeliveryInterno DeliveryInterno;
        /// <summary>
        /// Holds ZappLivery first and then DeliveryInterno, once each, after a successful init.
        /// </summary>
        public static List<IEFrete> Fretes = new List<IEFrete>();

        /// <summary>
        /// Inicializa os registros de tabelas de todas as integrações
        /// </summary>
        /// <returns></returns>
        public static bool Registro_IniciaIntegracoes()
        {
            try
            {
                // A fresh list is made on each call, so calling the init again does not add the
                // instances twice. The null checks below keep the instances that already exist.
                Fretes = new List<IEFrete>();
                if (ZappLivery == null)
                {
                    ZappLivery = new DeliveryZappLivery();
                }

                if (DeliveryInterno == null)
                {
                    DeliveryInterno = new DeliveryInterno();
                }

                Fretes.Add(ZappLivery);
                Fretes.Add(DeliveryInterno);
            }
            catch (Exception ex)
            {
                // If a constructor throws, the list has already been replaced but nothing has been
                // added yet, so Fretes stays empty when false is returned.
                Configuracoes.MostrarMensagem("Integração Frete externo", "Erro ao iniciar integração frete externo. Detalhe: " + ex.Message, Mensagem.TpMensagem.Erro, new string[] { "Ok" }, "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Retorna a istancia unica da integração selecionada
        /// </summary>
        /// <param name="xIntegracao"></param>
        /// <returns></returns>
        public static IEFrete Registro_RetornaInstanciaIntegracao(TpIntegracaoFrete xIntegracao)
        {
            // There is no init check here, so before Registro_IniciaIntegracoes has run, both
            // known types return null instead of throwing.
            switch (xIntegracao)
            {
                case TpIntegracaoFrete.ZappLivery:
                    return ZappLivery;
                case TpIntegracaoFrete.Interno:
                    return DeliveryInterno;
                default:
                    throw new NotImplementedException("O tipo da Integração com frete externo não foi devidamente implementada");

            }
        }
    }

  
}
