/*
 * Runs two background timers for an e-commerce session: a store thread that calls
 * Registro_AbrirLoja after each wait, and a token thread that renews the access token when it
 * expires. Each keeps its Thread in a static field and, while waiting, checks that field every 100
 * ms, returning as soon as it is null. The starters do nothing while their field already holds a
 * thread. Registro_PararThreadSession aborts both threads and sets ThreadParalisada, which stops
 * the store thread's restart and the token retry.
 */
using static TelriZo.TerminalClient.Wpf.Code.Configuracoes;
using TelriZo.TerminalClient.Wpf.Code.Integracao;
using SeltaTix.Estrutura.Models.InterfaceModels;
using System;
using System.Threading;

namespace TelriZo.TerminalClient.Wpf.Controls.Ecommerce
{
    public static class EcommerceThreadsSession
    {
        private static Thread ThreadAgendamentoLoja;

        private static Thread ThreadAgendamentoToken;

        /// <summary>
        /// Set only by Registro_PararThreadSession and never reset here, so after a session stop
        /// the restart and retry paths stay off.
        /// </summary>
        private static bool ThreadParalisada;

        /// <summary>
        /// Exceptions from Abort are swallowed, so the fields are still cleared and the flag set.
        /// </summary>
        public static void Registro_PararThreadSession()
        {
            try
            {
                if (ThreadAgendamentoLoja != null)
                {
                    ThreadAgendamentoLoja.Abort();
                }

                if (ThreadAgendamentoToken != null)
                {
                    ThreadAgendamentoToken.Abort();
                }
            }
            catch (Exception)
            {
            }

            ThreadAgendamentoLoja = null;
            ThreadAgendamentoToken = null;

            ThreadParalisada = true;
        }

        /// <summary>
        /// Stops only the token timer: nulling the field makes its waiting loop return at the next
        /// 100 ms check, which the 200 ms sleep allows for. ThreadParalisada is left as it is.
        /// </summary>
        public static void Registro_PararThreadToken()
        {
            try
            {
                if (ThreadAgendamentoToken != null)
                {
                    ThreadAgendamentoToken = null;
                    Thread.Sleep(200);
                }
            }
            catch (Exception e)
            {
                EcommerceConfiguracao.LogEcommerce(e, "Registro_PararThreadToken");
            }

            ThreadAgendamentoToken = null;

            EcommerceConfiguracao.LogEcommerce("Registro_PararThreadToken Status:Parada");
        }

