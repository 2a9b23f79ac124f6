/*
 * Asks the server to synchronize orders for a date range and an order status.
 * ExecutarSincronizacao reads the two date boxes and the status combo, and stops with a logged
 * message at the first invalid input. After the server accepts the request, the screen closes.
 * Closing from Hide, Escape or an accepted request goes through btnCancelarSincronizacao_Click,
 * which raises OnFechar, collapses the control and clears the fields. Keyboard handling moves
 * focus around the three inputs, and once that handling lands on the combo, Up and Down cycle its
 * selection.
 */
using TelriZo.TerminalClient.Wpf.Code;
using TelriZo.TerminalClient.Wpf.Code.Integracao;
using System;
using System.Windows;
using SeltaTix.Estrutura.Models.Enums;
using TelriZo.TerminalClient.Wpf.Properties;
using Newtonsoft.Json;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using TelriZo.TerminalClient.Wpf;
using ObvaVan.Reciever;
using SeltaTix.Shared.Util;

namespace TelriZo.TerminalClient.Wpf.Controls.Ecommerce
{
    /// <summary>
    /// Interaction logic for SincronizacaoPedidos.xaml
    /// </summary>
    public partial class PedidoSincronizacaoPedidos : UserControl
    {
        public delegate void FecharTela();

        /// <summary>
        /// Raised each time btnCancelarSincronizacao_Click runs, before the control collapses and
        /// its fields are cleared, so listeners still see the entered values.
        /// </summary>
        public event FecharTela OnFechar;

        /// <summary>
        /// Set only by FocusTela, and true when it last moved focus to the combo. It gates the Up
        /// and Down keys in UserControl_KeyDown, and focus changes made by mouse do not update it.
        /// </summary>
        private Boolean focusCbb = false;

        public PedidoSincronizacaoPedidos()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps the combo index to a status by position, so the XAML item order must match: 0
        /// Nenhum, 1 Recebido, 2 EmSeparacao, 3 EmEntrega, 4 Finalizado, 5 Cancelado. Any other
        /// index, such as -1 when nothing is selected, falls to Nenhum, which ExecutarSincronizacao
        /// rejects.
        /// </summary>
        public StatusPedidoEnum RetornaStatusPedido()
        {
            switch (cbbStatusSincronizacao.SelectedIndex)
            {
                case 0:
                    return StatusPedidoEnum.Nenhum;
                case 1:
                    return StatusPedidoEnum.Recebido;
                case 2:
                    return StatusPedidoEnum.EmSeparacao;
                case 3:
                    return StatusPedidoEnum.EmEntrega;
                case 4:
                    return StatusPedidoEnum.Finalizado;
                case 5:
                    return StatusPedidoEnum.Cancelado;
            }
            return StatusPedidoEnum.Nenhum;
        }

        public void ExecutarSincronizacao()
        {
            try
            {
                // The log entry records the id and name of the user who started the run.
                EcommerceConfiguracao.LogEcommerce($"Sincronização manual executada pelo usuário ({Configuracoes.UsuarioId}-{Configuracoes.Usuario})");
                //Start DataHora Inicial
                DateTime? DataInicial = TxtDataInicial.Text.ToDateNullable();
                // A box whose text ToDateNullable cannot turn into a date stops the run here with
                // a logged error.
                if (!DataInicial.HasValue)
                {
                    EcommerceConfiguracao.LogEcommerce($"   Erro - A data inicial esta invalida.");
                    Configuracoes.MostrarMensagem("Sincronização de Pedidos", "A data inicial esta invalida.", Mensagem.TpMensagem.Erro);
                    return;
                }
                //Start DataHora Final
                DateTime? DataFinal = TxtDataFinal.Text.ToDateNullable();
                if (!DataFinal.HasValue)
                {
                    EcommerceConfiguracao.LogEcommerce($"   Erro - A data final esta invalida.");
                    Configuracoes.MostrarMensagem("Sincronização de Pedidos", "A data Final esta invalida.", Mensagem.TpMensagem.Erro);
                    return;
                }
                EcommerceConfiguracao.LogEcommerce($"   Obtendo status do pedido selecionado para pesquisa...");
                StatusPedidoEnum StatusConsulta = RetornaStatusPedido();
                EcommerceConfiguracao.LogEcommerce($"       Status: {StatusConsulta.ToString()}");
                // Nenhum counts as no selection, so index 0, which LimparTela restores, must be
                // changed before a run can start.
                if (StatusConsulta == StatusPedidoEnum.Nenhum)
                {
                    EcommerceConfiguracao.LogEcommerce($"   O Status do pedido não foi selecionado corretamente.");
                    Configuracoes.MostrarMensagem("Sincronização de Pedidos", "O Status do pedido não foi selecionado corretamente.", Mensagem.TpMensagem.Erro);
                    return;
                }
                // The boolean from Registro_Sincronizar_Pedidos alone decides between the success
                // message and the warning. The screen stays open on the warning path.
                EcommerceConfiguracao.LogEcommerce($"   Iniciando a sincronização...");
                //Pede para o servidor executar as funções para sincronizar os pedidos 
                if (Configuracoes.ECommerce.Registro_Sincronizar_Pedidos(StatusConsulta, DataInicial.Value, DataFinal.Value))
                {
                    // Closes the screen first, which raises OnFechar and clears the inputs, and
                    // then reports success. Sender and args are null because the handler does not
                    // use them.
                    btnCancelarSincronizacao_Click(null, null); //Chama o evento do botão para cancelar a sincronização
                    EcommerceConfiguracao.LogEcommerce($"       Os pedidos estão sendo sincronizados, aguarde alguns momentos para finalizarmos a sincronização.");
                    Configuracoes.MostrarMensagem("Sincronização de Pedidos", "Os pedidos estão sendo sincronizados, aguarde alguns momentos para finalizarmos a sincronização.", Mensagem.TpMensagem.Sucesso);
                }
                else
                {
                    EcommerceConfiguracao.LogEcommerce($"       Ocorreu um problema para tentar sincronizar os pedidos.");
                    Configuracoes.MostrarMensagem("Sincronização de Pedidos", "Ocorreu um problema para tentar sincronizar os pedidos.", Mensagem.TpMensagem.Alerta);
                }
            }
            catch (Exception e)
            {
                // Exceptions from parsing, the request or closing are logged and shown as an
                // alert, and the screen stays as it was.
                EcommerceConfiguracao.LogEcommerce($"       Ocorreu um problema para tentar sincronizar os pedidos. Exception: {e.Message}");
                Configuracoes.MostrarMensagem("Sincronização de Pedidos", "Ocorreu um problema para tentar sincronizar os pedidos. \n " + $"{e.Message} ", Mensagem.TpMensagem.Alerta);
            }
        }

