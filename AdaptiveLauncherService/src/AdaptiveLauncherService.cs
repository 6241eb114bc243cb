/*
 * Service host that keeps AdaptiveLauncher.dll up to date and runs it. Start launches a worker
 * thread that loops: it waits 1800 seconds (skipped on the first pass), then backs off while
 * another process with the same name exists. Next it asks ALHelper for a download, then either
 * copies the new DLL into place (if nothing is loaded yet) or stops the launcher and triggers a
 * service restart. Finally it loads the assembly and starts the first IAdaptiveLauncher type it
 * finds. The estaRodando flag is shared between the service control calls and the worker, and
 * clearing it ends the loop within about a second. ALHelper.DiretorioPadrao has to be set before
 * Start.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using NLog;
using System.Reflection;
using Adaptive.Launcher.Util;
using EvnoLia.PelvaLio.Util;
using Adaptive.Services.Util;
using System.Diagnostics;
using System.ComponentModel;

namespace Adaptive.Launcher.Service
{
    public class AdaptiveLauncherService : ServiceBase
    {
        private Thread threadAtualizacao = null;
        /// <summary>
        /// Checked by the worker every second. It is set by Start, cleared by doStop, and also
        /// cleared by the worker itself before it triggers a restart.
        /// </summary>
        private bool estaRodando = false;
        private bool windows;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Stays non-null once the launcher DLL has been loaded. From then on, an update takes the
        /// restart path instead of copying the file in place.
        /// </summary>
        private Assembly assembly = null;
        IAdaptiveLauncher launcher = null;

        public AdaptiveLauncherService()
        {
            windows = (Type.GetType("Mono.Runtime") == null);
            this.InitializeComponent();
        }

        public void Start()
        {
            logger.Trace(string.Empty);
            try
            {
                logger.Info("Iniciando o serviço [{0}]", ServiceName);
                threadAtualizacao = new Thread(new ThreadStart(executaAtualizacaoAdaptiveLauncher));
                // Set before the thread starts, so the loop condition is already true when the
                // worker enters it.
                estaRodando = true;
                threadAtualizacao.Start();
                logger.Info("Serviço [{0}] iniciado com sucesso.", ServiceName);
            }
            catch (Exception e)
            {
                estaRodando = false;
                logger.Error(e.ToString());
            }
        }

        protected override void OnStart(string[] args)
        {
            Start();
        }

        /// <summary>
        /// Stops the hosted launcher first, then clears the flag. It does not wait for the worker,
        /// which notices the flag during its next one-second sleep.
        /// </summary>
        public void doStop()
        {
            logger.Trace(string.Empty);
            try
            {
                logger.Info("Parando o serviço [{0}].", ServiceName);
                if (launcher != null)
                {
                    launcher.Stop();
                }

                estaRodando = false;
                logger.Info("Serviço [{0}] finalizado.", ServiceName);
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
        }

        protected override void OnStop()
        {
            doStop();
        }

        /// <summary>
        /// Compares process counts by the current process name, so a second copy of this executable
        /// (for example, one started with a command-line option) counts. On error it returns false
        /// so the update goes ahead, and the finally block logs the result either way.
        /// </summary>
        private bool maisDeUmProcessoRodando()
        {
            logger.Trace(string.Empty);
            bool retorno = false;
            try
            {
                string nomeProcesso = Process.GetCurrentProcess().ProcessName;
                logger.Debug(nomeProcesso);
                retorno = (Process.GetProcessesByName(nomeProcesso).Length > 1);
                return retorno;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
            finally
            {
                logger.Info(retorno);
            }
        }

        private void executaAtualizacaoAdaptiveLauncher()
        {
            logger.Trace(string.Empty);
            // The interval is in seconds: 1800 is 30 minutes, waited out in one-second sleeps so a
            // stop is noticed quickly.
            int intervalo = 1800;
            bool primeiraExecucao = true;
            try
            {
                while (estaRodando)
                {
                    try
                    {
                        int segundosAguardados = 0;
                        logger.Debug("Aguardando Intervalo de Atualização.");
                        while ((!primeiraExecucao) && (estaRodando) && (segundosAguardados < intervalo))
                        {
                            Thread.Sleep(1000);
                            segundosAguardados++;
                        }

                        if (!estaRodando)
                        {
                            break;
                        }

                        // This continue runs before primeiraExecucao is cleared. During the first
                        // pass the check therefore repeats without waiting; on later passes the
                        // full interval is waited again.
                        if (maisDeUmProcessoRodando())
                        {
                            logger.Info("Aguardando outros módulos serem fechados.");
                            continue;
                        }

                        primeiraExecucao = false;

                        string md5Atual = string.Empty;
                        string md5Online = string.Empty;

                        if (ALHelper.RealizaDownloadAdaptiveLauncherDll(out md5Atual, out md5Online))
                        {
                            if (File.Exists(ALHelper.PathArquivoAdaptiveLauncher))
                            {
                                // If the live DLL is absent, md5Atual is empty and always differs,
                                // so the downloaded copy gets installed.
                                if (!md5Atual.Equals(md5Online))
                                {
                                    // Because the DLL is already loaded, the worker shuts its loop
                                    // down instead of copying the file. On Windows it starts this
                                    // executable with --iniciar, which Program handles by stopping
                                    // and starting the service. On Linux it restarts the unit, for
                                    // example adaptivelauncherservice.service.
                                    if (assembly != null)
                                    {
                                        estaRodando = false;
                                        launcher.Stop();
                                        if (windows)
                                        {
                                            Process.Start(Assembly.GetEntryAssembly().Location, "--iniciar");                                           
                                        }
                                        else
                                        {
                                            Process.Start("systemctl", "restart " + ALHelper.NomeServico.ToLower() + ".service");
                                        }

                                    }
                                    else
                                    {
                                        // Nothing is loaded yet, so the live DLL is replaced
                                        // directly. If the delete fails, primeiraExecucao is set
                                        // to true so the next pass retries without waiting the
                                        // interval.
                                        logger.Info("Aplicando Atualização.");
                                        try
                                        {
                                            if (File.Exists(ALHelper.PathAdaptiveLauncherAtual))
                                            {
                                                File.Delete(ALHelper.PathAdaptiveLauncherAtual);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            logger.Error("Erro ao tentar excluir AdaptiveLauncher.dll desatualizado: " + ex.Message);
                                            primeiraExecucao = true;
                                            continue;
                                        }
                                        // File.Copy is called without overwrite and throws if the
                                        // target exists, which is why the delete above must come
                                        // first.
                                        File.Copy(ALHelper.PathArquivoAdaptiveLauncher, ALHelper.PathAdaptiveLauncherAtual);
                                    }
                                }
                            }
                        }

                        // Loading happens after any replacement above, so a first start uses the
                        // fresh file. The assembly is loaded by name, not from
                        // PathAdaptiveLauncherAtual.
                        if (assembly == null && estaRodando)
                        {
                            assembly = Assembly.Load("AdaptiveLauncher");
                            foreach (Type type in assembly.GetTypes())
                            {
                                logger.Debug("type=" + type.FullName);
                                // Takes the first type that implements the interface, matched by
                                // name. If none matches, launcher stays null and Start throws into
                                // the inner catch. Since assembly is already set, later passes
                                // then skip loading.
                                if (type.GetInterface("IAdaptiveLauncher") != null)
                                {
                                    launcher = (IAdaptiveLauncher)assembly.CreateInstance(type.FullName);
                                    break;
                                }
                            }
                            launcher.Start();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error in one pass is only logged and the loop keeps going; the next
                        // pass waits the full interval.
                        logger.Error(ex.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e.ToString());
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        { 
            ServiceName = ALHelper.NomeServico;
        }

        #endregion

    }
}
