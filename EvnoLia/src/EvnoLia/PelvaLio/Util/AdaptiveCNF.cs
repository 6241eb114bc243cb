/*
 * Keeps application settings as a dictionary of sections, each holding key/value strings, stored
 * in Adaptive.ini. ReadINI finds the file in a folder and falls back to Petros.ini. When neither
 * file exists, it first has GetINIFromCONFIG move the appSettings of every .exe configuration in
 * that folder into Adaptive.ini. ForceWriteINI writes the dictionary back, keeps the previous file
 * as Adaptive.ini.old, and lets one writer at a time in through the shared Lock. The overloads
 * without a folder use the entry assembly's folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.Reflection;
using System.IO;

namespace EvnoLia.PelvaLio.Util
{
    public static class AdaptiveCNF
    {
        public static object Lock = new object();

        /// <summary>
        /// Merges the appSettings of each .exe configuration into the current INI contents, then
        /// strips those settings from the configuration. A key is added only when its section lacks
        /// it, so values already in the INI file, or taken from an earlier executable, take
        /// precedence. This method calls ReadINI only when Adaptive.ini exists, and ReadINI calls
        /// back here only when it does not, so the two cannot recurse.
        /// </summary>
        public static void GetINIFromCONFIG(string pasta)
        {
            IDictionary<String, IDictionary<String, String>> CONFIG = new Dictionary<String, IDictionary<String, String>>();
            // Reads and writes the folder's own Adaptive.ini.
            if (File.Exists(Path.Combine(pasta, "Adaptive.ini")))
            {
                CONFIG = ReadINI(pasta);
            }
            foreach (string item in Directory.GetFiles(pasta))
            {
                Configuration conf = null;
                // Extensão com ou sem ponto
                if (Path.GetExtension(item).ToLower() == "exe" || Path.GetExtension(item).ToLower() == ".exe")
                {
                    // Obtém configuração do processo
                    try
                    {
                        conf = ConfigurationManager.OpenExeConfiguration(item);
                    }
                    catch (Exception)
                    {
                        // An executable whose configuration cannot be opened is skipped, and the
                        // scan of the folder goes on.
                        continue;
                    }
                    if (conf.AppSettings.Settings.Count > 0)
                    {
                        // Copia atributos para dicionário
                        String secaoPadrao = "Petros";
                        IList<String> chavesApagar = new List<String>();
                        foreach (KeyValueConfigurationElement cfgElement in conf.AppSettings.Settings)
                        {
                            String secao = secaoPadrao;
                            String chave = null;
                            // Example: "Banco.Servidor" goes to section "Banco" under key
                            // "Servidor", while "Porta" has no dot and goes to section "Petros".
                            if (cfgElement.Key.Contains("."))
                            {
                                string[] separa = cfgElement.Key.Split(new String[] { "." }, StringSplitOptions.None);
                                secao = separa[0];
                                // Everything after the first dot becomes the key.
                                chave = cfgElement.Key.Substring(secao.Length + 1);
                            }
                            else
                            {
                                chave = cfgElement.Key;
                            }
                            if (!CONFIG.ContainsKey(secao))
                            {
                                CONFIG.Add(secao, new Dictionary<String, String>());
                            }

                            if (!CONFIG[secao].ContainsKey(chave))
                            {
                                CONFIG[secao].Add(chave, cfgElement.Value);
                            }

                            // Prepara lista de chaves a serem removidas
                            chavesApagar.Add(cfgElement.Key);
                        }

                        // Remove chaves obsoletas
                        foreach (String chave in chavesApagar)
                        {
                            conf.AppSettings.Settings.Remove(chave);
                        }

                        // Grava arquivo Adaptive.ini
                        ForceWriteINI(CONFIG, pasta);
                    }
                    // save the application config file
                    conf.Save(ConfigurationSaveMode.Modified);
                }
            }
        }

        public static void ForceWriteINI(IDictionary<String, IDictionary<String, String>> CONFIG)
        {
            ForceWriteINI(CONFIG, Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
        }

        public static void ForceWriteINI(IDictionary<String, IDictionary<String, String>> CONFIG, string pastaArquivo)
        {
            try
            {
                StringBuilder texto = new StringBuilder();
                foreach (String secao in CONFIG.Keys)
                {
                    // The empty-named section that ReadINI creates for key lines before any header
                    // is not written, so such lines are lost on a read-then-write round trip.
                    if (!secao.Equals(String.Empty))
                    {
                        texto.AppendLine("[" + secao + "]");
                        foreach (String chave in CONFIG[secao].Keys)
                        {
                            // Writes "key = value" with spaces around the equals sign; ReadINI
                            // trims them again.
                            texto.AppendLine(chave + " = " + CONFIG[secao][chave]);
                        }
                        texto.AppendLine();
                    }
                }

                String caminho = Path.Combine(pastaArquivo, "Adaptive.ini");
                String caminhoOld = Path.Combine(pastaArquivo, "Adaptive.ini.old");

                // Polls every 200 ms until the lock is taken, so writers in this process write the
                // file one at a time.
                while (!System.Threading.Monitor.TryEnter(Lock))
                {
                    System.Threading.Thread.Sleep(200);
                }

                try
                {
                    // Keeps a single backup by deleting the old copy and copying the current file
                    // over it; any error in this step is ignored, so a failed backup does not stop
                    // the write.
                    if (File.Exists(caminhoOld))
                    {
                        File.Delete(caminhoOld);
                    }
                    if (File.Exists(caminho))
                    {
                        File.Copy(caminho, caminhoOld);
                    }
                }
                catch (Exception)
                {
                }

                // FileMode.Create truncates an existing file, so the new text replaces the old
                // contents entirely.
                using (FileStream stream = new FileStream(caminho, FileMode.Create))
                {
                    using (StreamWriter objStreamWriter = new StreamWriter(stream))
                    {
                        objStreamWriter.Write(texto.ToString());
                        stream.Flush(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message carries the original
                // exception's full text.
                throw new Exception("Erro ao tentar salvar arquivo de configuração. " + ex.ToString());
            }
            finally
            {
                System.Threading.Monitor.Exit(Lock);
            }
        }

        public static IDictionary<String, IDictionary<String, String>> ReadINI()
        {
            return ReadINI(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));
        }

        public static IDictionary<String, IDictionary<String, String>> ReadINI(string pastaArquivo)
        {
            String pastaLocalArquivoPetros = Path.Combine(pastaArquivo, "Petros.ini");
            String caminho = Path.Combine(pastaArquivo, "Adaptive.ini");
            // Petros.ini is used only when Adaptive.ini is absent; when both exist, Adaptive.ini
            // wins.
            if (!File.Exists(caminho) && File.Exists(pastaLocalArquivoPetros))
            {
                caminho = pastaLocalArquivoPetros;
            }

            if (!File.Exists(caminho))
            {
                // When neither file exists, the executables' configurations are migrated first; if
                // that still yields no Adaptive.ini, an empty dictionary is returned instead of an
                // error.
                GetINIFromCONFIG(pastaArquivo);
                if (!File.Exists(caminho))
                {
                    return new Dictionary<String, IDictionary<String, String>>();
                }
            }
            return ReadINI(File.ReadAllLines(caminho));
        }

        public static IDictionary<String, IDictionary<String, String>> ReadINI(String[] allLines)
        {
            try
            {
                IDictionary<String, IDictionary<String, String>> config = new Dictionary<String, IDictionary<String, String>>();
                String secao = String.Empty;
                // The empty-named section collects key lines that appear before any header, so
                // config[secao] always exists.
                config.Add(secao, new Dictionary<String, String>());
                foreach (String eachLine in allLines)
                {
                    long secaoPos = eachLine.IndexOf("[");
                    // A line counts as a header whenever a '[' comes before a ']' anywhere in it,
                    // even if it also holds '='.
                    if ((secaoPos >= 0) && (secaoPos < eachLine.IndexOf("]")))
                    {
                        // All brackets are removed and other text is kept: "[Banco]" gives
                        // "Banco", and "[]" gives the empty name, which switches back to the first
                        // section. A header seen twice reuses its dictionary.
                        secao = eachLine.Replace("[", "").Replace("]", "");
                        if (!secao.Equals(String.Empty) && !config.ContainsKey(secao))
                        {
                            config.Add(secao, new Dictionary<String, String>());
                        }
                    }
                    else if (eachLine.Contains("="))
                    {
                        String[] chaveValor = new String[2];
                        // The line is split at the first '=', so "url = a=b" gives key "url" and
                        // value "a=b". The empty char arrays make the trims strip white space. A
                        // key repeated within one section makes Add throw, which surfaces as the
                        // wrapped exception below.
                        chaveValor[0] = eachLine.Substring(0, eachLine.IndexOf("="));
                        chaveValor[1] = eachLine.Substring(eachLine.IndexOf("=") + 1);

                        config[secao].Add(chaveValor[0].TrimStart(new char[] { }).TrimEnd(new char[] { }), chaveValor[1].TrimStart(new char[] { }).TrimEnd(new char[] { }));
                    }
                }
                return config;
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao tentar ler arquivo de configuração. " + ex.ToString());
            }
        }

    }
}