        /// <summary>
        /// Repeats indefinitely: waits the 10-minute interval, calls Registro_AbrirLoja until it
        /// succeeds, then waits again.
        /// </summary>
        public static void Registro_Func_Thread_Loja()
        {
            if (ThreadAgendamentoLoja == null)
            {
                ThreadAgendamentoLoja = new Thread(() =>
                {
                    try
                    {
                        int tentativasNoEnvio = 0;

                        // 600000 ms / 100 gives 6000 sleeps of 100 ms, so clearing the field ends
                        // the wait within about 100 ms.
                        var metadeTime = ControllerEcommerceThreads.TimeThreadAgendamentoAbrirLoja / 100;
                        while (ThreadAgendamentoLoja != null)
                        {
                            for (int i = 0; i < metadeTime; i++)
                            {
                                Thread.Sleep(100);
                                if (ThreadAgendamentoLoja == null)
                                    return;
                            }

                            // Leaves only on success; clearing the field does not end these
                            // retries, which wait 20 s apart.
                            while (true)
                            {
                                try
                                {
                                    // If LojaServico.Id has no value, .Value throws
                                    // InvalidOperationException, which the catch below counts as a
                                    // failed attempt.
                                    TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.IntegracaoEcommerce.LojaService.Registro_AbrirLoja(TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.LojaServico.Id.Value);
                                    tentativasNoEnvio = 0;
                                    break;
                                }
                                catch (Exception e)
                                {
                                    tentativasNoEnvio++;
                                    EcommerceConfiguracao.LogEcommerce(e, $"2 Registro_Func_Thread_Loja(Registro_AbrirLoja | ECommerce.LojaServico.id: {TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.LojaServico?.Id})");
                                    Thread.Sleep(TimeSpan.FromSeconds(20));

                                    // After the sixth failure in a row, roughly 2 minutes of 20 s
                                    // waits, a new token is requested and the count starts again
                                    // from 0.
                                    if (tentativasNoEnvio >= 6)
                                    {
                                        try
                                        {
                                            TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.IntegracaoEcommerce.Registro_GerarToken(null);
                                        }
                                        catch (Exception)
                                        {
                                            EcommerceConfiguracao.LogEcommerce(e, "3 Registro_Func_Thread_Loja(Registro_GerarToken)");
                                        }

                                        tentativasNoEnvio = 0;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        EcommerceConfiguracao.LogEcommerce(e, "1 Registro_Func_Thread_Loja");
                    }

                    // Reached after an exception, or when the outer while finds the field null;
                    // the return inside the wait skips it. Unless the session was stopped, the
                    // field is cleared if it still points to this thread, and a new store thread
                    // is started.
                    if (!ThreadParalisada)
                    {
                        if (ThreadAgendamentoLoja == Thread.CurrentThread)
                            ThreadAgendamentoLoja = null;
                        Registro_Func_Thread_Loja();
                    }
                });

                ThreadAgendamentoLoja.Name = "ThreadTimerLojaAberta";
                ThreadAgendamentoLoja.Start();
            }
        }

        /// <summary>
        /// Waits the given span once, calls Registro_AbrirLoja until it succeeds, then hands over
        /// to the 10-minute cycle above. Unlike that cycle, it never requests a new token and does
        /// not check ThreadParalisada.
        /// </summary>
        public static void Registro_Func_Thread_Loja(TimeSpan time)
        {
            if (ThreadAgendamentoLoja == null)
            {
                ThreadAgendamentoLoja = new Thread(() =>
                {
                    try
                    {
                        // Kept as a double, so the loop runs the rounded-up count: 150 ms gives
                        // 1.5, so i runs 0 and 1, which is two sleeps or 200 ms.
                        var metadeTime = time.TotalMilliseconds / 100;
                        while (ThreadAgendamentoLoja != null)
                        {
                            for (int i = 0; i < metadeTime; i++)
                            {
                                Thread.Sleep(100);
                                if (ThreadAgendamentoLoja == null)
                                    return;
                            }

                            while (true)
                            {
                                try
                                {
                                    TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.IntegracaoEcommerce.LojaService.Registro_AbrirLoja(TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.LojaServico.Id.Value);
                                    break;
                                }
                                catch (Exception e)
                                {
                                    EcommerceConfiguracao.LogEcommerce(e, "2 Registro_Func_Thread_Loja");
                                    Thread.Sleep(TimeSpan.FromSeconds(20));
                                }
                            }

                            // The field is cleared first so the parameterless starter's null check
                            // passes and a new thread takes over; this thread then ends.
                            ThreadAgendamentoLoja = null;
                            Registro_Func_Thread_Loja();
                            return;
                        }

                        // Logged only when the field was found null at the loop check.
                        EcommerceConfiguracao.LogEcommerce("Registro_Func_Thread_Loja Stituação: Parada");
                    }
                    catch (Exception e)
                    {
                        EcommerceConfiguracao.LogEcommerce(e, "1 Registro_Func_Thread_Loja");
                    }
                });

                ThreadAgendamentoLoja.Start();
            }
        }

        /// <summary>
        /// A null token means the saved one is reloaded; the field is cleared, and the 100 ms sleep
        /// lets an old waiting thread see the null and return before a new one starts.
        /// </summary>
        public static void Registro_Func_Thread_Token(ITokenZenlenex token)
        {
            if (token == null)
            {
                token = TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.Registro_Ler_Token();
                ThreadAgendamentoToken = null;
                Thread.Sleep(100);
            }

            if (ThreadAgendamentoToken == null)
            {
                // The wait runs to the expiry, by local time. An expired token gives no wait, so
                // the thread renews it at once.
                if (token != null)
                {
                    ThreadAgendamentoToken = new Thread(() =>
                    {

                        try
                        {
                            // Steps of 100 ms: 3 minutes left gives 180000 / 100 = 1800 steps.
                            var time = (token.ExpirationDate - DateTime.Now).TotalMilliseconds / 100;

                            try
                            {
                                for (int i = 0; i < time; i++)
                                {
                                    Thread.Sleep(100);

                                    if (ThreadAgendamentoToken == null)
                                        return;
                                }

                                // On success this thread ends; no new token timer is started in
                                // this method.
                                TelriZo.TerminalClient.Wpf.Code.Configuracoes.ECommerce.IntegracaoEcommerce.Registro_GerarToken(null);
                                EcommerceConfiguracao.LogEcommerce("Registro_Func_Thread_Token ToKen gerado");

                                return;
                            }
                            catch (Exception e)
                            {
                                EcommerceConfiguracao.LogEcommerce(e, "Registro_Func_Thread_Token");
                                Thread.Sleep(TimeSpan.FromSeconds(20));
                            }

                            // A failed renewal waits 20 s, reloads the saved token and tries again,
                            // unless the session was stopped.
                            if (!ThreadParalisada)
                            {
                                // The retry goes through the public starter with a null token,
                                // which clears the field so that a new thread, when a saved token
                                // is found, can replace this one.
                                Registro_Func_Thread_Token(null);
                            }
                        }
                        catch (Exception e)
                        {
                            EcommerceConfiguracao.LogEcommerce(e, "1 Registro_Func_Thread_Loja");
                        }

                    });

                    ThreadAgendamentoToken.Start();
                }
            }
        }
    }
}
