/*
 * Integration tests that drive the AdaptiveLauncherService executable under mono and also call
 * ALHelper and AdaptiveServicesUtil directly. One test installs, stops, starts and uninstalls a
 * systemd unit, checking the unit text and the service status after each step. Another checks the
 * usage messages and the stack traces of the instance and business commands. The last test starts
 * AdaptiveGO.exe on a free local port, which url_base.txt points at, to test when the launcher dll
 * is downloaded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using Adaptive.Launcher.Service;
using Adaptive.Services.Util;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    public class ServiceTests
    {
        private static readonly string raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
        private const string UNIDADE = "/etc/systemd/system/adaptivelauncherservice.service";

        /// <summary>
        /// Arguments are joined with single spaces and not quoted, so callers must quote values
        /// themselves. stderr is read asynchronously while stdout is read to the end, so a child
        /// that fills the stderr pipe cannot block. The result is trimmed stdout followed by raw
        /// stderr, which lets tests search exception stack traces too.
        /// </summary>
        private static string servico(params string[] args)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(raiz, "bin", "AdaptiveLauncherService.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var p = Process.Start(info))
            {
                var erros = p.StandardError.ReadToEndAsync();
                var saida = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return saida.Trim() + erros.Result;
            }
        }

        private static void estado(bool instaladoEsperado, bool iniciadoEsperado)
        {
            AdaptiveServicesUtil.VerificaStatusServico(ALHelper.nome_servico_linux, out var instalado, out var iniciado);
            Assert.Equal(instaladoEsperado, instalado);
            Assert.Equal(iniciadoEsperado, iniciado);
        }

        [Fact]
        public void InstalaParaIniciaEDesinstalaOServico()
        {
            // The steps run in a fixed order: install leaves the service running, --parar keeps it
            // installed but stopped, --iniciar starts it again, and --desinstalar removes the unit
            // file and clears both flags.
            try
            {
                servico("--instalar");
                var unidade = File.ReadAllText(UNIDADE);
                var bin = Path.Combine(raiz, "bin");
                Assert.Contains("WorkingDirectory=" + bin + "\n", unidade);
                Assert.Contains("Environment=MONO_IOMAP=all\n", unidade);
                Assert.Contains("ExecStart=/usr/bin/mono-service --no-daemon \"-d:" + bin + "\" -l:/run/adaptivelauncherservice/servico.lock \"" + Path.Combine(bin, "AdaptiveLauncherService.exe") + "\"\n", unidade);
                estado(true, true);
                servico("--parar");
                estado(true, false);
                servico("--iniciar");
                estado(true, true);
                servico("--desinstalar");
                Assert.False(File.Exists(UNIDADE));
                estado(false, false);
            }
            finally
            {
                // Cleanup uninstalls only while the unit file still exists, so a failed assertion
                // midway does not leave the service registered.
                if (File.Exists(UNIDADE))
                {
                    servico("--desinstalar");
                }
            }
        }

        [Fact]
        public void InstanciarEBusinessMostramOUsoOuEntregamAInstanciaAoLauncher()
        {
            Assert.StartsWith("Comando incorreto. use AdaptiveLauncherService.exe --instanciar dominio;porta;chave", servico("--instanciar"));
            Assert.StartsWith("Comando incorreto. use AdaptiveLauncherService.exe --business dominio", servico("--business"));
            // The value is quoted because it contains semicolons. This run is expected to reach
            // InstanciarRetaguarda, while --business must reach FormStatusAtualizacao.work without
            // passing through it.
            Assert.Contains("at Adaptive.Launcher.AdaptiveLauncher.InstanciarRetaguarda", servico("--instanciar", "\"loja01;8090;chave\""));
            var business = servico("--business", "loja01");
            Assert.Contains("at Adaptive.Launcher.FormStatusAtualizacao.work", business);
            Assert.DoesNotContain("InstanciarRetaguarda", business);
        }

        [Fact]
        public void AtualizaAdaptiveLauncherDllSoQuandoOMd5Difere()
        {
            var pasta = Path.Combine(Path.GetTempPath(), "al-" + Guid.NewGuid().ToString("N"));
            var dados = Directory.CreateDirectory(Path.Combine(pasta, "dados", "v2")).FullName;
            // Binding to port 0 yields a free port, and stopping the listener releases that port
            // for AdaptiveGO to take.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            byte[] versaoA = { 1, 2, 3 }, versaoB = { 4, 5, 6, 7 };
            Func<byte[], string> md5 = b => BitConverter.ToString(MD5.Create().ComputeHash(b)).Replace("-", "");
            // Writes the dll together with an md5 file holding the hash of md5De, so the published
            // hash can be made to disagree with the published bytes.
            Action<byte[], byte[]> publica = (dll, md5De) =>
            {
                File.WriteAllBytes(Path.Combine(dados, "AdaptiveLauncher.dll"), dll);
                File.WriteAllText(Path.Combine(dados, "AdaptiveLauncher.md5"), md5(md5De) + "\n");
            };
            File.WriteAllText(Path.Combine(pasta, "url_base.txt"), "http://127.0.0.1:" + porta);
            ALHelper.DiretorioPadrao = pasta;
            var baixado = ALHelper.PathArquivoAdaptiveLauncher;
            string md5Atual, md5Online;

            var ago = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(raiz, "bin", "AdaptiveGO.exe") + "\" \"" + Path.GetDirectoryName(dados) + "\" " + porta)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            try
            {
                // The first stdout line from AdaptiveGO counts as its ready signal, and the test
                // fails if none arrives within 30 seconds.
                var pronto = new ManualResetEventSlim();
                ago.OutputDataReceived += (s, e) => pronto.Set();
                ago.BeginOutputReadLine();
                Assert.True(pronto.Wait(TimeSpan.FromSeconds(30)));

                publica(versaoA, versaoA);
                Assert.True(ALHelper.RealizaDownloadAdaptiveLauncherDll(out md5Atual, out md5Online));
                Assert.Equal(versaoA, File.ReadAllBytes(baixado));

                // The dll changes to versaoB but the md5 file still names versaoA's hash, and the
                // earlier bytes are expected to stay.
                publica(versaoB, versaoA);
                Assert.True(ALHelper.RealizaDownloadAdaptiveLauncherDll(out md5Atual, out md5Online));
                Assert.Equal(versaoA, File.ReadAllBytes(baixado));

                // With the current dll written as versaoA and a matching versaoB hash published,
                // the new bytes are expected to arrive. The out values should report versaoA's
                // hash as current and versaoB's as online.
                File.WriteAllBytes(ALHelper.PathAdaptiveLauncherAtual, versaoA);
                publica(versaoB, versaoB);
                Assert.True(ALHelper.RealizaDownloadAdaptiveLauncherDll(out md5Atual, out md5Online));
                Assert.Equal(versaoB, File.ReadAllBytes(baixado));
                Assert.Equal(md5(versaoA), md5Atual);
                Assert.Equal(md5(versaoB), md5Online);
            }
            finally
            {
                ago.Kill();
                ago.WaitForExit();
            }
            // With the server killed, the call is expected to return false and keep the last
            // downloaded file.
            Assert.False(ALHelper.RealizaDownloadAdaptiveLauncherDll(out md5Atual, out md5Online));
            Assert.Equal(versaoB, File.ReadAllBytes(baixado));
            Directory.Delete(pasta, true);
        }
    }
}
