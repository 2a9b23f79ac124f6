/*
 * Runs a loading overlay window that slides its content grid down into view and back up, driven by
 * a small queue of show, hide and close requests. Callers use Alterar, Fechar and Encerrar, which
 * marshal onto the window's dispatcher, and each request becomes an Acao appended to ListaAcao.
 * ProcessarFila then starts whatever pending entries it reaches, in order. A hide or close queued
 * less than a second after a started show is deferred with tmrSair until that second has passed.
 * When a slide finishes, LimparProcessosAntigos prunes finished entries and reruns the queue, so
 * requests chain without callers waiting on animations.
 */
using Zenlenex_Framework.Util;
using Zenlenex_Framework.WPF.Toolkit;
using TelriZo.TerminalClient.Wpf.Code;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace TelriZo.TerminalClient.Wpf
{
    /// <summary>
    /// Interação lógica para Carregando.xam
    /// </summary>
    public partial class Carregando : Window
    {
        private const int GWL_EXSTYLE = -20;
        /// <summary>
        /// Extended window style bit that W_Activated ORs into GWL_EXSTYLE so clicks on the overlay
        /// do not make it the foreground window.
        /// </summary>
        private const int WS_EX_NOACTIVATE = 0x08000000;

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Only its nullness is read here, and it decides whether BtnSair is shown.
        /// </summary>
        private TpThread? xAcao;

        /// <summary>
        /// Requests in arrival order. Every change shown here runs on the dispatcher thread,
        /// because the public entry points go through BeginInvoke.
        /// </summary>
        private List<Acao> ListaAcao = new List<Acao>();
        public Carregando(string Mensagem, string Extensao, bool Forcar, TpThread? Acao)
        {
            Configuracoes.AlterarRenderizacao(this);

            InitializeComponent();

            TxtDescricao.Text = Mensagem;
            TxtExplicacao.Text = Extensao;

            xAcao = Acao;

            Registro_ValidarBotaoSair();

            /// Cores
            clCores.CorPadrao xCor = new clCores.CorPadrao(Configuracoes.Cor_Terminal.Hue_Primaria, Configuracoes.Cor_Terminal.Hue_Secundaria, Configuracoes.Cor_Terminal.Hue_Terciaria,
                                       Configuracoes.Cor_Terminal.Saturation_Primaria, Configuracoes.Cor_Terminal.Saturation_Secundaria, Configuracoes.Cor_Terminal.Saturation_Terciaria,
                                       Configuracoes.Cor_Terminal.Brightness_Primaria, Configuracoes.Cor_Terminal.Brightness_Secundaria, Configuracoes.Cor_Terminal.Brightness_Terciaria);
            // Applies the terminal's primary, secondary and tertiary hue, saturation and
            // brightness to the window, then separately to the cancel image.
            xCor.InicializarCores(this, xCor);
            xCor.ImageTerciaria_Loaded(ImgCancelar, null);

            // Must follow InitializeComponent, since the queued show animates GridConteudo. Forcar
            // clears earlier entries first.
            ProcessoEntrar(Forcar);

            Activated += W_Activated;
        }

        private void Registro_ValidarBotaoSair()
        {
            // Hidden by default and made visible only when a TpThread value was passed.
            BtnSair.Visibility = Visibility.Collapsed;

            if (xAcao != null)
            {
                BtnSair.Visibility = Visibility.Visible;
            }
        }

        private void W_Activated(object sender, EventArgs e)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            // ORing keeps the existing extended styles, so repeating this on every activation
            // changes nothing after the first time.
            SetWindowLong(helper.Handle, GWL_EXSTYLE, GetWindowLong(helper.Handle, GWL_EXSTYLE) | WS_EX_NOACTIVATE);
        }

        public void Alterar(string Mensagem, string Extensao, bool Forcar, TpThread? Acao)
        {
            // Asynchronous: this returns before the texts change or the show is queued.
            this.Dispatcher.BeginInvoke(new ThAlterar(Thread_Alterar), Mensagem, Extensao, Forcar, Acao);
        }
        public delegate void ThAlterar(string Mensagem, string Extensao, bool Forcar, TpThread? Acao);
        private void Thread_Alterar(string Mensagem, string Extensao, bool Forcar, TpThread? Acao)
        {
            TxtDescricao.Text = Mensagem;
            TxtExplicacao.Text = Extensao;
            xAcao = Acao;

            Registro_ValidarBotaoSair();

            ProcessoEntrar(Forcar);
        }

        public void Fechar()
        {
            // Queues an Ocultar: the grid slides out but the window stays open and can be shown
            // again with Alterar.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ProcessoSair(false);
            }));
        }
        public void Encerrar()
        {
            // Queues a Fechar, which closes the window once the slide out completes.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                ProcessoSair(true);
            }));
        }

        private void AnimacaoEntrar()
        {
            Duration xDuracao = new Duration(TimeSpan.FromSeconds(0.5));

            ThicknessAnimation tAnimacao = new ThicknessAnimation();
            tAnimacao.Duration = xDuracao;
            // Storyboards hold their end value by default, so Margin.Top reports the last animated
            // position and each slide starts where the previous one stopped.
            tAnimacao.From = new Thickness(0, GridConteudo.Margin.Top, 0, 0);

            // A fully hidden grid at -100 first slides only to -76, and tmrEntrar finishes the
            // move a second later. A grid at -50, for example mid-exit, goes straight to 0.
            if (GridConteudo.Margin.Top <= -76)
            {
                tAnimacao.To = new Thickness(0, -76, 0, 0);
            }
            else
            {
                tAnimacao.To = new Thickness(0, 0, 0, 0);
            }

            Storyboard del = new Storyboard
            {
                Duration = xDuracao,
                Children = { tAnimacao }
            };
            Storyboard.SetTarget(tAnimacao, GridConteudo);

            Storyboard.SetTargetProperty(tAnimacao, new PropertyPath(FrameworkElement.MarginProperty));

            del.Completed += AnimacaoEntrarComp;
            del.Begin();

            // The null check keeps repeated shows from stacking timers. AnimacaoSair stops and
            // clears this timer.
            if (GridConteudo.Margin.Top <= -76 && tmrEntrar == null)
            {
                tmrEntrar = new System.Windows.Threading.DispatcherTimer();

                tmrEntrar = new System.Windows.Threading.DispatcherTimer();
                tmrEntrar.Tick += TmrEntrar_Tick;
                tmrEntrar.Interval = new TimeSpan(0, 0, 0, 0, 1000);
                tmrEntrar.Start();
            }
        }
        /// <summary>
        /// Second stage of a show from hidden. It has no Completed handler, so it neither prunes
        /// nor reruns the queue.
        /// </summary>
        private void AnimacaoEntrarCompleto()
        {
            Duration xDuracao = new Duration(TimeSpan.FromSeconds(0.5));

            ThicknessAnimation tAnimacao = new ThicknessAnimation();
            tAnimacao.Duration = xDuracao;
            tAnimacao.From = new Thickness(0, GridConteudo.Margin.Top, 0, 0);

            tAnimacao.To = new Thickness(0, 0, 0, 0);

            Storyboard del = new Storyboard();
            del.Duration = xDuracao;
            del.Children.Add(tAnimacao);

            Storyboard.SetTarget(tAnimacao, GridConteudo);

            Storyboard.SetTargetProperty(tAnimacao, new PropertyPath(FrameworkElement.MarginProperty));

            del.Begin();
        }
        private void AnimacaoSair(bool xFechar)
        {
            Duration xDuracao = new Duration(TimeSpan.FromSeconds(0.5));

            ThicknessAnimation tAnimacao = new ThicknessAnimation();
            tAnimacao.Duration = xDuracao;
            tAnimacao.From = new Thickness(0, GridConteudo.Margin.Top, 0, 0);

            // Goes past -76, so the next AnimacaoEntrar takes the two-stage path.
            tAnimacao.To = new Thickness(0, -100, 0, 0);

            Storyboard del = new Storyboard();
            del.Duration = xDuracao;
            del.Children.Add(tAnimacao);

            Storyboard.SetTarget(tAnimacao, GridConteudo);

            Storyboard.SetTargetProperty(tAnimacao, new PropertyPath(FrameworkElement.MarginProperty));

            // Keeps a pending second stage from pulling the grid back into view after it has been
            // hidden.
            if (tmrEntrar != null)
            {
                tmrEntrar.Stop();
                tmrEntrar = null;
            }

            if (xFechar)
            {
                del.Completed += AnimacaoSairComp_Fechar;
            }
            else
            {
                del.Completed += AnimacaoSairComp;
            }
            del.Begin();
        }
        private void AnimacaoSairComp_Fechar(object sender, EventArgs e)
        {
            LimparProcessosAntigos();
            // Prunes before closing, because LimparProcessosAntigos reruns the queue and may start
            // entries queued during the slide.
            Close();
        }
        private void AnimacaoSairComp(object sender, EventArgs e)
        {
            LimparProcessosAntigos();
        }
        private void AnimacaoEntrarComp(object sender, EventArgs e)
        {
            LimparProcessosAntigos();
        }

        #region Controle
        private void ProcessoEntrar(bool xForcar)
        {
            if (xForcar)
            {
                // Dropping every entry also discards pending hides or closes, so a forced show is
                // not undone by an older request.
                ListaAcao.Clear();
            }

            ListaAcao.Add(new Acao(Acao.TpAcao.Abrir, DateTime.Now));

            ProcessarFila();
        }
        private void ProcessoSair(bool xFechar)
        {
            if (xFechar)
            {
                ListaAcao.Add(new Acao(Acao.TpAcao.Fechar, DateTime.Now));
            }
            else
            {
                ListaAcao.Add(new Acao(Acao.TpAcao.Ocultar, DateTime.Now));
            }

            ProcessarFila();
        }

        private void ProcessarFila()
        {
            // Holds the enqueue time of the last Abrir that was already started when the loop
            // reached it. It is the reference for the one-second minimum display.
            DateTime? dRef = null;
            foreach (Acao a in ListaAcao)
            {
                if (a.Status == 1 && a.TipoAcao == Acao.TpAcao.Abrir)
                {
                    dRef = a.DhReferencia;
                }
                else if (a.Status == 0 && a.TipoAcao == Acao.TpAcao.Abrir)
                {
                    if (tmrSair != null)
                    {
                        tmrSair.Stop();
                    }

                    a.Status = 1;

                    AnimacaoEntrar();
                }
                else if (a.Status == 0)
                {
                    if (a.TipoAcao == Acao.TpAcao.Fechar || a.TipoAcao == Acao.TpAcao.Ocultar)
                    {
                        if (dRef != null)
                        {
                            // Example: show started at t=0 and hide queued at t=300 ms gives a 700
                            // ms timer. Its tick reruns this loop, which then passes this check.
                            if (DateTime.Now.Subtract(dRef.CDate()).TotalMilliseconds < 1000)
                            {
                                try
                                {
                                    tmrSair = new System.Windows.Threading.DispatcherTimer();
                                    tmrSair.Tick += TmrSair_Tick;
                                    // Elapsed time is read again here, so the interval can come
                                    // out negative. If creating or starting the timer throws, the
                                    // exception is swallowed and the exit below runs immediately.
                                    tmrSair.Interval = new TimeSpan(0, 0, 0, 0, (1000 - DateTime.Now.Subtract(dRef.CDate()).TotalMilliseconds).CInt());
                                    tmrSair.Start();
                                    // Ends the pass so this entry and everything after it wait for
                                    // the timer.
                                    return;
                                }
                                catch { }
                            }
                        }

                        if (a.TipoAcao == Acao.TpAcao.Fechar)
                        {
                            a.Status = 1;

                            AnimacaoSair(true);
                        }
                        else if (a.TipoAcao == Acao.TpAcao.Ocultar)
                        {
                            a.Status = 1;

                            AnimacaoSair(false);
                        }
                    }
                }
            }
        }
        #endregion

        #region Timer
        private System.Windows.Threading.DispatcherTimer tmrSair;
        private System.Windows.Threading.DispatcherTimer tmrEntrar;
        /// <summary>
        /// One-shot: stops itself and reruns the queue, which either starts the deferred exit or,
        /// if the second has still not elapsed, schedules the remainder.
        /// </summary>
        private void TmrSair_Tick(object sender, EventArgs e)
        {
            (sender as System.Windows.Threading.DispatcherTimer).Stop();

            ProcessarFila();
        }
        private void TmrEntrar_Tick(object sender, EventArgs e)
        {
            tmrEntrar.Stop();
            tmrEntrar = null;

            AnimacaoEntrarCompleto();
        }
        #endregion

        /// <summary>
        /// Scans from newest to oldest and keeps the newest started Fechar or Ocultar and the
        /// newest started Abrir, whose time ProcessarFila still needs. Other started entries are
        /// removed, and pending ones always stay. Example: [Abrir✓, Ocultar✓, Abrir✓, Abrir
        /// pending] becomes [Ocultar✓, Abrir✓, Abrir pending].
        /// </summary>
        private void LimparProcessosAntigos()
        {
            // Iterates a copy so entries can be removed from ListaAcao during the scan.
            Acao[] xR = new Acao[ListaAcao.Count];
            ListaAcao.CopyTo(xR);

            Acao aPedro = null;
            Acao aFechar = null;

            for (int i = xR.Length - 1; i >= 0; i--)
            {
                if (xR[i].Status != 0 && aFechar == null)
                {
                    if (xR[i].TipoAcao == Acao.TpAcao.Fechar || xR[i].TipoAcao == Acao.TpAcao.Ocultar)
                    {
                        aFechar = xR[i];
                        continue;
                    }

                }

                if (xR[i].Status != 0 && aPedro == null && xR[i].TipoAcao == Acao.TpAcao.Abrir)
                {
                    aPedro = xR[i];
                }
                else if (xR[i].Status != 0 && xR[i] != aFechar && xR[i] != aPedro)
                {
                    ListaAcao.Remove(xR[i]);
                }
            }

            // Starts any requests that arrived while the animation was running.
            ProcessarFila();
        }

        private void BtnSair_Click(object sender, RoutedEventArgs e)
        {
            // Runs FecharProjeto on a separate thread so the click handler returns immediately.
            System.Threading.Thread xF = new System.Threading.Thread(Configuracoes.FecharProjeto);
            xF.Name = "Carregando_FecharSistema";
            xF.Priority = System.Threading.ThreadPriority.AboveNormal;
            xF.Start();
        }

        /// <summary>
        /// One queued request. Status 0 means pending and 1 means started, the only values assigned
        /// here. DhReferencia is the time it was queued.
        /// </summary>
        private class Acao
        {
            public TpAcao TipoAcao { get; set; }
            public DateTime DhReferencia { get; set; }
            public int Status { get; set; }

            public Acao(TpAcao xAcao, DateTime xDhRef)
            {
                TipoAcao = xAcao;
                DhReferencia = xDhRef;
                Status = 0;
            }

            public enum TpAcao
            {
                Abrir = 0,
                Ocultar = 1,
                Fechar = 2
            }
        }

        public enum TpThread
        {
            EnvioVendas,
            Recebimento,
            Perifericos
        }
    }
}
