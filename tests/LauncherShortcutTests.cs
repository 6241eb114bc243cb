/*
 * Runs the LauncherShortcut executable under mono as a child process and checks the shortcut file
 * it writes to the common desktop. It then checks that the same tool rejects a call with the wrong
 * number of arguments.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AdaptiveLauncher.Tests
{
    public class LauncherShortcutTests
    {
        /// <summary>
        /// Wraps every argument in double quotes and joins them with a quote, space and quote, so
        /// an argument containing spaces stays whole: args (/opt/al, --configurar retaguarda) give
        /// the tail "/opt/al" "--configurar retaguarda". Writes entrada as one stdin line before
        /// reading all of stdout, then waits for exit.
        /// </summary>
        private static string executa(string entrada, params string[] args)
        {
            var raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(raiz, "bin", "LauncherShortcut.exe") + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true
            };
            using (var p = Process.Start(info))
            {
                p.StandardInput.WriteLine(entrada);
                var saida = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return saida;
            }
        }

        [Fact]
        public void GravaAtalhoDoServicoERecusaContagemErradaDeArgumentos()
        {
            // A GUID in the name keeps a run from reusing an existing shortcut, and the finally
            // block deletes the file even when an assertion fails.
            var nome = "Atalho " + Guid.NewGuid().ToString("N");
            var atalho = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + "/" + nome + ".lnk";
            try
            {
                executa(string.Empty, "/opt/al", "--configurar retaguarda", nome, "/opt/al/al.ico");
                var texto = File.ReadAllText(atalho);
                Assert.Contains("Exec=\"/opt/al/AdaptiveLauncherService.exe\" --configurar retaguarda", texto);
                Assert.Contains("Path=/opt/al", texto);
                Assert.Contains("Icon=/opt/al/al.ico", texto);
            }
            finally
            {
                File.Delete(atalho);
            }
            Assert.Contains("Argumentos inválidos.", executa(string.Empty, "/opt/al", nome));
        }
    }
}
