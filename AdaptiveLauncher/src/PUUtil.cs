/*
 * Finds a PostgreSQL file by searching the given folder first and then the usual install roots for
 * the running platform. The first match found is written through the ref parameter.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Adaptive.Launcher
{
    public static class PUUtil
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Procura um arquivo do PostgreSQL (pg_hba.conf, pg_restore.exe) na pasta dada e nos locais
        /// de instalação do Windows e do Debian. Sem resultado, caminho fica como estava.
        /// </summary>
        public static void BuscarArquivoPostgresql(string nomeArquivo, ref string caminho, string pasta)
        {
            logger.Trace(string.Empty);
            // The Mono.Runtime type exists only under Mono, and that case takes the Linux branch.
            var windows = Type.GetType("Mono.Runtime") == null;
            var pastas = new List<string> { pasta };
            if (windows)
            {
                pastas.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PostgreSQL"));
                pastas.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "PostgreSQL"));
            }
            else
            {
                // Strips ".exe" so that "pg_restore.exe" becomes "pg_restore". Replace removes
                // every occurrence.
                nomeArquivo = nomeArquivo.Replace(".exe", "");
                pastas.Add("/etc/postgresql");
                pastas.Add("/usr/lib/postgresql");
            }
            try
            {
                // Folders are tried in list order. Empty entries and folders that do not exist are
                // skipped.
                foreach (var p in pastas.Where(p => !string.IsNullOrEmpty(p) && Directory.Exists(p)))
                {
                    // The search is recursive, and the comparison is by full path string. Between
                    // …\9.6\bin and …\12\bin the 9.6 path wins, because '9' sorts after '1'.
                    var encontrado = Directory.GetFiles(p, nomeArquivo, SearchOption.AllDirectories).OrderByDescending(a => a).FirstOrDefault();
                    if (encontrado != null)
                    {
                        caminho = encontrado;
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception such as a denied subfolder ends the whole search, and caminho keeps
                // its earlier value.
                logger.Error(ex);
            }
        }
    }
}
