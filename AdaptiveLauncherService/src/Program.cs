/*
 * Entry point that either runs a one-time command-line operation or hosts AdaptiveLauncherService
 * through ServiceBase.Run. DiretorioPadrao is set from the executable's folder before anything
 * else, because every ALHelper path depends on it. Commands that act on the launcher itself load
 * AdaptiveLauncher.dll directly through carregaDll. --instanciar and --business break out of the
 * switch, as does any unrecognised option, and then fall through to ServiceBase.Run; the other
 * options return.
 */
using System;
using System.ServiceProcess;

using NLog;
using Adaptive.Launcher.Util;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using Adaptive.Services.Util;

namespace Adaptive.Launcher.Service
{
    static class Program
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        [STAThread]
        static void Main(string[] args)
        {
            bool windows = (Type.GetType("Mono.Runtime") == null);
            logger.Trace(string.Empty);

             // The handler is registered before the setup below, so failures there are recorded as
             // well.
             AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledException);

            ALHelper.DiretorioPadrao = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            logger.Debug("DiretorioPadrao=" + ALHelper.DiretorioPadrao);
            // string.Concat joins the arguments without separators: "--business" and "host" are
            // logged as "--businesshost".
            logger.Debug("Args=" + string.Concat(args));

            string operacao = args.Length != 0 ? args[0] : string.Empty;

