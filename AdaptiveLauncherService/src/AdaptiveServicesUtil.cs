/*
 * Installs, removes, starts, stops and queries an operating-system service that runs the entry
 * executable, using sc.exe on Windows and otherwise a systemd unit started through mono-service.
 * Each public method catches and logs its own exceptions, so a failure never reaches the caller
 * and out values keep whatever was set before it. Every command goes through executa, which runs
 * the program without a shell and returns its exit code and combined output. NomeUnidade gives the
 * unit file name that every systemd call uses.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using NLog;

namespace Adaptive.Services.Util
{
    public static class AdaptiveServicesUtil
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private const string PASTA_SYSTEMD = "/etc/systemd/system";
        private const string MONO_SERVICE = "/usr/bin/mono-service";

        private static bool Windows
        {
            // The type Mono.Runtime exists only under Mono, so its absence selects the sc.exe
            // branch everywhere in this class.
            get { return Type.GetType("Mono.Runtime") == null; }
        }

        private static string NomeUnidade(string nome)
        {
            // Example: "Petros PDV Core" gives petros_pdv_core.service; writing, enabling,
            // querying and deleting the unit all use this same mapping, so they stay in step.
            return nome.ToLower().Replace(" ", "_") + ".service";
        }

        public static void InstalaServico(string nome, string descricao, bool iniciar = false)
        {
            logger.Trace(string.Empty);
            try
            {
                string exe = Assembly.GetEntryAssembly().Location;
                string pasta = Path.GetDirectoryName(exe);
                if (Windows)
                {
                    // sc.exe needs the space after binPath= and start=, and the escaped quotes
                    // keep an executable path containing spaces as a single argument.
                    executa("sc.exe", "create \"" + nome + "\" binPath= \"\\\"" + exe + "\\\"\" start= auto DisplayName= \"" + descricao + "\"");
                }
                else
                {
                    // The unit name without its suffix is used as RuntimeDirectory, so systemd
                    // creates /run/<name>, where mono-service is told to keep its lock file.
                    string diretorioExecucao = NomeUnidade(nome).Replace(".service", string.Empty);
                    File.WriteAllText(Path.Combine(PASTA_SYSTEMD, NomeUnidade(nome)),
                        "[Unit]\nDescription=" + descricao + "\nAfter=network.target\n\n" +
                        "[Service]\nType=simple\nWorkingDirectory=" + pasta + "\nEnvironment=MONO_IOMAP=all\n" +
                        "RuntimeDirectory=" + diretorioExecucao + "\n" +
                        "ExecStart=" + MONO_SERVICE + " --no-daemon \"-d:" + pasta + "\" -l:/run/" + diretorioExecucao + "/servico.lock \"" + exe + "\"\n\n" +
                        "[Install]\nWantedBy=multi-user.target\n");
                    // daemon-reload makes systemd read the new unit file before it is enabled; the
                    // unit is enabled for boot but is started only when iniciar is true.
                    executa("systemctl", "daemon-reload");
                    executa("systemctl", "enable " + NomeUnidade(nome));
                }
                logger.Info("Serviço [{0}] instalado.", nome);
                if (iniciar)
                {
                    IniciaServico(nome);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        public static void DesinstalaServico(string nome)
        {
            logger.Trace(string.Empty);
            try
            {
                // The service is stopped before it is deleted; a failed stop is only logged, and
                // deletion still goes ahead.
                PararServico(nome);
                if (Windows)
                {
                    executa("sc.exe", "delete \"" + nome + "\"");
                }
                else
                {
                    executa("systemctl", "disable " + NomeUnidade(nome));
                    File.Delete(Path.Combine(PASTA_SYSTEMD, NomeUnidade(nome)));
                    executa("systemctl", "daemon-reload");
                }
                logger.Info("Serviço [{0}] desinstalado.", nome);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        public static void VerificaStatusServico(string nome, out bool instalado, out bool iniciado)
        {
            logger.Trace(string.Empty);
            instalado = false;
            iniciado = false;
            try
            {
                string saida;
                if (Windows)
                {
                    // A zero exit code from sc query counts as installed, and RUNNING in its
                    // output counts as started.
                    instalado = executa("sc.exe", "query \"" + nome + "\"", out saida) == 0;
                    iniciado = instalado && saida.Contains("RUNNING");
                }
                else if (File.Exists(Path.Combine(PASTA_SYSTEMD, NomeUnidade(nome))))
                {
                    // On Linux the presence of the unit file alone counts as installed; the exit
                    // code of systemctl status is ignored, and only its output is searched for the
                    // running state.
                    instalado = true;
                    executa("systemctl", "status " + NomeUnidade(nome), out saida);
                    iniciado = saida.Contains("Active: active (running)");
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            logger.Debug("Serviço [{0}]: instalado={1} iniciado={2}", nome, instalado, iniciado);
        }

        public static void IniciaServico(string nome)
        {
            logger.Trace(string.Empty);
            controla(nome, "start", "iniciado");
        }

        public static void PararServico(string nome)
        {
            logger.Trace(string.Empty);
            controla(nome, "stop", "parado");
        }

        private static void controla(string nome, string verbo, string estado)
        {
            try
            {
                // Example: IniciaServico("X") runs sc.exe start "X" on Windows and systemctl start
                // x.service elsewhere; the new state is logged only on a zero exit code.
                if (executa(Windows ? "sc.exe" : "systemctl", verbo + " " + (Windows ? "\"" + nome + "\"" : NomeUnidade(nome))) == 0)
                {
                    logger.Info("Serviço [{0}] {1}.", nome, estado);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private static int executa(string programa, string argumentos)
        {
            string saida;
            int codigo = executa(programa, argumentos, out saida);
            if (codigo != 0)
            {
                logger.Warn("{0} {1} terminou com código {2}: {3}", programa, argumentos, codigo, saida.Trim());
            }
            return codigo;
        }

        private static int executa(string programa, string argumentos, out string saida)
        {
            logger.Debug(programa + " " + argumentos);
            ProcessStartInfo info = new ProcessStartInfo(programa, argumentos);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process processo = Process.Start(info))
            {
                // stderr is drained asynchronously while stdout is read to the end, so neither
                // redirected pipe can fill up and block the child process.
                var erro = processo.StandardError.ReadToEndAsync();
                saida = processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
                saida += erro.Result;
                return processo.ExitCode;
            }
        }
    }
}