        /// <summary>
        /// Only makes the control visible; the fields keep whatever LimparTela or the user left in
        /// them.
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            // Hiding goes through the cancel handler, so it also raises OnFechar and clears the
            // fields.
            btnCancelarSincronizacao_Click(null, null);
        }

        public void LimparTela()
        {
            TxtDataFinal.Text = string.Empty;
            TxtDataInicial.Text = string.Empty;
            // Index 0 is Nenhum, so a status must be chosen again before the next run.
            cbbStatusSincronizacao.SelectedIndex = 0;
        }

        #region Eventos Teclado

        /// <summary>
        /// Cycles the combo through indices 0 to 5 with wraparound, the same six positions
        /// RetornaStatusPedido maps. Moving down from 5 gives 0, and moving up from 0 gives 5.
        /// </summary>
        public void FocusCbb(Boolean baixo)
        {
            if (baixo)
            {
                if (cbbStatusSincronizacao.SelectedIndex < 5)
                {

                    cbbStatusSincronizacao.SelectedIndex += 1;
                }
                else
                {
                    cbbStatusSincronizacao.SelectedIndex = 0;
                }

            }
            else
            {
                if (cbbStatusSincronizacao.SelectedIndex > 0)
                {
                    cbbStatusSincronizacao.SelectedIndex -= 1;
                }
                else
                {
                    cbbStatusSincronizacao.SelectedIndex = 5;
                }
            }
        }

        /// <summary>
        /// Moves focus around the three inputs in a ring. With direita true the order is
        /// TxtDataInicial, TxtDataFinal, combo, then back to the start; false runs the other way.
        /// If none of them has focus, true lands on TxtDataInicial and false on the combo. focusCbb
        /// becomes true exactly when the combo receives focus here.
        /// </summary>
        public void FocusTela(Boolean direita)
        {
            if (direita)
            {
                if (TxtDataInicial.IsFocused)
                {

                    focusCbb = false;
                    TxtDataFinal.Focus();
                }
                else
                {
                    if (TxtDataFinal.IsFocused)
                    {
                        focusCbb = true;
                        cbbStatusSincronizacao.Focus();
                    }
                    else
                    {
                        if (cbbStatusSincronizacao.IsFocused)
                        {
                            focusCbb = false;
                            TxtDataInicial.Focus();
                        }
                        else
                        {
                            focusCbb = false;
                            TxtDataInicial.Focus();
                        }
                    }
                }
            }
            else
            {
                if (TxtDataInicial.IsFocused)
                {
                    focusCbb = true;
                    cbbStatusSincronizacao.Focus();
                }
                else
                {
                    if (TxtDataFinal.IsFocused)
                    {
                        focusCbb = false;
                        TxtDataInicial.Focus();
                    }
                    else
                    {
                        if (cbbStatusSincronizacao.IsFocused)
                        {
                            focusCbb = false;
                            TxtDataFinal.Focus();
                        }
                        else
                        {
                            focusCbb = true;
                            cbbStatusSincronizacao.Focus();
                        }
                    }
                }

            }

        }
        #endregion

        #region Events

        /// <summary>
        /// Return runs the synchronization and Escape closes the screen. Tab and Left step focus
        /// forward in FocusTela's order, and Right steps it backward. Up and Down change the status
        /// only while focusCbb is set.
        /// </summary>
        public void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                btnSincronizarDados_Click(null, null);
            }
            else if (e.Key == Key.Escape)
            {
                btnCancelarSincronizacao_Click(null, null);
            }
            else if (e.Key == Key.Tab || e.Key == Key.Left)
            {
                FocusTela(true);
            }
            else if (e.Key == Key.Right)
            {
                FocusTela(false);
            }
            else if (focusCbb && e.Key == Key.Up)
            {
                FocusCbb(false);
            }
            else if (focusCbb && e.Key == Key.Down)
            {
                FocusCbb(true);
            }
        }

        private void btnSincronizarDados_Click(object sender, RoutedEventArgs e)
        {
            ExecutarSincronizacao();
        }

        private void btnCancelarSincronizacao_Click(object sender, RoutedEventArgs e)
        {
            // Listeners are notified before the control collapses and clears its fields.
            OnFechar?.Invoke();
            Visibility = Visibility.Collapsed;
            LimparTela();
        }

        #endregion

    }
}