            if (!operacao.Equals(string.Empty)){
                bool iniciarServico = false;

                switch (operacao)
                {
                    // The service worker launches this option after an update on Windows to
                    // restart the service.
                    case "--iniciar":
                         iniciarServico = true;
                         break;
                    case "--instalar":
                        AdaptiveServicesUtil.InstalaServico(ALHelper.NomeServico, ALHelper.NomeServico, true);
                        return;
                    case "--desinstalar":
                        AdaptiveServicesUtil.DesinstalaServico(ALHelper.NomeServico);
                        return;
                    // The service status is read before the arguments are checked. Exactly one
                    // extra argument is expected, split on ';' into domain, port and key.
                    // "host;8080;abc" gives dominio "host", porta 8080, chave "abc". Fewer than
                    // three parts or a non-numeric port throws inside the try, which logs the
                    // error and returns without installing.
                    case "--instanciar":
                    {
                        bool instalado;
                        bool iniciado;
                        AdaptiveServicesUtil.VerificaStatusServico(ALHelper.NomeServico, out instalado, out iniciado);
                        if (args.Length != 2)
                        {
                            string mensagem = "Comando incorreto. use AdaptiveLauncherService.exe --instanciar dominio;porta;chave";
                            Console.WriteLine(mensagem);
                            logger.Error(mensagem);
                            return;
                        }
                        // Called outside the try, so a load failure goes to the
                        // unhandled-exception handler. A null result instead fails at Acao and is
                        // caught below.
                        IAdaptiveLauncher adaptiveLauncher = carregaDll();
                        try
                        {

                            string[] partes = args[1].Split(';');
                            IDictionary<string, object> parametrosInstanciar = new Dictionary<string, object>();

                            parametrosInstanciar.Add("dominio", partes[0]);
                            parametrosInstanciar.Add("porta", Convert.ToInt32(partes[1]));
                            parametrosInstanciar.Add("chave", partes[2]);
                            adaptiveLauncher.Acao("Instanciar", parametrosInstanciar);
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                            return;
                        }
                        // Installation happens only after Acao has succeeded, and only if the
                        // service is missing.
                        if (!instalado)
                        {
                            logger.Debug("Instalando o serviço " + ALHelper.NomeServico);
                            AdaptiveServicesUtil.InstalaServico(ALHelper.NomeServico, ALHelper.NomeServico);
                        }
                        break;
                    }
                    // Same flow as --instanciar, but only the first ';' part is used, with port 0
                    // and a fixed key; any further parts are ignored.
                    case "--business":
                    {
                        bool instalado;
                        bool iniciado;
                        AdaptiveServicesUtil.VerificaStatusServico(ALHelper.NomeServico, out instalado, out iniciado);
                        if (args.Length != 2)
                        {
                            string mensagem = "Comando incorreto. use AdaptiveLauncherService.exe --business dominio";
                            Console.WriteLine(mensagem);
                            logger.Error(mensagem);
                            return;
                        }
                        IAdaptiveLauncher adaptiveLauncher = carregaDll();
                        try
                        {

                           string[] partes = args[1].Split(';');
                            IDictionary<string, object> parametrosInstanciar = new Dictionary<string, object>();

                            parametrosInstanciar.Add("dominio", partes[0]);
                            parametrosInstanciar.Add("porta", 0);
                            parametrosInstanciar.Add("chave", "RzBusiness");
                            adaptiveLauncher.Acao("Instanciar", parametrosInstanciar);
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                            return;
                        }
                        if (!instalado)
                        {
                            logger.Debug("Instalando o serviço " + ALHelper.NomeServico);
                            AdaptiveServicesUtil.InstalaServico(ALHelper.NomeServico, ALHelper.NomeServico);
                        }
                        break;
                    }
                    // FrenteDeCaixa is the default. The second argument is compared
                    // case-insensitively, and any value other than "retaguarda" or "rz" keeps the
                    // default. This option always returns after configuring.
                    case "--configurar":
                        IAdaptiveLauncher launcher = carregaDll();
                        try
                        {
                            ModoConfiguracao modoConfiguracao = ModoConfiguracao.FrenteDeCaixa;
                            if (args.Length > 1)
                            {
                                if (args[1].ToLower().Equals("retaguarda"))
                                {
                                    modoConfiguracao = ModoConfiguracao.Retaguarda;
                                }
                                else if (args[1].ToLower().Equals("rz")){
                                    modoConfiguracao = ModoConfiguracao.Rz;
                                }
                            }
                            launcher.Configura(modoConfiguracao);
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                        return;
                    // Does nothing if the service is not installed. On Windows it stops the
                    // service only if it is running and waits up to 10 seconds; a timeout throws
                    // and is not caught in this case. On Linux it delegates to
                    // AdaptiveServicesUtil.
                    case "--parar":
                        bool estaInstalado;
                        bool estaIniciado;
                        AdaptiveServicesUtil.VerificaStatusServico(ALHelper.NomeServico, out estaInstalado, out estaIniciado);
                        if (estaInstalado)
                        {
                            logger.Debug("Parando o serviço " + ALHelper.NomeServico);
                            if (windows)
                            {
                                using (ServiceController sc = new ServiceController(ALHelper.NomeServico))
                                {
                                    if (estaIniciado)
                                    {
                                        sc.Stop();
                                        sc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                                    }
                                }
                            }
                            else
                            {
                                AdaptiveServicesUtil.PararServico(ALHelper.NomeServico);
                            }
                            logger.Debug("Serviço " + ALHelper.NomeServico + " parado.");
                        }
                        return;                   
                }
                 
                // Only --iniciar reaches this block with iniciarServico set.
                try
                {
                    if (iniciarServico)
                    {
                        logger.Debug("Iniciando o serviço " + ALHelper.NomeServico);
                        if (windows)
                        {
                            using (ServiceController sc = new ServiceController(ALHelper.NomeServico))
                            {
                                // A running service is stopped and then started again, so this
                                // acts as a restart. The wait here has no timeout.
                                if (sc.Status == ServiceControllerStatus.Running)
                                {
                                    sc.Stop();
                                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                                }
                                sc.Start();
                            }
                        }
                        else
                        {
                            AdaptiveServicesUtil.IniciaServico(ALHelper.NomeServico);
                        }
                        logger.Debug("Serviço " + ALHelper.NomeServico + " iniciado.");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    return;
                }

            }

            // Reached with no arguments, after --instanciar or --business, or with an unrecognised
            // option.
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new AdaptiveLauncherService() 
			};
            ServiceBase.Run(ServicesToRun);
        }

        /// <summary>
        /// Uses the same lookup as the service: the first type implementing IAdaptiveLauncher,
        /// matched by name. It returns null when no type matches, and a failure to load the
        /// assembly propagates to the caller.
        /// </summary>
        private static IAdaptiveLauncher carregaDll()
        {
            IAdaptiveLauncher retorno = null;
            Assembly assembly = Assembly.Load("AdaptiveLauncher");
            foreach (Type type in assembly.GetTypes())
            {
                if (type.GetInterface("IAdaptiveLauncher") != null)
                {
                    retorno = (IAdaptiveLauncher)assembly.CreateInstance(type.FullName);
                    break;
                }
            }
            return retorno;
        }

        static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Appends only the message and the inner exception's message, without a stack trace or
            // separator. When there is no inner exception, ?. yields null, which concatenates as
            // empty.
            File.AppendAllText(@"C:\error.txt", ((Exception)e.ExceptionObject).Message + ((Exception)e.ExceptionObject).InnerException?.Message);
        }

    }
}
