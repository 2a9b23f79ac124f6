using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TelriZo.Atualizador;

namespace Tests.Atualizador
{
    /// <summary>Runs where mono, Xvfb and xdotool are installed (.ci/run installs them); in CI it never skips.</summary>
    public sealed class MonoFactAttribute : FactAttribute
    {
        public MonoFactAttribute()
        {
            // Skips only outside CI, so on CI a missing tool fails the test instead of hiding it.
            if (Environment.GetEnvironmentVariable("CI") == null && !(File.Exists("/usr/bin/mono") && File.Exists("/usr/bin/Xvfb") && File.Exists("/usr/bin/xdotool")))
                Skip = "needs mono, Xvfb and xdotool: apt-get install mono-runtime libmono-system-windows-forms4.0-cil xvfb xdotool";
        }
    }

    /// <summary>An Xvfb display for the splash, stopped after the tests.</summary>
    public sealed class XvfbFixture : IDisposable
    {
        readonly Process xvfb;

        public XvfbFixture()
        {
            if (!File.Exists("/usr/bin/Xvfb")) return;
            // With -displayfd 1, Xvfb writes the display number it picked to stdout once it is
            // ready, so reading that line both waits for the server and yields DISPLAY (e.g. "1"
            // gives ":1").
            xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { RedirectStandardOutput = true });
            Environment.SetEnvironmentVariable("DISPLAY", ":" + xvfb.StandardOutput.ReadLine());
        }

        public void Dispose()
        {
            // Ends any splash still running before its display is killed.
            clAtualizacao.HideCarregando();
            xvfb?.Kill();
        }
    }

    public class CarregandoTests : IClassFixture<XvfbFixture>
    {
        const string Nome = "TelriZo.Carregando_Atualizador";
        static readonly DirectoryInfo Configuracao = new DirectoryInfo(AppContext.BaseDirectory).Parent;
        // The example's launcher, beside the splash in the example's output (examples/AtualizadorExemplo).
        static readonly string Launcher = Path.Combine(Configuracao.Parent.Parent.Parent.FullName, "examples/AtualizadorExemplo/bin", Configuracao.Name, "net48/carregando.sh");

        static Process Esperar(int xExceto = 0)
        {
            // Polls up to 100 times, 100 ms apart (about 10 s), checking once before the first
            // sleep; xExceto skips a splash that is being replaced.
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                foreach (var p in Process.GetProcessesByName(Nome))
                    if (p.Id != xExceto) return p;
            throw new TimeoutException(Nome + " did not start");
        }

        static string Xdotool(string xArgs)
        {
            var p = Process.Start(new ProcessStartInfo("xdotool", xArgs) { RedirectStandardOutput = true });
            // Output is read before waiting, so a full pipe cannot block xdotool.
            string xSaida = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(20000));
            return xSaida;
        }

        [MonoFact]
        public void Splash_starts_with_a_message_and_the_x_label_ends_it()
        {
            // The launcher returns while the splash keeps running, so the splash is found by name
            // afterwards.
            Process.Start(Launcher, "Atualizando-o-sistema").WaitForExit();
            // WIDTH=, HEIGHT=, X=, Y= of the mapped form; the "x" label sits at 480,18 of its 494x160.
            var xGeo = Xdotool("search --sync --name ^Carregando$ getwindowgeometry --shell").Split('\n');
            int Valor(string xChave) => int.Parse(Array.Find(xGeo, l => l.StartsWith(xChave + "=")).Substring(xChave.Length + 1));
            var xSplash = Esperar();
            // Multiplying before dividing keeps integer division from truncating 480/494 to 0;
            // e.g. X=100, WIDTH=988 gives 100+960=1060.
            Xdotool($"mousemove {Valor("X") + Valor("WIDTH") * 480 / 494} {Valor("Y") + Valor("HEIGHT") * 18 / 160} click 1");
            Assert.True(xSplash.WaitForExit(10000));
        }

        [MonoFact]
        public void ShowCarregando_replaces_the_running_splash_and_HideCarregando_ends_it()
        {
            clAtualizacao.LocalCarregando = Launcher;
            clAtualizacao.ShowCarregando("Baixando a versao 2");
            var xPrimeiro = Esperar();
            // The message's spaces show up as hyphens in the splash's arguments.
            Assert.Contains("Baixando-a-versao-2", File.ReadAllText($"/proc/{xPrimeiro.Id}/cmdline"));
            clAtualizacao.ShowCarregando("Concluindo");
            Assert.True(xPrimeiro.WaitForExit(10000));
            // The first splash may still be listed, so its id is excluded.
            var xSegundo = Esperar(xPrimeiro.Id);
            clAtualizacao.HideCarregando();
            Assert.True(xSegundo.WaitForExit(10000));
        }
    }
}
