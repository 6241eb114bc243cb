/*
 * Works out the file paths and download URLs for updating AdaptiveLauncher.dll, and downloads a
 * fresh copy when the server's MD5 differs from the local copy. Setting DiretorioPadrao fills in
 * every other path, so it must be assigned before any download. The download goes into a hidden
 * AtualizacaoAL subfolder and never touches the live DLL; copying it over the live DLL is left to
 * the caller. The base URL comes from url_base.txt in DiretorioPadrao when that file exists, and
 * from the built-in constant otherwise.
 */
using System;
using System.Net;

using NLog;
using System.IO;
using System.Security.Cryptography;
using EvnoLia.PelvaLio.Util;
using System.Diagnostics;

namespace Adaptive.Launcher.Service
{
    public static class ALHelper
    {
        public const string URL_BASE_OFICIAL = "https://updates.example";
        public const string nome_servico_windows = "Adaptive Launcher Service";
        public const string nome_servico_linux = "AdaptiveLauncherService";
        /// <summary>
        /// If the Mono runtime type is present, the process is treated as Linux and gets the
        /// space-free name, which the service also uses for the systemd unit; otherwise it gets the
        /// Windows service name.
        /// </summary>
        public static string NomeServico
        {
            get
            {
                bool windows = (Type.GetType("Mono.Runtime") == null);
                return (windows) ? nome_servico_windows : nome_servico_linux;
            }
        }
        private static Logger logger = LogManager.GetCurrentClassLogger();
        static string diretorioPadrao = string.Empty;
        public static string DiretorioPadrao
        {
            get { return diretorioPadrao; }
            // The four paths stay empty until this setter runs. For example, "/opt/al" gives
            // pastaAtualizacao "/opt/al/AtualizacaoAL" and pathArquivoMD5
            // "/opt/al/AtualizacaoAL/AdaptiveLauncher.md5".
            set
            {
                diretorioPadrao = value;
                pathAdaptiveLauncherAtual = Path.Combine(DiretorioPadrao, "AdaptiveLauncher.dll");
                pastaAtualizacao = Path.Combine(diretorioPadrao, "AtualizacaoAL");
                pathArquivoMD5 = Path.Combine(pastaAtualizacao, "AdaptiveLauncher.md5");
                pathArquivoAdaptiveLauncher = Path.Combine(pastaAtualizacao, "AdaptiveLauncher.dll");
            }
        }

        static string pastaAtualizacao = string.Empty;
        static string pathArquivoMD5 = string.Empty;
        static string pathAdaptiveLauncherAtual = string.Empty;
        static string pathArquivoAdaptiveLauncher = string.Empty;

        /// <summary>
        /// This is the downloaded copy inside the update folder, not the DLL that gets loaded (see
        /// PathAdaptiveLauncherAtual).
        /// </summary>
        public static string PathArquivoAdaptiveLauncher
        {
            get { return pathArquivoAdaptiveLauncher; }
        }

        public static string PathAdaptiveLauncherAtual
        {
            get { return pathAdaptiveLauncherAtual; }
        }

        /// <summary>
        /// The override file is read again on every call, so editing it takes effect on the next
        /// check without a restart. Trim removes a trailing newline, but the base should not end in
        /// "/", because "/v2/..." is appended directly.
        /// </summary>
        private static string obtemURLBase()
        {
            string urlBase = URL_BASE_OFICIAL;
            string pathUrlBase = Path.Combine(diretorioPadrao, "url_base.txt");
            if (File.Exists(pathUrlBase))
            {
                urlBase = File.ReadAllText(pathUrlBase).Trim();
            }
            return urlBase;
        }

        private static string URLMd5()
        {
            return obtemURLBase() + "/v2/AdaptiveLauncher.md5";
        }

        private static string URLArquivo()
        {
            return obtemURLBase() + "/v2/AdaptiveLauncher.dll";
        }

        /// <summary>
        /// Returns true when the MD5 fetch succeeds, whether or not the DLL needed downloading, and
        /// false on any exception. In that case the out values may be only partly filled. md5Atual
        /// is the hash of the live DLL, or empty if it is absent; md5Online is the first line of
        /// the server's MD5 file.
        /// </summary>
        public static bool RealizaDownloadAdaptiveLauncherDll(out string md5Atual, out string md5Online)
        {
            logger.Trace(string.Empty);

            md5Atual = string.Empty;
            md5Online = string.Empty;
            try
            {
                if (!Directory.Exists(pastaAtualizacao))
                {
                    Directory.CreateDirectory(pastaAtualizacao);
                }
                DirectoryInfo dirInfo = new DirectoryInfo(pastaAtualizacao);
                dirInfo.Attributes = FileAttributes.Hidden | FileAttributes.Directory;

                // The previous MD5 file is removed first, so no hash from an earlier check is left
                // on disk if this download fails.
                if (File.Exists(pathArquivoMD5))
                {
                    File.Delete(pathArquivoMD5);
                }
                if (File.Exists(pathAdaptiveLauncherAtual))
                {
                    md5Atual = ObtemMD5Arquivo(pathAdaptiveLauncherAtual);
                }
                string md5Baixado = string.Empty;
                if (File.Exists(pathArquivoAdaptiveLauncher))
                {
                    md5Baixado = ObtemMD5Arquivo(pathArquivoAdaptiveLauncher);
                }

                using (WebClient webClient = new WebClient())
                {
                    string url = URLMd5();
                    webClient.DownloadFile(url, pathArquivoMD5);
                    // Only the first line is used. An empty file throws here, which the catch
                    // turns into false.
                    md5Online = File.ReadAllLines(pathArquivoMD5)[0];

                    // This is compared with the existing downloaded copy, not the live DLL, so a
                    // copy fetched on an earlier check is not fetched again. string.Equals is
                    // exact and case-sensitive, so the server's hex format must match the
                    // helper's.
                    if (!md5Online.Equals(md5Baixado))
                    {
                        url = URLArquivo();
                        webClient.DownloadFile(url, pathArquivoAdaptiveLauncher);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                logger.Error("Erro ao tentar realizar o Download do arquivo 'AdaptiveLauncher.dll'. " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads the whole file into memory, hashes it, and returns the hash as a hex string
        /// through the helper.
        /// </summary>
        private static string ObtemMD5Arquivo(string arquivo)
        {
            return PelvaLioHelper.ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(arquivo)));
        }
    }

}
