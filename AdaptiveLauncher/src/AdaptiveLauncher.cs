/*
 * Keeps a local point-of-sale installation and its back-office instances up to date, and watches
 * the local PostgreSQL server. Start launches two threads that share the estaRodando stop flag.
 * The update thread refreshes installation data from the remote API and syncs the hidden
 * ArquivosVersao staging folder against the remote Arquivos.md5 manifest. When the schedule, idle
 * time and version rules allow, it stops services, installs the staged files, rewrites the
 * encrypted config and restarts services. The monitoring thread restarts stopped services every
 * minute, detects trust authentication and records changes in a checksummed audit table. Several
 * entry points reassign the shared path fields, so pathArquivosMD5 always points at whatever its
 * last caller set.
 */
using EvnoLia.PelvaLio.Util;
using Adaptive.Launcher.Util;
using Devart.Data.PostgreSql;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using NLog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static EvnoLia.PelvaLio.Util.PelvaLioHelper;

namespace Adaptive.Launcher
{
    /// <summary>
    /// One stateful object serves the forms and the background worker threads. The path fields and
    /// the progress callback belong to the instance and are reassigned by many methods, so a method
    /// called from a form and one running on a worker thread see each other's changes.
    /// </summary>
    public class AdaptiveLauncher : IAdaptiveLauncher
    {
        /// <summary>
        /// Folder of the entry assembly. ExecutaUpdatePista, executaAtualizacao and the Instanciar
        /// methods set it before deriving the other paths from it; verificaArquivosLocais reads it
        /// to find sibling instance folders.
        /// </summary>
        private string diretorioAtual = string.Empty;
        /// <summary>
        /// Staging folder for the downloaded version. obtemProfile, instalaArquivosVersao and
        /// ObtemServicosProfileVersao read files from it, so it must be set before they run.
        /// </summary>
        private string diretorioVersao = string.Empty;
        private string diretorioVersaoDescompactado = string.Empty;
        /// <summary>
        /// Path of the manifest last downloaded or read. downloadArquivo writes the remote
        /// Arquivos.md5 into this path's folder. ObtemArquivosMd5 repoints it to the temp folder
        /// and the Instanciar methods repoint it to product folders, so each caller sets it again
        /// before relying on it.
        /// </summary>
        private string pathArquivosMD5 = string.Empty;
        /// <summary>
        /// True unless the Mono runtime type can be loaded. The whole file uses it to choose
        /// between Windows and Linux for separators, services, idle time and the certificate step.
        /// </summary>
        public bool SOWindows
        {
            get
            {
                return Type.GetType("Mono.Runtime") == null;
            }
        }
        /// <summary>
        /// Runs only on non-Windows systems. It writes the embedded certificate resource into the
        /// system CA folder and refreshes the trust store, but only when the target file is
        /// missing, so a changed resource is not reinstalled over an existing file. Any error is
        /// logged and swallowed, so Start goes on either way.
        /// </summary>
        private void instalaCertificado()
        {
            logger.Trace(string.Empty);
            if (SOWindows)
                return;
            try
            {
                string diretorio = "/usr/local/share/ca-certificates/tstpetros";
                if (!Directory.Exists(diretorio))
                {
                    Directory.CreateDirectory(diretorio);
                    logger.Debug("Diretório " + diretorio + " criado.");
                }
                string arquivo = "certificado_ago.crt";
                if (!File.Exists(Path.Combine(diretorio, arquivo)))
                {
                    // The resource is read as UTF-8 text and written back out as text, so the
                    // embedded certificate must be a text-encoded file.
                    using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("PetrosUpdate." + arquivo), Encoding.UTF8))
                    {
                        using (FileStream file = new FileStream(Path.Combine(diretorio, arquivo), FileMode.Create))
                        {
                            using (StreamWriter writer = new StreamWriter(file))
                            {
                                writer.Write(reader.ReadToEnd());
                            }
                        }
                    }
                    logger.Debug("Certificado " + diretorio + " criado.");
                    // Makes the system pick up the new file. The call blocks until the tool exits,
                    // so Start waits for it before the threads are created.
                    Process.Start("update-ca-certificates").WaitForExit();
                    logger.Debug("Certificado " + diretorio + " instalado.");
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        /// <summary>
        /// The certificate step runs first and synchronously. estaRodando is set before either
        /// thread starts, so neither loop sees a false flag and exits at once.
        /// </summary>
        public void Start()
        {
            instalaCertificado();
            threadAtualizacao = new Thread(executaAtualizacao);
            threadMonitoramento = new Thread(executaMonitoramento);
            estaRodando = true;
            threadAtualizacao.Start();
            threadMonitoramento.Start();
        }
        /// <summary>
        /// Clears estaRodando and waits for both threads. The loops check the flag between
        /// one-second sleeps, between files and inside download chunks, so Join returns once the
        /// step in progress reaches such a check.
        /// </summary>
        public void Stop()
        {
            logger.Trace(string.Empty);
            logger.Debug("estaRodando=" + estaRodando.ToString());
            logger.Debug("executandoAtualizacao=" + executandoAtualizacao.ToString());
            logger.Debug("executandoMonitoramento=" + executandoMonitoramento.ToString());
            // Returns early when both loops have already left their finally blocks, for example
            // after an earlier Stop. Without this, the thread fields, which are nulled at the end,
            // would be dereferenced.
            if (!executandoAtualizacao && !executandoMonitoramento)
                return;
            estaRodando = false;
            threadAtualizacao.Join();
            threadMonitoramento.Join();
            while (executandoAtualizacao || executandoMonitoramento) ;
            threadAtualizacao.Abort();
            threadMonitoramento.Abort();
            // Drops the references so that a later Start creates new threads.
            threadAtualizacao = null;
            threadMonitoramento = null;
        }
        /// <summary>
        /// Gets a token with the given credentials and fetches the installation data as raw JSON.
        /// Automatic mode asks for it by domain and company UUID instead of by the logged-in user.
        /// Errors are logged and rethrown to the caller.
        /// </summary>
        public string ObtemDadosInstalacaoAdaptiveGo(bool Automatico, string dominio, string uuidempresa, string usuario, string senha, string tfa)
        {
            logger.Trace(string.Empty);
            try
            {
                string AdaptiveGOToken = AdaptiveGOUtil.ObtemTokenAdaptiveGO(Automatico, dominio, usuario, senha, tfa);
                var urlBase = AdaptiveGOUtil.ObtemURLBase();
                var urlInst = urlBase + "/ago/users/v2/dadosInstalacao";

                // In automatic mode the domain and company identifier become path segments, so
                // they must be set in the launcher config.
                if (Automatico)
                {
                    urlInst = urlBase + "/ago/api/v2/urlfc/" + dominio + "/" + uuidempresa;
                }
                // Runs the async GET on the thread pool and blocks on Result, so a synchronous
                // worker thread can call it. A failure therefore arrives wrapped in an
                // AggregateException.
                var res = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlInst, AdaptiveGOToken)).Result;
                logger.Info(res);
                return res;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Same token-then-GET flow for the list of back-office installations, always with a
        /// non-automatic token.
        /// </summary>
        public string ObtemDadosInstalacaoRetaguardas(string usuario, string senha, string tfa)
        {
            logger.Trace(string.Empty);
            try
            {
                var AdaptiveGOToken = AdaptiveGOUtil.ObtemTokenAdaptiveGO(false, string.Empty, usuario, senha, tfa);

                var urlBase = AdaptiveGOUtil.ObtemURLBase();
                var urlInst = urlBase + "/ago/genusers/v1/dadosretaguardas";
                var res = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlInst, AdaptiveGOToken)).Result;
                logger.Info(res);
                return res;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Accepts the manifest only if it exists, has at least one line, is non-empty, and
        /// contains the || separator somewhere. Lines are not checked one by one, so
        /// obtemDicionarioMd5 can still reject the file later.
        /// </summary>
        private bool validaArquivosMD5(string pathArquivosMD5)
        {
            logger.Trace(string.Empty);
            logger.Debug("pathArquivoMD5=" + pathArquivosMD5);
            if (!File.Exists(pathArquivosMD5))
            {
                logger.Warn("Arquivos.MD5 não encontrado.");
                return false;
            }
            if (File.ReadAllLines(pathArquivosMD5).Length == 0)
            {
                logger.Warn("Arquivos.MD5 não contém linhas.");
                return false;
            }
            // NUL characters are turned into spaces. A file padded with NULs therefore has a
            // non-zero length here and is rejected by the separator check below instead.
            string txt = File.ReadAllText(pathArquivosMD5).Replace('\0', ' ');
            if (txt.Length == 0)
            {
                logger.Warn("Arquivos.MD5 não contém nada.");
                return false;
            }
            if (!txt.Contains("||"))
            {
                logger.Warn("Arquivos.MD5 com conteúdo inválido.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// One update cycle for the point-of-sale install. First it refreshes the staging folder
        /// from the selected version's URL when needed. Then, if the run is manual or every
        /// schedule rule holds, it stops the services, installs the files, refreshes dependencies,
        /// rewrites the install's encrypted config, sets the realms and starts the services. It
        /// returns false on a failed step or while waiting for idle time; exceptions are logged and
        /// reported, not thrown.
        /// </summary>
        public bool ExecutaUpdatePista(ConfigAdaptiveLauncher configuracaoVersao, DadosInstalacaoAdaptiveGO dadosInstalacao, bool Manual)
        {
            logger.Trace(string.Empty);
            try
            {
                // These shared paths are reset at the start because other entry points leave
                // pathArquivosMD5 pointing at temp or product folders.
                diretorioAtual = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                diretorioVersao = Path.Combine(diretorioAtual, "ArquivosVersao");
                pathArquivosMD5 = Path.Combine(diretorioAtual, "Arquivos.md5");
                // The staging folder is created hidden, and it is hidden again if it already
                // exists.
                verificaDiretorioCriado(diretorioVersao, true);
                IDictionary<string, string> arquivosMd5Versao = new Dictionary<string, string>();
                var md5Diretorio = String.Empty;
                // A local manifest counts only if it validates and parses, and its file MD5 then
                // identifies the staged version. If parsing fails, obtemDicionarioMd5 deletes the
                // file, so a later cycle downloads it again.
                if (validaArquivosMD5(pathArquivosMD5) && obtemDicionarioMd5(pathArquivosMD5, out arquivosMd5Versao))
                {
                    md5Diretorio = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathArquivosMD5)));
                }
                // The staging folder is scanned again when the run is manual, when no manifest was
                // read, or when a listed file is missing from staging. The out parameter replaces
                // arquivosMd5Versao with the scanned list. An empty input dictionary matches
                // nothing, so md5Diretorio becomes empty and forces a download below.
                if (Manual || arquivosMd5Versao.Count == 0 || !verificaVersaoBaixada(diretorioVersao, arquivosMd5Versao))
                {
                    progressoInstalacao("Obtendo o MD5 diretório da versão.");
                    // md5Diretorio becomes the hash of the regenerated list. It equals the
                    // downloaded manifest's hash only when the scan reproduces that file byte for
                    // byte.
                    ObtemMd5Diretorio(arquivosMd5Versao, diretorioVersao, out md5Diretorio, out arquivosMd5Versao);
                }
                // Sync runs when the run is manual, or when auto-update is enabled and either the
                // saved label differs from the selected one or no staging hash is known. Example:
                // saved label A and selected label B trigger a sync even when staging looks
                // complete.
                if (Manual || (dadosInstalacao.DadosInstalacao.atualizacao_fc_habilitada && (configuracaoVersao.LabelVersao != dadosInstalacao.VersaoSelecionada.label || md5Diretorio.Equals(string.Empty))))
                {
                    // An empty update URL ends the whole cycle, so the install phase below does
                    // not run either.
                    if (dadosInstalacao.VersaoSelecionada.url_atualizacao_frentecaixa.Trim().Equals(string.Empty))
                    {
                        logger.Info("URL de atualização do FrenteCaixa não foi configurada corretamente.");
                        return false;
                    }
                    // On success the fresh manifest sits at pathArquivosMD5 and is reloaded. From
                    // then on, arquivosMd5Versao mirrors the remote list rather than the local
                    // scan.
                    if (!sincronizaDiretorioOnline(Manual, diretorioVersao, dadosInstalacao.VersaoSelecionada.url_atualizacao_frentecaixa, md5Diretorio, ref arquivosMd5Versao))
                        return false;

                    obtemDicionarioMd5(pathArquivosMD5, out arquivosMd5Versao);
                    // The new label is saved only after a successful sync. If the sync fails, the
                    // labels still differ and the next cycle tries again.
                    if (configuracaoVersao.LabelVersao != dadosInstalacao.VersaoSelecionada.label)
                    {
                        var CNF = AdaptiveCNF.ReadINI();
                        configuracaoVersao.LabelVersao = dadosInstalacao.VersaoSelecionada.label;
                        salvaConfiguracaoComputadorPista(CNF, configuracaoVersao);
                    }
                }
                // profile.txt is a control file read from staging by obtemProfile. It is removed
                // from the list so it is not installed.
                if (arquivosMd5Versao.ContainsKey("\\profile.txt"))
                    arquivosMd5Versao.Remove("\\profile.txt");
                verificaDiretorioCriado(configuracaoVersao.DiretorioInstalacao, false);
                var CNFVersao = AdaptiveCNF.ReadINI(configuracaoVersao.DiretorioInstalacao);
                // Reads the config that an earlier install wrote into the install folder. Its
                // LabelVersao is the version currently installed, which the install rule below
                // compares with.
                var pistaConfigurada = ObtemConfiguracaoComputadorPista(CNFVersao, out var configuracaoVersaoPista);
                // With a selected version this downloads the remote manifest and profile into the
                // temp folder. From here on, pathArquivosMD5 points at the temp copy.
                var servicos = ObtemServicosDisponiveis(configuracaoVersao.DiretorioInstalacao, dadosInstalacao, configuracaoVersao.IdentificacaoServidor, out var _);
                // The sync URL goes into the database only when the install is configured and a
                // synchronizer service is installed.
                if (pistaConfigurada && SincronizadorInstalado(servicos))
                    AtualizaURLSincronizador(configuracaoVersaoPista);
                var dadosAgo = dadosInstalacao.DadosInstalacao;
                // Besides manual runs, an install requires a configured install and auto-update
                // enabled. Today's flag in DiasSemanaAtualizacao, indexed by DayOfWeek with 0 for
                // Sunday, and the current hour's flag in HoraAtualizacao (0 to 23) must both be
                // true. The label must differ from the installed one. Finally, either a
                // synchronizer is installed or the database already matches the upgrade tool.
                // Example: Tuesday at 14:xx needs index 2 and index 14 set, so the arrays must
                // hold at least 7 and 24 entries.
                if (
                    Manual ||
                    (
                        pistaConfigurada && dadosAgo.atualizacao_fc_habilitada &&
                        dadosAgo.DiasSemanaAtualizacao != null && dadosAgo.DiasSemanaAtualizacao[(int)DateTime.Now.DayOfWeek] &&
                        dadosAgo.HoraAtualizacao != null && dadosAgo.HoraAtualizacao[DateTime.Now.Hour] &&
                        configuracaoVersao.LabelVersao != configuracaoVersaoPista.LabelVersao &&
                        (SincronizadorInstalado(servicos) || verificaBancoAtualizado(diretorioVersao, configuracaoVersao))
                    )
                )
                {
                    var md5Instalacao = string.Empty;
                    progressoInstalacao("Obtendo o MD5 diretório de instalação.");
                    IDictionary<string, string> dicionarioInstalacao = new Dictionary<string, string>();
                    // Hashes the install folder, restricted to the manifest's names. An empty
                    // md5Instalacao means none of those files exist yet, which is a first install.
                    ObtemMd5Diretorio(arquivosMd5Versao, configuracaoVersao.DiretorioInstalacao, out md5Instalacao, out dicionarioInstalacao);
                    // Updating over an existing install waits until the user has been idle for
                    // TEMPO_OCIOSO_ATUALIZACAO (60) seconds. Manual runs and first installs skip
                    // the wait. Returning false leaves the attempt to the next cycle.
                    if (!Manual && !md5Instalacao.Equals(string.Empty) && ObtemTempoOcioso() < TEMPO_OCIOSO_ATUALIZACAO)
                    {
                        progressoInstalacao("Aguardando tempo ocioso sistema.");
                        return false;
                    }

                    // Stops the point-of-sale process and every installed, running service so
                    // their files can be overwritten.
                    if (!pararTodosProgramas(configuracaoVersao.DiretorioInstalacao, servicos, out var MensagemErro))
                    {
                        progressoInstalacao("Não foi possível parar todos os programas: " + MensagemErro);
                        return false;
                    }

                    IList<string> listaNaoAtualizar;
                    IList<string> listaCopiarSys;
                    // The rule lists come from profile.txt in the staging folder, and a missing
                    // profile aborts the install.
                    if (!obtemProfile(out listaNaoAtualizar, out var _, out listaCopiarSys, out var _))
                        return false;
                    if (!instalaArquivosVersao(configuracaoVersao.DiretorioInstalacao, listaNaoAtualizar, listaCopiarSys, arquivosMd5Versao))
                        return false;

                    // Only dependencies of services that are already installed are refreshed.
                    // ToList takes a snapshot before the loop.
                    foreach (var s in servicos.Values.Where(s => s.Dependencia != null && s.Instalado).ToList())
                    {
                        InstalaDependencia(s, configuracaoVersao.IdentificacaoServidor);
                    }

                    // Read again after the files are copied, so the encrypted launcher section is
                    // added on top of the folder's current ini contents.
                    CNFVersao = AdaptiveCNF.ReadINI(configuracaoVersao.DiretorioInstalacao);
                    AdaptiveCNF.ForceWriteINI(ObtemPetrosIniInstalacao(configuracaoVersao.CloneInstalacao(), CNFVersao), configuracaoVersao.DiretorioInstalacao);

                    configuraRealms(configuracaoVersao.DiretorioInstalacao, arquivosMd5Versao, configuracaoVersao.IdentificacaoServidor);

                    IniciarTodosServicos(configuracaoVersao.DiretorioInstalacao, dadosInstalacao, configuracaoVersao.IdentificacaoServidor);
                }
                // Also reached when nothing needed installing. True means the cycle completed, not
                // that files changed.
                progressoInstalacao("Instalação/Atualização da versão [" + dadosInstalacao.VersaoSelecionada.label + "] Completada com Sucesso.");
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                progressoInstalacao("Erro no processo de update: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes identificacaoServidor into the realm entry of each broadcast.json, and of each
        /// config.json under a folder ending in PDVCore, among the listed files. The edit works on
        /// text, not on parsed JSON. Errors are logged and swallowed, so an odd file just keeps its
        /// content.
        /// </summary>
        private void configuraRealms(string diretorioInstalacao, IDictionary<string, string> dicionarioArquivosMd5Versao, string identificacaoServidor)
        {
            logger.Trace(string.Empty);
            try
            {
                // With an empty dictionary, as InstalaDependencia passes, only a broadcast.json at
                // the root is handled. Its manifest-style key is added to the caller's dictionary.
                if (dicionarioArquivosMd5Versao.Count == 0)
                {
                    if (File.Exists(Path.Combine(diretorioInstalacao, "broadcast.json")))
                    {
                        dicionarioArquivosMd5Versao.Add("\\broadcast.json.zip", "");
                    }
                }
                foreach (var key in dicionarioArquivosMd5Versao.Keys.ToList())
                {
                    var caminhoRelativo = key;
                    if (!SOWindows)
                        caminhoRelativo = caminhoRelativo.Replace("\\", "/");
                    // Keys start with a separator and may carry .zip; both are stripped to get the
                    // installed path. Example: \PDVCore\config.json.zip becomes
                    // <dir>/PDVCore/config.json.
                    var arquivo = Path.Combine(diretorioInstalacao, caminhoRelativo.Remove(0, 1).Replace(".zip", ""));
                    if (File.Exists(arquivo))
                    {
                        // && binds tighter than ||. broadcast.json therefore matches in any
                        // folder, while config.json matches only when its folder name ends with
                        // pdvcore in any case.
                        if (Path.GetFileName(arquivo) == "broadcast.json" || Path.GetFileName(arquivo) == "config.json" && Path.GetDirectoryName(arquivo).ToLower().EndsWith("PDVCore".ToLower()))
                        {
                            var texto = File.ReadAllText(arquivo);
                            // The search ignores case, but only the first occurrence of realm is
                            // edited.
                            var pos = texto.ToLower().IndexOf("realm");
                            if (pos != -1)
                            {
                                if (Path.GetFileName(arquivo) == "broadcast.json")
                                {
                                    // Replaces the text from the first ": " after realm up to the
                                    // next comma with the quoted id. Example: "realm": "old",
                                    // becomes "realm": "ID",. When no comma follows, Substring
                                    // throws and the catch logs it without writing.
                                    var pos2 = texto.IndexOf(": ", pos);
                                    var pos3 = texto.IndexOf(",", pos);
                                    var nova = ": \"" + identificacaoServidor + "\"";
                                    texto = texto.Substring(0, pos2) + nova + texto.Substring(pos3);
                                }
                                else
                                {
                                    // Replaces the contents of the first list after realm. The
                                    // list must open with [ followed by CRLF, or the slicing
                                    // throws and the file is left as it was. Example: [\r\n
                                    // "a"\r\n ] becomes [\r\n      "ID"\r\n    ].
                                    var pos2 = texto.IndexOf("[\r\n", pos);
                                    var pos3 = texto.IndexOf("]", pos2);
                                    var nova = "[\r\n      \"" + identificacaoServidor + "\"\r\n    ";
                                    texto = texto.Substring(0, pos2) + nova + texto.Substring(pos3);
                                }
                                File.WriteAllText(arquivo, texto);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error("Erro ao tentar configurar o Realm: " + ex);
            }
        }
        /// <summary>
        /// Runs the automatic update for each instance folder under Retaguarda. The ini of each
        /// folder must hold a Servidor line in its Petros section with Servidor, Porta and
        /// ChaveSeguranca parts; other folders are skipped with a warning. An exception from any
        /// instance ends the loop through the outer catch.
        /// </summary>
        public bool ExecutaUpdateRetaguarda()
        {
            logger.Trace(string.Empty);
            try
            {
                var diretorioRetaguarda = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Retaguarda");
                verificaDiretorioCriado(diretorioRetaguarda, true);
                foreach (string d in Directory.GetDirectories(diretorioRetaguarda))
                {
                    // Stop is honoured between instances, not inside one.
                    if (!estaRodando)
                        break;
                    var CNFRetaguarda = AdaptiveCNF.ReadINI(d);
                    if (!CNFRetaguarda.ContainsKey("Petros") || !CNFRetaguarda["Petros"].ContainsKey("Servidor"))
                    {
                        logger.Warn("Não será possível atualizar automaticamente o Adaptive Business do diretorio [" + d + "] pois não está configurado.");
                        continue;
                    }
                    // Parses a line of the form Servidor=<host>; Porta=5000; ChaveSeguranca=k into
                    // a dictionary with trimmed keys and values. A part without = makes s[1]
                    // throw, a repeated key makes ToDictionary throw, and a value containing = is
                    // cut at its second =.
                    var dicServidor = CNFRetaguarda["Petros"]["Servidor"].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Split(new[] { '=' })).ToDictionary(s => s[0].TrimStart().TrimEnd(), s => s[1].TrimStart().TrimEnd());
                    if (!dicServidor.ContainsKey("Servidor") || !dicServidor.ContainsKey("Porta") || !dicServidor.ContainsKey("ChaveSeguranca"))
                    {
                        logger.Warn("Não será possível atualizar automaticamente o Adaptive Business do diretorio [" + d + "] pois não está configurado corretamente.");
                        continue;
                    }
                    // Strips the host suffix that configuraIniRetaguarda appends, to recover the
                    // domain. Porta must parse as Int32. Automatic mode makes the call skip
                    // instances whose apps are running.
                    InstanciarRetaguarda(dicServidor["Servidor"].Replace(".servidor.example", ""), Convert.ToInt32(dicServidor["Porta"]), dicServidor["ChaveSeguranca"], true);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                progressoInstalacao("Erro no processo de update: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Extracts the zipped upgrade tool from the given staging folder into the temp folder and
        /// reads its file version. The temp copy is deleted in finally, and a failed delete is only
        /// logged. A missing zip ends in an exception with a wrapped message.
        /// </summary>
        public string GetUpgradeDbVersion(string dirVersao)
        {
            var pathArquivoDest = Path.Combine(Path.GetTempPath(), "UpgradeBD_FrenteCaixa.exe");
            try
            {
                ZipUtil.DescompactarArquivo(Path.Combine(dirVersao, "UpgradeBD_FrenteCaixa.exe.zip"), pathArquivoDest);
                return FileVersionInfo.GetVersionInfo(pathArquivoDest).FileVersion;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw new Exception("Não foi possível verificar a versão do UpgradeDB_FrenteCaixa. " + ex.Message);
            }
            finally
            {
                try
                {
                    if (File.Exists(pathArquivoDest))
                    {
                        File.Delete(pathArquivoDest);
                    }
                }
                catch (Exception)
                {
                    logger.Error("Não foi possível excluir o arquivo temporário [" + pathArquivoDest + "].");
                }
            }
        }
        /// <summary>
        /// Deletes the whole folder holding the dependency's archive, including its .md5 marker.
        /// The next InstalaDependencia then treats the dependency as new.
        /// </summary>
        public void DesinstalaDependencia(Servico servico)
        {
            logger.Debug("Desinstalando s.dependencia [" + servico.Dependencia + "]");
            Directory.Delete(Path.GetDirectoryName(servico.Dependencia.PathInstalacao), true);
        }
        /// <summary>
        /// Reinstalls a dependency only when the .md5 marker next to its archive differs from
        /// md5_executaveis; a missing marker counts as empty. Over an existing install,
        /// tipo_instalacao 1 stops the running service first and 2 wipes the folder. It then
        /// downloads the archive, extracts it in place, writes the marker and sets the realm.
        /// </summary>
        public void InstalaDependencia(Servico servico, string identificacaoServidor)
        {
            logger.Debug("Instalando s.dependencia [" + servico.Dependencia + "]");
            var md5 = string.Empty;
            var arquivoMD5 = Path.Combine(Path.GetDirectoryName(servico.Dependencia.PathInstalacao), ".md5");
            if (File.Exists(arquivoMD5))
                md5 = File.ReadAllText(arquivoMD5);
            logger.Debug("md5Instalado = " + md5);
            // The marker is written only after extraction succeeds. An interrupted install
            // therefore keeps the old marker and is retried.
            if (md5 != servico.Dependencia.md5_executaveis)
            {
                if(!md5.Equals(string.Empty))
                {
                    if (servico.Dependencia.Configuracao.tipo_instalacao == 1)
                    {
                        if (servico.Instalado && servico.Iniciado)
                        {
                            if(!PararServico(Path.GetDirectoryName(servico.Dependencia.PathInstalacao), servico))
                            {
                                // A service that cannot be stopped aborts with an exception before
                                // any file is replaced.
                                throw new Exception("O Serviço [" + servico + "] está rodando e não foi possível para-lo antes de extrair os arquivos.");
                            }
                        }
                    }
                    else if (servico.Dependencia.Configuracao.tipo_instalacao == 2)
                    {
                        Directory.Delete(Path.GetDirectoryName(servico.Dependencia.PathInstalacao), true);
                    }
                }
                // A failed download returns without error and leaves the marker as it was.
                if (!Download(servico.Dependencia.PathInstalacao, servico.Dependencia.url_instaladores, out var _))
                    return;
                var diretorioDependencia = Path.GetDirectoryName(servico.Dependencia.PathInstalacao);
                if (!Directory.Exists(diretorioDependencia))
                    Directory.CreateDirectory(diretorioDependencia);
                ZipUtil.DescompactarDiretorio(servico.Dependencia.PathInstalacao, diretorioDependencia);
                File.WriteAllText(arquivoMD5, servico.Dependencia.md5_executaveis);
                // An empty dictionary makes configuraRealms look only at broadcast.json in the
                // dependency's root.
                configuraRealms(diretorioDependencia, new Dictionary<string, string>(), identificacaoServidor);
            }
        }
        /// <summary>
        /// Tells whether the database already carries the staged upgrade tool's version. It
        /// compares the label in sis_controle_versao with the tool's file version, using only the
        /// last 8 characters of each. Example: ab12345678 and 9.12345678 both reduce to 12345678
        /// and match. Any connection or read error returns false.
        /// </summary>
        private bool verificaBancoAtualizado(string diretorioVersao, ConfigAdaptiveLauncher config)
        {
            logger.Trace(string.Empty);
            var ret = false;
            try
            {
                var conn_str = new StringBuilder();
                conn_str.Append("Host=" + config.DbHost);
                conn_str.Append(";Port=" + config.DbPort);
                conn_str.Append(";Database=" + config.DbName);
                conn_str.Append(";User=" + config.DbUser);
                conn_str.Append(";Password=" + config.DbPassword);
                // Pooling is off, so every open makes a new connection to the server.
                conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");
                try
                {
                    PgSqlConnection con = new PgSqlConnection(conn_str.ToString());

                    con.Open();
                    // Only the first row of sis_controle_versao is read.
                    IDataReader dr = new PgSqlCommand("SELECT * FROM sis_controle_versao", con).ExecuteReader();
                    if (dr.Read())
                    {
                        var labelVersaoAtual = (string)dr["label_versao_atual"];
                        if (labelVersaoAtual.Length > 8)
                            labelVersaoAtual = labelVersaoAtual.Substring(labelVersaoAtual.Length - 8);
                        // Extracts the tool from diretorioVersao. If that throws, the inner catch
                        // turns it into false.
                        var upgradeDbVersion = GetUpgradeDbVersion(diretorioVersao);
                        if (upgradeDbVersion.Length > 8)
                            upgradeDbVersion = upgradeDbVersion.Substring(upgradeDbVersion.Length - 8);
                        ret = upgradeDbVersion == labelVersaoAtual;
                    }
                }
                catch (Exception ex)
                {
                    logger.Error("Erro ao tentar obter a Versão do Banco de Dados. " + ex.Message);
                    return false;
                }
            }
            catch (Exception ex)
            {
                logger.Error("Erro ao verificar se o banco de dados está em trust: " + ex);
            }
            return ret;
        }
        /// <summary>
        /// True when either synchronizer entry exists and is installed. The keys must match the
        /// names used by the default list or the profile.
        /// </summary>
        public bool SincronizadorInstalado(IDictionary<string, Servico> servicos)
        {
            logger.Trace(string.Empty);

            return (servicos.ContainsKey("Sincronizador") && servicos["Sincronizador"].Instalado)
                || (servicos.ContainsKey("Sincronizador Client") && servicos["Sincronizador Client"].Instalado);
        }
        /// <summary>
        /// Lists the staging folder without hashing, keeping only names in the manifest. The list
        /// goes to a temp file, is parsed back, and the name sets are compared. True means every
        /// manifest entry has a file in staging.
        /// </summary>
        private bool verificaVersaoBaixada(string diretorioVersao, IDictionary<string, string> dicionarioArquivosMd5Versao)
        {
            logger.Trace(string.Empty);
            IList<string> listaVersaoLocal = new List<string>();
            // With gerarMD5 false every line is name||, so the parsed values are empty and only
            // the keys matter.
            obtemArquivosMd5(dicionarioArquivosMd5Versao, diretorioVersao, diretorioVersao, false, ref listaVersaoLocal);
            var pathArquivosMDLocal = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            using (var writer = new StreamWriter(pathArquivosMDLocal))
            {
                foreach (var str in listaVersaoLocal)
                {
                    writer.WriteLine(str);
                }
            }
            obtemDicionarioMd5(pathArquivosMDLocal, out var arquivosMd5);
            File.Delete(pathArquivosMDLocal);
            var arquivosExcluidos = dicionarioArquivosMd5Versao.Keys.Where(k => !arquivosMd5.ContainsKey(k)).Count();
            var arquivosNaoPertencentes = arquivosMd5.Keys.Where(k => !dicionarioArquivosMd5Versao.ContainsKey(k)).Count();
            return ((arquivosExcluidos == 0) && (arquivosNaoPertencentes == 0));
        }
        /// <summary>
        /// Sets the progress callback. executaAtualizacao replaces it with the logging sink when
        /// the update thread starts, so a callback set before Start is replaced at that point.
        /// </summary>
        public void AssociaDelegate(DelegateProgressoInstalacao funcao)
        {
            progressoInstalacao = funcao;
        }
        /// <summary>
        /// Connects at server level and checks the PostgreSQL version against the selected build,
        /// then tunes the server and creates the database if missing. It creates or updates the
        /// fixed read role with the derived password and sets the admin user's password to the same
        /// derived value. Last, it makes sure the audit table exists. It returns false with msgErro
        /// on an incompatible version or any error.
        /// </summary>
        public bool ConfiguraDB(DadosInstalacaoAdaptiveGO dadosInstalacao, ref ConfigAdaptiveLauncher config, out string msgErro)
        {
            logger.Trace(string.Empty);
            msgErro = String.Empty;
            try
            {
                // If the stored password fails, obtemConexaoPostgres retries with NewPwd and
                // writes that value into config.
                PgSqlConnection con = obtemConexaoPostgres(config, NewPwd(config), false);
                var cmdVersion = new PgSqlCommand("SELECT version()", con) { CommandType = CommandType.Text };
                var drVersion = cmdVersion.ExecuteReader();
                if (!drVersion.Read())
                {
                    msgErro = "Não foi possível obter a Versão do Postgres.";
                    return false;
                }
                var version = (string)drVersion["version"];
                // version() returns text such as "PostgreSQL 10.5 on ...". The text before the
                // first dot, from index 11, is the major number. Example: "PostgreSQL 10.5" gives
                // 10 and "PostgreSQL 9.6.3" gives 9. A failed parse leaves 0.
                var versaoPrincipal = version.Remove(version.IndexOf(".")).Substring(11);
                int versaoPrincipalInt = 0;
                Int32.TryParse(versaoPrincipal, out versaoPrincipalInt);
                var msg = "Por favor instale uma das seguintes versões: [9.6.*] ou [10.*], sendo que a mais recomendada é a [10.*].";
                var incompativel = version.StartsWith("PostgreSQL 9.0") || version.StartsWith("PostgreSQL 9.1") || version.StartsWith("PostgreSQL 9.2") || version.StartsWith("PostgreSQL 9.3") || version.StartsWith("PostgreSQL 9.4");
                // With no selected version the label defaults to 30000, which takes the stricter
                // branch below and accepts only 10 or later.
                var versaoPDV = 30000m;
                if (dadosInstalacao.VersaoSelecionada != null)
                    versaoPDV = dadosInstalacao.VersaoSelecionada.LabelDecimal;
                // From label 21909 up, 9.5 and 9.6 are rejected too. Example: label 21910 with
                // PostgreSQL 9.6.8 is incompatible, and the message asks for version 10.
                if (versaoPDV >= 21909)
                {
                    incompativel = version.StartsWith("PostgreSQL 9.0") || version.StartsWith("PostgreSQL 9.1") || version.StartsWith("PostgreSQL 9.2") || version.StartsWith("PostgreSQL 9.3") || version.StartsWith("PostgreSQL 9.4") || version.StartsWith("PostgreSQL 9.5") || version.StartsWith("PostgreSQL 9.6");
                    msg = "Por favor instale a versão [10.*].";
                }
                if (incompativel)
                {
                    var versaoTemp = version;
                    // Cuts the text to "PostgreSQL X.Y" and then drops the 11-character prefix for
                    // the message. Example: "PostgreSQL 9.4.1 on ..." gives 9.4.
                    if (versaoTemp.Length > 14)
                        versaoTemp = versaoTemp.Remove(14);
                    msgErro = "Versão [" + versaoTemp.Substring(11) + "] do PostgreSQL é incompatível com a versão atual do Petros. " + msg;
                    return false;
                }
                // Tuning runs for 9.6 and for any major of 10 or more. tuneDB swallows its own
                // errors and its result is ignored. ALTER SYSTEM values are written to the
                // server's auto configuration file and take effect only after a reload or, for
                // some settings, a restart; nothing here triggers one.
                if (version.StartsWith("PostgreSQL 9.6") || 
                    version.StartsWith("PostgreSQL 10.0") || version.StartsWith("PostgreSQL 10.1") || version.StartsWith("PostgreSQL 10.2") || version.StartsWith("PostgreSQL 10.3") || version.StartsWith("PostgreSQL 10.4") || version.StartsWith("PostgreSQL 10.5") || version.StartsWith("PostgreSQL 10.6") ||
                    version.StartsWith("PostgreSQL 11.0") || version.StartsWith("PostgreSQL 11.1") || versaoPrincipalInt >= 10
                   )
                {
                    tuneDB(con);
                }
                // The existence check uses a parameter. CREATE DATABASE below puts DbName straight
                // into the SQL, so the name must be a plain identifier.
                var cmdCriarBase = new PgSqlCommand("SELECT COUNT(1) FROM pg_catalog.pg_database d WHERE d.datname = :datname", con) { CommandType = CommandType.Text };
                cmdCriarBase.Parameters.AddWithValue("datname", config.DbName);

                //01 - CRIACAO DE BASES
                if (Convert.ToInt32(cmdCriarBase.ExecuteScalar()) == 0)
                {
                    // cria o banco PETROS
                    logger.Info("Criando Base de Dados...");
                    var cmdCriarBaseReal = new PgSqlCommand("CREATE DATABASE " + config.DbName + " WITH ENCODING='UTF8' CONNECTION LIMIT=-1;", con) { CommandType = CommandType.Text };
                    cmdCriarBaseReal.ExecuteNonQuery();
                    logger.Info("Base de dados criada com sucesso.");
                }

                // The read role's name is fixed, and its password is the same NewPwd value the
                // admin user gets below.
                config.DbRoUser = "petros_usr";
                config.DbRoPassword = NewPwd(config);
                CriaUsuarioPostgres(config, con);

                // The server password changes first and config follows. If this statement throws,
                // config keeps the old password.
                var cmdAlter = new PgSqlCommand("ALTER USER \"" + config.DbUser + "\" WITH PASSWORD '" + NewPwd(config) + "'", con) { CommandType = CommandType.Text };
                cmdAlter.ExecuteNonQuery();
                config.DbPassword = NewPwd(config);
                config.SenhaAtualizada = true;
                // The result is ignored; the monitoring thread keeps checking the audit table
                // until the check succeeds.
                VerificaTabelaAuditoriaCriada(config);
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                msgErro = "Erro ao configurar o banco de dados: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs on the server-level connection. It makes sure the group role exists, applies
        /// listaPermissoes in the connection's current database, creates the read role or resets
        /// its password, and grants the group to it. Then executaPermissoesDB connects to the
        /// configured database for grants on each object. Exceptions go back to ConfiguraDB.
        /// </summary>
        private void CriaUsuarioPostgres(ConfigAdaptiveLauncher config, PgSqlConnection con)
        {
            try
            {
                logger.Info("Criando permissões na base de dados...");

                //Caso não exista a ROLE 'grupo_frentecaixa', criá-la.
                var cmdRoleGrupoFC = new PgSqlCommand("SELECT Count(1) FROM information_schema.enabled_roles WHERE role_name = 'grupo_frentecaixa'", con) { CommandType = CommandType.Text };
                if (Convert.ToInt32(cmdRoleGrupoFC.ExecuteScalar()) == 0)
                {
                    cmdRoleGrupoFC = new PgSqlCommand("CREATE ROLE grupo_frentecaixa NOSUPERUSER INHERIT NOCREATEDB NOCREATEROLE;", con) { CommandType = CommandType.Text };
                    cmdRoleGrupoFC.ExecuteNonQuery();
                }
                //Permissões para a ROLE 'grupo_frentecaixa'
                var grants = listaPermissoes(config);
                foreach (var sql in grants)
                {
                    var cmdGrants = new PgSqlCommand(sql, con) { CommandType = CommandType.Text };
                    cmdGrants.ExecuteNonQuery();
                }
                //Verifica se usuário existe, caso sim, atualiza senha.
                var cmdUsuarioExiste = new PgSqlCommand("SELECT count(1) FROM information_schema.enabled_roles WHERE role_name = :rolename", con) { CommandType = CommandType.Text };
                cmdUsuarioExiste.Parameters.AddWithValue("rolename", config.DbRoUser);
                // An existing role keeps its attributes and only gets the new password.
                if (Convert.ToInt32(cmdUsuarioExiste.ExecuteScalar()) > 0)
                {
                    var cmdUsuario = new PgSqlCommand("ALTER USER \"" + config.DbRoUser + "\" WITH PASSWORD '" + config.DbRoPassword + "'", con) { CommandType = CommandType.Text };
                    cmdUsuario.ExecuteNonQuery();
                }
                else
                {
                    //Caso o usuário não exista, criar o usuário e associá-lo à ROLE 'grupo_frentecaixa'
                    logger.Info("Criando usuário no banco de dados...");
                    // The role is created as a login that never expires. The name and password are
                    // written into the SQL text.
                    var cmdCreateUsuario = new PgSqlCommand("CREATE ROLE " + config.DbRoUser + " LOGIN PASSWORD '" + config.DbRoPassword + "' VALID UNTIL 'infinity';", con) { CommandType = CommandType.Text };
                    cmdCreateUsuario.ExecuteNonQuery();
                }
                // Granted every time; PostgreSQL accepts a repeated grant of the same membership.
                var cmdAsociarUsuario = new PgSqlCommand("GRANT grupo_frentecaixa TO " + config.DbRoUser + ";", con) { CommandType = CommandType.Text };
                cmdAsociarUsuario.ExecuteNonQuery();
                executaPermissoesDB(config);
                logger.Info("Permissões criadas com sucesso.");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Lists the non-template databases except postgres, sorted by name. The password retry in
        /// obtemConexaoPostgres may change config.DbPassword, which is why config is passed by ref.
        /// </summary>
        public bool ObtemDataBases(ref ConfigAdaptiveLauncher config, out IList<string> listaDb, out string msgErro)
        {
            logger.Trace(string.Empty);
            msgErro = String.Empty;
            listaDb = new List<string>();
            try
            {
                PgSqlConnection con = obtemConexaoPostgres(config, NewPwd(config), false);
                var cmd = new PgSqlCommand("SELECT datname FROM pg_database\r\nWHERE datistemplate = FALSE\r\nAND datname <> 'postgres'\r\nORDER BY datname;", con) { CommandType = CommandType.Text };
                var dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    listaDb.Add((string)dr["datname"]);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                msgErro = "Erro ao configurar o banco de dados: " + ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Sums the Capacity of every module reported by the WMI class Win32_PhysicalMemory,
        /// converts the total to whole GiB, and applies fixed server settings plus one memory tier.
        /// Any error, including WMI being unavailable, returns false after whatever settings were
        /// already written.
        /// </summary>
        private bool tuneDB(PgSqlConnection conn)
        {
            logger.Trace(string.Empty);
            try
            {
                ManagementScope objManagementScope = new ManagementScope();
                ObjectQuery objQuery = new ObjectQuery("SELECT Capacity FROM Win32_PhysicalMemory");
                ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(objManagementScope, objQuery);
                ManagementObjectCollection objCollection = objSearcher.Get();
                Int64 tamanho = 0;

                foreach (ManagementObject mobj in objCollection)
                {
                    tamanho += Convert.ToInt64(mobj["Capacity"]);
                }

                // Integer division floors before the cast. Example: two 4 GiB modules give
                // 8589934592 bytes, which is 8 and picks the top tier; 7.9 GiB gives 7 and picks
                // the 6 to 8 tier.
                var memoriaPlacas = (decimal)(tamanho / 1024 / 1024 / 1024);

                var cmdNotMigration = new PgSqlCommand();
                cmdNotMigration.Connection = conn;
                cmdNotMigration.CommandType = CommandType.Text;

                cmdNotMigration.CommandText = "ALTER SYSTEM SET max_connections TO '100'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET listen_addresses TO '*'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET fsync TO 'on'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET synchronous_commit TO 'on'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_sync_method TO 'fsync_writethrough'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET full_page_writes TO 'on'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET checkpoint_timeout TO '5min'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET checkpoint_completion_target TO '0.9'";
                cmdNotMigration.ExecuteNonQuery();

                cmdNotMigration.CommandText = "ALTER SYSTEM SET log_destination TO 'stderr'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET log_statement TO 'none'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET log_min_duration_statement TO '-1'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET log_line_prefix TO '%t:%r:%u@%d:[%p]'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET log_checkpoints TO 'on'";
                cmdNotMigration.ExecuteNonQuery();

                cmdNotMigration.CommandText = "ALTER SYSTEM SET default_statistics_target TO '100'";
                cmdNotMigration.ExecuteNonQuery();
                cmdNotMigration.CommandText = "ALTER SYSTEM SET temp_buffers TO '8MB'";
                cmdNotMigration.ExecuteNonQuery();

                // A 32-bit OS is capped at 3, so 8 GiB there uses the 3 to 4 tier.
                if (Environment.Is64BitOperatingSystem == false && memoriaPlacas > 3)
                    memoriaPlacas = 3;

                // The tiers are half-open ranges over whole numbers. 0, as when WMI reports no
                // modules, gets the smallest tier.
                if (memoriaPlacas < 1)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '128MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '3MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '32MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '384MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '4MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                else if (memoriaPlacas >= 1 && memoriaPlacas < 2)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '256MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '6MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '64MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '768MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '8MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                else if (memoriaPlacas >= 2 && memoriaPlacas < 3)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '512MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '10MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '192MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '1536MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '16MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                else if (memoriaPlacas >= 3 && memoriaPlacas < 4)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '512MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '16MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '256MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '2304MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '16MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                else if (memoriaPlacas >= 4 && memoriaPlacas < 6)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '512MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '24MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '256MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '3GB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '16MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                else if (memoriaPlacas >= 6 && memoriaPlacas < 8)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '512MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '38447kB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '384MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '4608MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '16MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                else if (memoriaPlacas >= 8)
                {
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET shared_buffers TO '2GB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET work_mem TO '50MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET maintenance_work_mem TO '512MB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET effective_cache_size TO '6GB'";
                    cmdNotMigration.ExecuteNonQuery();
                    cmdNotMigration.CommandText = "ALTER SYSTEM SET wal_buffers TO '16MB'";
                    cmdNotMigration.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Runs the configuration form in a message loop on the calling thread and blocks until the
        /// form closes.
        /// </summary>
        public void Configura(ModoConfiguracao modo)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormConfiguracao(modo));
        }
        /// <summary>
        /// Opens with the stored password. On any failure it writes novaSenha into
        /// config.DbPassword and retries once, so config changes even if the retry also fails. db
        /// chooses whether DbName goes into the connection string. The caller owns the returned
        /// open connection.
        /// </summary>
        private PgSqlConnection obtemConexaoPostgres(ConfigAdaptiveLauncher config, string novaSenha, bool db)
        {
            logger.Trace(string.Empty);
            try
            {
                var conn_str = new StringBuilder();
                conn_str.Append("Host=" + config.DbHost);
                conn_str.Append(";Port=" + config.DbPort);
                if (db)
                    conn_str.Append(";Database=" + config.DbName);
                conn_str.Append(";User=" + config.DbUser);
                conn_str.Append(";Password=" + config.DbPassword);
                conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");

                var con = new PgSqlConnection(conn_str.ToString());
                try
                {
                    con.Open();
                }
                catch (Exception)
                {
                    // Switching config before the retry lets the caller keep using the password
                    // that worked.
                    config.DbPassword = novaSenha;
                    conn_str = new StringBuilder();
                    conn_str.Append("Host=" + config.DbHost);
                    conn_str.Append(";Port=" + config.DbPort);
                    if (db)
                        conn_str.Append(";Database=" + config.DbName);
                    conn_str.Append(";User=" + config.DbUser);
                    conn_str.Append(";Password=" + config.DbPassword);
                    conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");

                    con = new PgSqlConnection(conn_str.ToString());
                    con.Open();
                }
                return con;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Derives a fixed password: the hex MD5 of domain, key, port and a constant suffix joined
        /// as text. The same config always gives the same value, which is how ConfiguraDB and the
        /// fallback login agree.
        /// </summary>
        private string NewPwd(ConfigAdaptiveLauncher config)
        {
            return ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(config.Dominio + config.Chave + config.Porta + "SALT_PLACEHOLDER")));
        }
        /// <summary>
        /// Grants to the group role and revokes from PUBLIC in the connected database's public
        /// schema. The ALL ... IN SCHEMA forms cover only objects that exist now, so objects
        /// created later need executaPermissoesDB to run again.
        /// </summary>
        private List<string> listaPermissoes(ConfigAdaptiveLauncher config)
        {
            return new List<string>()
            {
                "GRANT SELECT, INSERT, UPDATE, DELETE ON ALL TABLES IN SCHEMA public TO grupo_frentecaixa;",
                "GRANT USAGE ON ALL SEQUENCES IN SCHEMA public TO grupo_frentecaixa;",
                "GRANT CONNECT, TEMPORARY ON DATABASE " + config.DbName + " TO grupo_frentecaixa;",
                "GRANT EXECUTE ON ALL FUNCTIONS IN SCHEMA public TO grupo_frentecaixa;",
                "GRANT ALL ON SCHEMA public TO grupo_frentecaixa;",
                "REVOKE ALL ON DATABASE "+config.DbName+" FROM public;",
                "REVOKE ALL ON SCHEMA public FROM public;",
                "REVOKE ALL ON ALL TABLES IN SCHEMA public FROM public;",
                "REVOKE ALL ON ALL SEQUENCES IN SCHEMA public FROM public;",
                "REVOKE ALL ON ALL FUNCTIONS IN SCHEMA public FROM public;"
            };
        }
        /// <summary>
        /// Connects to the configured database and grants the group role rights on each table,
        /// view, function and sequence of the public schema. SQL builds one GRANT text per object,
        /// and each text is run right away.
        /// </summary>
        private void executaPermissoesDB(ConfigAdaptiveLauncher config)
        {
            logger.Trace(string.Empty);
            try
            {
                PgSqlConnection con = obtemConexaoPostgres(config, NewPwd(config), true);
                var updtCmdDB = new PgSqlCommand();
                updtCmdDB.Connection = con;
                updtCmdDB.CommandType = CommandType.Text;
                // pg_stat_user_tables lists user tables with their names, which are spliced in
                // unquoted.
                updtCmdDB.CommandText = "SELECT\r\n'GRANT SELECT, INSERT, UPDATE, DELETE ON '||relname||' TO grupo_frentecaixa;' AS comando\r\nFROM pg_stat_user_tables\r\nWHERE schemaname='public'\r\nORDER BY relname;";
                var dr = updtCmdDB.ExecuteReader();
                while (dr.Read())
                {
                    updtCmdDB.CommandText = (string)dr["comando"];
                    updtCmdDB.ExecuteNonQuery();
                }
                updtCmdDB.CommandText = "SELECT\r\n'GRANT SELECT ON '||viewname||' TO grupo_frentecaixa;' AS comando\r\nFROM pg_views\r\nWHERE schemaname='public'\r\nORDER BY viewname;";
                dr = updtCmdDB.ExecuteReader();
                while (dr.Read())
                {
                    updtCmdDB.CommandText = (string)dr["comando"];
                    updtCmdDB.ExecuteNonQuery();
                }
                // format('%I(%s)') quotes the function name and adds its argument types, so each
                // overload gets its own grant. probin IS NULL keeps SQL and PL functions and skips
                // C-language ones.
                updtCmdDB.CommandText = "SELECT  \r\n'GRANT EXECUTE ON FUNCTION '|| format('%I(%s)', p.proname, oidvectortypes(p.proargtypes)) ||' TO grupo_frentecaixa;' AS comando\r\nFROM    pg_catalog.pg_namespace n\r\nJOIN    pg_catalog.pg_proc p\r\nON      p.pronamespace = n.oid\r\nWHERE   n.nspname = 'public'\r\nAND     p.probin IS NULL\r\nORDER BY\r\n        p.proname;";
                dr = updtCmdDB.ExecuteReader();
                while (dr.Read())
                {
                    updtCmdDB.CommandText = (string)dr["comando"];
                    updtCmdDB.ExecuteNonQuery();
                }
                // relkind 'S' selects sequences. USAGE lets the role call nextval and currval on
                // them.
                updtCmdDB.CommandText = "SELECT \r\n    'GRANT USAGE ON ' || c.relname || ' TO grupo_frentecaixa;' AS comando\r\nFROM    pg_class c\r\n    INNER JOIN pg_catalog.pg_namespace n ON n.oid = c.relnamespace\r\nWHERE   c.relkind = 'S'\r\nAND n.nspname = 'public'";
                dr = updtCmdDB.ExecuteReader();
                while (dr.Read())
                {
                    updtCmdDB.CommandText = (string)dr["comando"];
                    updtCmdDB.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns a new GUID in its default 36-character hyphenated form.
        /// </summary>
        public static string GeraSenhaAleatoria()
        {
            logger.Trace(string.Empty);
            return Guid.NewGuid().ToString();
        }
        /// <summary>
        /// True when another process with the same name as this one is running. Both worker loops
        /// skip their cycle then. An error counts as false.
        /// </summary>
        private bool maisDeUmProcessoRodando()
        {
            logger.Trace(string.Empty);
            var res = false;
            try
            {
                string nomeProcesso = Process.GetCurrentProcess().ProcessName;
                logger.Debug(nomeProcesso);
                res = Process.GetProcessesByName(nomeProcesso).Length > 1;
                return res;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
            finally
            {
                logger.Info(res);
            }
        }
        /// <summary>
        /// Seconds of user idle time required before an automatic update. It is also the monitoring
        /// loop's period and the wait for a service to start.
        /// </summary>
        private const int TEMPO_OCIOSO_ATUALIZACAO = 60;
        /// <summary>
        /// Compared with the seconds since the last fetch attempt, which is recorded even when the
        /// JSON fails to parse.
        /// </summary>
        private const int INTERVALO_LOGIN_ADAPTIVE_GO = 1800; //30 minutos
        private const int INTERVALO_ATUALIZACAO_RETAGUARDA = 3600;//1 hora
        private const string USUARIO_ADAPTIVE_GO = "updatefc@fornecedor.example";
        /// <summary>
        /// Stored encrypted and decrypted with DecryptRijndael each time it is used.
        /// </summary>
        private const string SENHA_ADAPTIVE_GO = "ENCRYPTED_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// Encrypted key used in every audit checksum. It is decrypted and placed in the SQL text
        /// each time.
        /// </summary>
        private const string ch_int = "ENCRYPTED_CHECKSUM_KEY_PLACEHOLDER";
        private DelegateProgressoInstalacao progressoInstalacao;
        /// <summary>
        /// Manifests of sibling instance folders, keyed by folder path. verificaArquivosLocais
        /// builds it on first use for the product it was given and reuses it until someone sets it
        /// to null.
        /// </summary>
        private IDictionary<string, IDictionary<string, string>> dicionariosBaixados;
        private Thread threadAtualizacao;
        private Thread threadMonitoramento;
        /// <summary>
        /// Shared with the worker threads without locks. estaRodando is the stop signal; the next
        /// two flags are set by each loop and cleared in its finally block.
        /// </summary>
        private bool estaRodando = false;
        private bool executandoAtualizacao = false;
        private bool executandoMonitoramento = false;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Update thread body. It runs once at once, then every 600 seconds, sleeping one second at
        /// a time so Stop is noticed quickly. Each cycle reloads the launcher ini, refreshes the
        /// installation data at most every 1800 seconds, picks the automatic version and runs
        /// ExecutaUpdatePista. When enabled, it then updates the back-office instances at most
        /// hourly. An exception inside a cycle is logged and the loop goes on.
        /// </summary>
        private void executaAtualizacao()
        {
            logger.Trace(string.Empty);
            int WHILE_TIMEOUT = 600; //10 minutos
            bool primeiraExecucao = true;
            executandoAtualizacao = true;
            diretorioAtual = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            diretorioVersao = Path.Combine(diretorioAtual, "ArquivosVersao");
            pathArquivosMD5 = Path.Combine(diretorioAtual, "Arquivos.md5");
            DadosInstalacaoAdaptiveGO dadosInstalacao = new DadosInstalacaoAdaptiveGO();
            DateTime? dataAdaptiveGO = null;
            DateTime? dataRetaguarda = null;
            // From here on, progress on every thread goes to the debug log.
            progressoInstalacao = progressoInstalacaoWorker;

            try
            {
                while (estaRodando)
                {
                    try
                    {
                        int timer = 0;
                        logger.Debug("Aguardando Intervalo de Atualização.");
                        while (!primeiraExecucao && estaRodando && timer < WHILE_TIMEOUT)
                        {
                            Thread.Sleep(1000);
                            timer++;
                        }
                        if (!estaRodando)
                            break;
                        // The cycle is skipped while another copy runs. primeiraExecucao stays
                        // true, so the skipped sleep makes the check repeat without pause until
                        // the other process exits.
                        if (maisDeUmProcessoRodando())
                        {
                            logger.Info("Aguardando outros módulos serem fechados.");
                            continue;
                        }
                        primeiraExecucao = false;
                        var CNF = AdaptiveCNF.ReadINI();
                        if (ObtemConfiguracaoComputadorPista(CNF, out ConfigAdaptiveLauncher configuracaoVersao))
                        {
                            // An exception from the fetch skips the timestamp, so the next cycle
                            // tries again. A parse failure is caught inside, and the timestamp is
                            // still set.
                            if (!dataAdaptiveGO.HasValue || (DateTime.Now.Subtract(dataAdaptiveGO.Value).TotalSeconds >= INTERVALO_LOGIN_ADAPTIVE_GO))
                            {
                                string jsonDadosInstalacao = ObtemDadosInstalacaoAdaptiveGo(true, configuracaoVersao.Dominio, configuracaoVersao.UuidEmpresa, USUARIO_ADAPTIVE_GO, DecryptRijndael(SENHA_ADAPTIVE_GO), string.Empty);
                                try
                                {
                                    dadosInstalacao = JsonConvert.DeserializeObject<DadosInstalacaoAdaptiveGO>(jsonDadosInstalacao);
                                    // The sync URL is saved to the launcher ini only when the
                                    // response includes the list of terminal servers.
                                    if(dadosInstalacao.lista_servidor_terminal != null)
                                    {
                                        configuracaoVersao.UrlSincronizador = dadosInstalacao.DadosInstalacao.url_sincronizador;
                                        salvaConfiguracaoComputadorPista(CNF, configuracaoVersao);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    progressoInstalacao("Erro ao obter dados do AdaptiveGO. " + ex.Message);
                                }
                                dataAdaptiveGO = DateTime.Now;
                            }
                            // The version is chosen again every cycle from the cached data, even
                            // when the fetch was skipped.
                            dadosInstalacao.VersaoSelecionada = dadosInstalacao.DadosInstalacao.VersaoAutomatica();
                            if (dadosInstalacao.VersaoSelecionada == null)
                            {
                                logger.Error("Não foi encontrada uma versão padrão para a atualização automática.");
                            }
                            else
                            {
                                ExecutaUpdatePista(configuracaoVersao, dadosInstalacao, false);
                            }
                        }

                        // Back-office auto-update is opt-in through
                        // AtualizacaoAutomaticaRetaguarda = S in the AdaptiveLauncher section. The
                        // timestamp is set after the run whatever it returned.
                        if (CNF.ContainsKey("AdaptiveLauncher") && CNF["AdaptiveLauncher"].ContainsKey("AtualizacaoAutomaticaRetaguarda") && CNF["AdaptiveLauncher"]["AtualizacaoAutomaticaRetaguarda"] == "S")
                        {
                            if (!dataRetaguarda.HasValue || (DateTime.Now.Subtract(dataRetaguarda.Value).TotalSeconds >= INTERVALO_ATUALIZACAO_RETAGUARDA))
                            {
                                ExecutaUpdateRetaguarda();
                                dataRetaguarda = DateTime.Now;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
            }
            finally
            {
                executandoAtualizacao = false;
                logger.Info("Parou Thread de Atualização.");
            }
        }
        /// <summary>
        /// Monitoring thread body. It ends at once when the launcher is not configured. Otherwise,
        /// every 60 seconds, it starts services that are installed but stopped, decides whether the
        /// database accepts trust logins, and records changes. The config is read only once, so
        /// later config changes reach this thread only after a restart.
        /// </summary>
        private void executaMonitoramento()
        {
            logger.Trace(string.Empty);
            int WHILE_TIMEOUT = TEMPO_OCIOSO_ATUALIZACAO;
            bool primeiraExecucao = true;
            executandoMonitoramento = true;
            bool tabelaAuditoriaVerificada = false;
            try
            {
                var pathHbaConf = string.Empty;
                // pg_hba.conf is looked up once. An empty path skips the file scan, and only the
                // connection test is used.
                PUUtil.BuscarArquivoPostgresql("pg_hba.conf", ref pathHbaConf, string.Empty);
                if (!pathHbaConf.Equals(string.Empty))
                {
                    var fi = new FileInfo(pathHbaConf);
                    logger.Info("Ultima escrita no arquivo pg_hba.conf [" + fi.LastWriteTime.ToString("G") + "]");
                }
                var CNF = AdaptiveCNF.ReadINI();
                if (!ObtemConfiguracaoComputadorPista(CNF, out ConfigAdaptiveLauncher config))
                {
                    logger.Info("Adaptive Launcher não configurado.");
                    return;
                }
                while (estaRodando)
                {
                    try
                    {
                        int timer = 0;
                        logger.Debug("Aguardando Intervalo de Atualização.");
                        while (!primeiraExecucao && estaRodando && timer < WHILE_TIMEOUT)
                        {
                            Thread.Sleep(1000);
                            timer++;
                        }
                        if (!estaRodando)
                            break;
                        if (maisDeUmProcessoRodando())
                        {
                            logger.Info("Aguardando outros módulos serem fechados.");
                            continue;
                        }
                        primeiraExecucao = false;
                        monitorarServicos(config);
                        bool bancoEmTrust = false;
                        // Defaults to now when the file is unknown; this time goes into the audit
                        // text.
                        DateTime dataModificacaoArquivo = DateTime.Now;
                        if (!pathHbaConf.Equals(string.Empty))
                        {
                            var fi = new FileInfo(pathHbaConf);
                            dataModificacaoArquivo = fi.LastWriteTime;
                            verificaBancoEmTrustArquivo(fi, out bancoEmTrust);
                        }
                        // The connection test with a wrong password is the second way to detect
                        // trust, used when the file scan found none.
                        if (!bancoEmTrust)
                        {
                            verificaBancoEmTrustConexao(config, out bancoEmTrust);
                        }
                        // The first successful table check ends that cycle without recording, so
                        // the first record comes one period later.
                        if (!tabelaAuditoriaVerificada)
                        {
                            if (VerificaTabelaAuditoriaCriada(config))
                            {
                                tabelaAuditoriaVerificada = true;
                                continue;
                            }
                        }
                        registraMonitoramentoBanco(config, bancoEmTrust, dataModificacaoArquivo);
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex.ToString());
                    }
                }
                if (!pathHbaConf.Equals(string.Empty))
                {
                    var fi = new FileInfo(pathHbaConf);
                    logger.Info("Ultima escrita no arquivo pg_hba.conf [" + fi.LastWriteTime.ToString("G") + "]");
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
            }
            finally
            {
                executandoMonitoramento = false;
                logger.Info("Parou Thread de Monitoramento.");
            }
        }
        /// <summary>
        /// Default progress sink on the background thread; it only writes to the debug log.
        /// </summary>
        void progressoInstalacaoWorker(string log)
        {
            logger.Debug(log);
        }
        /// <summary>
        /// Puts each listed staging file into the install folder, following the profile rules.
        /// Rules ending in a backslash are folders, rules starting with * are extensions, and the
        /// rest are relative file paths. A [NAO_ATUALIZAR] match skips a file only when it already
        /// exists in the install. On Windows, a [COPIAR_SYS] match also copies the installed file
        /// into the system directory.
        /// </summary>
        private bool instalaArquivosVersao(string diretorioInstalacao, IList<string> listaNaoAtualizar, IList<string> listaCopiarSys, IDictionary<string, string> dicionarioArquivosMd5Versao)
        {
            logger.Trace(string.Empty);
            try
            {
                // Folder rules keep their case and trailing backslash. Extension rules are
                // lowercased to compare with the lowercased extension.
                List<string> listaDiretoriosNaoAtualizar = listaNaoAtualizar.Where(s => s.EndsWith(@"\")).ToList();
                List<string> listaTiposNaoAtualizar = listaNaoAtualizar.Where(s => s.StartsWith("*")).Select(s => s.ToLower()).ToList();

                List<string> listaDiretoriosCopiarSys = listaCopiarSys.Where(s => s.EndsWith(@"\")).ToList();
                List<string> listaTiposCopiarSys = listaCopiarSys.Where(s => s.StartsWith("*")).Select(s => s.ToLower()).ToList();

                foreach (string key in dicionarioArquivosMd5Versao.Keys)
                {
                    var caminhoRelativo = key;
                    if (!SOWindows)
                        caminhoRelativo = caminhoRelativo.Replace("\\", "/");
                    progressoInstalacao("Instalando arquivo: " + caminhoRelativo);
                    // The staging path keeps the .zip name; the install path drops it.
                    var pathVersao = Path.Combine(diretorioVersao, caminhoRelativo.Remove(0, 1));
                    var pathInstalacao = Path.Combine(diretorioInstalacao, caminhoRelativo.Remove(0, 1).Replace(".zip", ""));
                    verificaDiretorioCriado(Path.GetDirectoryName(pathInstalacao), false);

                    logger.Debug("NAO_ATUALIZAR");
                    // Walks up from the file's folder. Example: \a\b\f.dll.zip checks a\b\ and
                    // then a\, and stops when getDir returns an empty string.
                    var dir = getDir(caminhoRelativo);
                    var constaNaLista = false;
                    while (!dir.Equals(string.Empty))
                    {
                        if (listaDiretoriosNaoAtualizar.Contains(dir + @"\"))
                        {
                            constaNaLista = true;
                            break;
                        }
                        dir = getDir(dir);
                    }
                    // Example: \x\lib.DLL.zip gives an install path ending in lib.DLL, so the
                    // pattern is *.dll.
                    var extensao = @"*." + Path.GetExtension(pathInstalacao).ToLower().Replace(".", "");

                    if (listaTiposNaoAtualizar.Count(s => s == extensao) > 0 && File.Exists(pathInstalacao))
                        constaNaLista = true;

                    if (listaNaoAtualizar.Contains(caminhoRelativo.Remove(0, 1).Replace(".zip", "")) && File.Exists(pathInstalacao))
                        constaNaLista = true;

                    // Existing files covered by a rule are left alone; a missing file is installed
                    // even when a rule covers it.
                    if (File.Exists(pathInstalacao) && constaNaLista)
                        continue;

                    logger.Debug("COPIAR_PARA_SYSTEM_32...");

                    dir = getDir(caminhoRelativo);
                    constaNaLista = false;

                    if (SOWindows)
                    {
                        // Same upward walk as above, now against the system-copy folder rules.
                        while (!dir.Equals(string.Empty))
                        {
                            if (listaDiretoriosCopiarSys.Contains(dir + @"\"))
                            {
                                constaNaLista = true;
                                break;
                            }
                            dir = getDir(dir);
                        }
                        extensao = @"*." + Path.GetExtension(pathInstalacao).ToLower().Replace(".", "");

                        if (listaTiposCopiarSys.Count(s => s == extensao) > 0 && File.Exists(pathInstalacao))
                            constaNaLista = true;

                        if (listaCopiarSys.Contains(caminhoRelativo.Remove(0, 1).Replace(".zip", "")) && File.Exists(pathInstalacao))
                            constaNaLista = true;
                    }

                    // Only staged .zip files are extracted into the install; a staged name without
                    // .zip is not copied here.
                    if (Path.GetExtension(pathVersao).ToLower().Replace(".", "").Equals("zip"))
                    {
                        ZipUtil.DescompactarArquivo(pathVersao, pathInstalacao);
                    }

                    // The target keeps only the file name. Two rules that match files of the same
                    // name in different folders therefore overwrite each other in the system
                    // directory.
                    if (constaNaLista)
                    {
                        var pathDestino = Path.Combine(Environment.SystemDirectory, Path.GetFileName(caminhoRelativo).Replace(".zip", ""));
                        File.Copy(pathInstalacao, pathDestino, true);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                progressoInstalacao("Erro ao instalar os arquivos: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Returns the parent folder of a relative path without its leading separator. It returns
        /// empty at the top, and also on any error, which ends the callers' upward walks. Example:
        /// a\b gives a, and a gives an empty string.
        /// </summary>
        private string getDir(string path)
        {
            logger.Debug(path);
            try
            {
                var ret = Path.GetDirectoryName(path);
                logger.Debug(ret);
                if (ret.Length > 0)
                    if (ret[0] == Path.DirectorySeparatorChar)
                        ret = ret.Remove(0, 1);
                logger.Debug(ret);
                return ret;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Reads profile.txt from the staging folder and drops the service list.
        /// </summary>
        private bool obtemProfile(out IList<string> listaNaoAtualizar, out IList<string> listaNaoDeletar, out IList<string> listaCopiarSys, out IList<string> listaPastasCompactadas)
        {
            var path = Path.Combine(diretorioVersao, "profile.txt");
            return obtemProfile(path, out listaNaoAtualizar, out listaNaoDeletar, out listaCopiarSys, out _, out listaPastasCompactadas);
        }
        /// <summary>
        /// Reads [PASTAS_COMPACTADAS] from the remote profile, downloaded into the temp folder,
        /// when url is set; otherwise from dir. Listed entries are folders shipped as one zip.
        /// </summary>
        private bool obtemPastasCompactadas(string url, string dir, out IList<string> listaPastasCompactadas)
        {
            listaPastasCompactadas = new List<string>();
            var path = Path.Combine(dir, "profile.txt");
            try
            {
                if (!url.Equals(string.Empty))
                {
                    path = Path.Combine(Path.GetTempPath(), "profile.txt");
                    using (WebClient client = new WebClient())
                    {
                        if (!downloadArquivo(true, Path.GetDirectoryName(path), url, @"/profile.txt", client, 0, out var _))
                            return false;
                    }
                }
                return obtemProfile(path, out _, out _, out _, out _, out listaPastasCompactadas);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Also false when no [SERVICOS] line parsed, so the caller falls back to its default list.
        /// </summary>
        private bool obtemServicosProfile(string path, out IDictionary<string, Servico> servicos)
        {
            return obtemProfile(path, out _, out _, out _, out servicos, out _) && servicos.Count > 0;
        }
        /// <summary>
        /// Parses an INI-like profile. Each known header line, matched exactly and
        /// case-sensitively, opens a section that runs to the next known header or the end of file.
        /// Every line inside is added as is, blank ones included. A missing section gives an empty
        /// list, and an unknown header becomes content of the section above it. Returns false only
        /// when the file is missing or cannot be read.
        /// </summary>
        private bool obtemProfile(string path, out IList<string> listaNaoAtualizar, out IList<string> listaNaoDeletar, out IList<string> listaCopiarSys, out IDictionary<string, Servico> servicos, out IList<string> listaPastasCompactadas)
        {
            logger.Trace(string.Empty);
            listaNaoAtualizar = new List<string>();
            listaNaoDeletar = new List<string>();
            listaCopiarSys = new List<string>();
            servicos = new Dictionary<string, Servico>();
            listaPastasCompactadas = new List<string>();
            try
            {
                if (!File.Exists(path))
                {
                    progressoInstalacao("Arquivo profile não existente.");
                    return false;
                }
                IList<string> linhas = File.ReadAllLines(path).ToList();
                IList<Profile> listaIndices = new List<Profile>();
                listaIndices.Add(new Profile { Index = linhas.IndexOf("[NAO_ATUALIZAR]"), Tipo = ProfileType.NaoAtualizar });
                listaIndices.Add(new Profile { Index = linhas.IndexOf("[NAO_DELETAR]"), Tipo = ProfileType.NaoDeletar });
                listaIndices.Add(new Profile { Index = linhas.IndexOf("[COPIAR_SYS]"), Tipo = ProfileType.CopiarSys });
                listaIndices.Add(new Profile { Index = linhas.IndexOf("[SERVICOS]"), Tipo = ProfileType.Servicos });
                listaIndices.Add(new Profile { Index = linhas.IndexOf("[PASTAS_COMPACTADAS]"), Tipo = ProfileType.PastasCompactadas });
                listaIndices = listaIndices.Where(p => p.Index >= 0).OrderBy(p => p.Index).ToList();
                for (int i = 0; i < listaIndices.Count; i++)
                {
                    var index = linhas.Count;
                    if (i < listaIndices.Count - 1)
                        index = listaIndices[i + 1].Index;
                    for (int j = listaIndices[i].Index + 1; j < index; j++)
                    {
                        switch (listaIndices[i].Tipo)
                        {
                            case ProfileType.NaoAtualizar:
                                listaNaoAtualizar.Add(linhas[j]);
                                break;
                            case ProfileType.NaoDeletar:
                                listaNaoDeletar.Add(linhas[j]);
                                break;
                            case ProfileType.CopiarSys:
                                listaCopiarSys.Add(linhas[j]);
                                break;
                            case ProfileType.Servicos:
                                // A service line is name=JSON split on every =. A JSON value that
                                // contains = is therefore rejected as out of pattern. A repeated
                                // name throws in Add and is logged, and the first entry is kept.
                                var resultado = linhas[j].Split(new string[] { "=" }, StringSplitOptions.None);
                                if (resultado.Length != 2)
                                {
                                    logger.Error("Não foi possível identificar o serviço na linha " + j + " do arquivo 'profile.txt'. Fora do Padrão: " + linhas[j]);
                                    break;
                                }
                                try
                                {
                                    servicos.Add(resultado[0].Trim(), JsonConvert.DeserializeObject<Servico>(resultado[1]));
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Não foi possível identificar o serviço na linha " + j + " do arquivo 'profile.txt'. Fora do Padrão: " + linhas[j] + ". Erro retornado: " + ex.Message);
                                    break;
                                }
                                break;
                            case ProfileType.PastasCompactadas:
                                listaPastasCompactadas.Add(linhas[j]);
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                progressoInstalacao("Erro ao ler arquivo profile. " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Depth-first, so a folder left empty once its children are removed is deleted too. The
        /// root itself is kept.
        /// </summary>
        private void removeDiretoriosVazios(string raiz)
        {
            foreach (var d in Directory.GetDirectories(raiz))
            {
                removeDiretoriosVazios(d);
                if (Directory.GetFiles(d).Length == 0 && Directory.GetDirectories(d).Length == 0)
                {
                    Directory.Delete(d, false);
                }
            }
        }
        /// <summary>
        /// Creates the folder if it is missing and sets its attributes: hidden for staging folders,
        /// normal otherwise. This also clears a hidden flag set earlier.
        /// </summary>
        private void verificaDiretorioCriado(string diretorio, bool ocultar)
        {
            if (!Directory.Exists(diretorio))
            {
                Directory.CreateDirectory(diretorio);
            }
            if (ocultar)
            {
                DirectoryInfo diInfo = new DirectoryInfo(diretorio);
                diInfo.Attributes = FileAttributes.Hidden | FileAttributes.Directory;
            }
            else
            {
                DirectoryInfo diInfo = new DirectoryInfo(diretorio);
                diInfo.Attributes = FileAttributes.Directory | FileAttributes.Normal;
            }
        }
        /// <summary>
        /// Stores the whole config as encrypted JSON under Config in the PetrosUpdateService
        /// section, adding both if absent. It changes the given dictionary and returns it.
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> ObtemPetrosIniInstalacao(ConfigAdaptiveLauncher configuracaoComputadorPista, IDictionary<string, IDictionary<string, string>> CNF)
        {
            if (!CNF.ContainsKey("PetrosUpdateService"))
                CNF.Add("PetrosUpdateService", new Dictionary<string, string>());
            if (!CNF["PetrosUpdateService"].ContainsKey("Config"))
                CNF["PetrosUpdateService"].Add("Config", string.Empty);
            CNF["PetrosUpdateService"]["Config"] = EncryptRijndael(JsonConvert.SerializeObject(configuracaoComputadorPista));
            return CNF;
        }
        /// <summary>
        /// The reverse of the above. It returns false when the key is missing or decryption or
        /// parsing fails; the out value is then a new empty config.
        /// </summary>
        public bool ObtemConfiguracaoComputadorPista(IDictionary<string, IDictionary<string, string>> CNF, out ConfigAdaptiveLauncher configuracaoComputadorPista)
        {
            logger.Trace(string.Empty);
            configuracaoComputadorPista = new ConfigAdaptiveLauncher();
            try
            {
                if (!(CNF.ContainsKey("PetrosUpdateService") && CNF["PetrosUpdateService"].ContainsKey("Config")))
                {
                    logger.Info("Adaptive Launcher Service não foi configurado.");
                    return false;
                }
                var config = DecryptRijndael(CNF["PetrosUpdateService"]["Config"]);
                configuracaoComputadorPista = JsonConvert.DeserializeObject<ConfigAdaptiveLauncher>(config);
                return true;
            }
            catch (Exception ex)
            {
                logger.Info("Não foi possível obter a configuração. " + ex.Message);
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Expects the section and key to exist, as they do after ObtemConfiguracaoComputadorPista
        /// succeeded on the same dictionary. Otherwise the indexer throws and false is returned. It
        /// writes the launcher's own ini.
        /// </summary>
        private bool salvaConfiguracaoComputadorPista(IDictionary<string, IDictionary<string, string>> CNF, ConfigAdaptiveLauncher configuracaoComputadorPista)
        {
            logger.Trace(string.Empty);
            try
            {
                CNF["PetrosUpdateService"]["Config"] = EncryptRijndael(JsonConvert.SerializeObject(configuracaoComputadorPista));
                AdaptiveCNF.ForceWriteINI(CNF);
                return true;
            }
            catch (Exception ex)
            {
                logger.Info("Não foi possível salvar a configuração. " + ex.Message);
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Point-of-sale overload: product pdv, no compressed folders.
        /// </summary>
        private bool sincronizaDiretorioOnline(bool manual, string diretorio, string url, string MD5Diretorio, ref IDictionary<string, string> DicionarioArquivosMD5Diretorio)
        {
            return sincronizaDiretorioOnline(manual, "pdv", diretorio, url, MD5Diretorio, ref DicionarioArquivosMD5Diretorio);
        }
        private bool sincronizaDiretorioOnline(bool manual, string produto, string diretorio, string url, string MD5Diretorio, ref IDictionary<string, string> DicionarioArquivosMD5Diretorio)
        {
            return sincronizaDiretorioOnline(manual, produto, diretorio, url, MD5Diretorio, new List<string>(), ref DicionarioArquivosMD5Diretorio);
        }
        /// <summary>
        /// Downloads the remote manifest to pathArquivosMD5. If its MD5 differs from MD5Diretorio,
        /// it deletes local files missing from the remote list and then downloads changed and new
        /// files. For products other than pdv, a file with the same hash in a sibling instance
        /// folder is copied instead of downloaded, and the folder is not hidden. Non-manual runs
        /// stop when estaRodando clears. Callers copy the manifest into the target folder after
        /// success.
        /// </summary>
        private bool sincronizaDiretorioOnline(bool manual, string produto, string diretorio, string url, string MD5Diretorio, IList<string>listaPastasCompactadas, ref IDictionary<string, string> DicionarioArquivosMD5Diretorio)
        {
            logger.Trace(string.Empty);
            logger.Debug("manual=" + manual.ToString() + ";produto=" + produto + ";diretorio=" + diretorio + ";url=" + url + ";MD5Diretorio=" + MD5Diretorio + ";");
            IDictionary<string, string> arquivosMd5 = new Dictionary<string, string>();
            progressoInstalacao("Sincronizando diretório " + diretorio + " com a url " + url);
            try
            {
                // Other products keep extracted files on disk through downloadArquivo's
                // descompactar flag. That is what lets verificaArquivosLocais reuse them for other
                // instances.
                bool manterCopiadoDiretorioLocal = produto != "pdv";
                verificaDiretorioCriado(diretorio, !manterCopiadoDiretorioLocal);
                using (WebClient client = new WebClient())
                {
                    // The file lands in the folder of pathArquivosMD5 under its fixed name, so
                    // pathArquivosMD5 must already end in Arquivos.md5.
                    if (!downloadArquivo(manual, Path.GetDirectoryName(pathArquivosMD5), url, @"/Arquivos.md5", client, 0, out var msgErro))
                    {
                        progressoInstalacao("Erro ao baixar o arquivo Arquivos.md5. " + msgErro);
                        return false;
                    }
                    if (!validaArquivosMD5(pathArquivosMD5))
                    {
                        progressoInstalacao("Arquivo MD5 inválido.");
                        return false;
                    }
                    if (!obtemDicionarioMd5(pathArquivosMD5, out arquivosMd5))
                        return false;
                    var md5VersaoOnline = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathArquivosMD5)));
                    logger.Debug("md5VersaoOnline=" + md5VersaoOnline);
                    // Equal hashes mean the local set already matches. Nothing is downloaded, and
                    // the method returns true.
                    if (md5VersaoOnline != MD5Diretorio)
                    {
                        foreach (string nomeArquivo in DicionarioArquivosMD5Diretorio.Keys)
                        {
                            if (!arquivosMd5.ContainsKey(nomeArquivo))//se o arquivo que está na pasta local tiver sido excluido da versao online
                            {
                                progressoInstalacao("Removendo arquivo " + nomeArquivo);
                                File.Delete(Path.Combine(diretorio, nomeArquivo.Remove(0, 1)));
                            }
                            if (!manual && !estaRodando)
                                return false;
                        }
                        var arqs = new List<string>();
                        logger.Trace("verificando o que já tem baixado...");
                        foreach (string nomeArquivo in DicionarioArquivosMD5Diretorio.Keys)
                        {
                            var md5Online = arquivosMd5.ContainsKey(nomeArquivo) ? arquivosMd5[nomeArquivo] : "";
                            logger.Debug("Verificando arquivo [" + nomeArquivo + "] MD5 Diretório [" + DicionarioArquivosMD5Diretorio[nomeArquivo] + "] + MD5Online [" + md5Online + "]");
                            // Files present only locally were handled above. Here only files in
                            // both lists with different hashes are queued.
                            if (arquivosMd5.ContainsKey(nomeArquivo) && arquivosMd5[nomeArquivo] != DicionarioArquivosMD5Diretorio[nomeArquivo])
                            {
                                if (manterCopiadoDiretorioLocal)
                                {
                                    verificaArquivosLocais(produto, nomeArquivo, arquivosMd5[nomeArquivo], diretorio, out var copiou);
                                    if (copiou)
                                        continue;
                                }
                                arqs.Add(nomeArquivo);
                            }
                            if (!manual && !estaRodando)
                                return false;
                        }
                        // Files that are new in the remote list are queued, unless a sibling
                        // instance supplied them.
                        foreach (string nomeArquivo in arquivosMd5.Keys)
                        {
                            if (!DicionarioArquivosMD5Diretorio.ContainsKey(nomeArquivo))
                            {
                                if (manterCopiadoDiretorioLocal)
                                {
                                    verificaArquivosLocais(produto, nomeArquivo, arquivosMd5[nomeArquivo], diretorio, out var copiou);
                                    if (copiou)
                                        continue;
                                }
                                arqs.Add(nomeArquivo);
                            }

                            if (!manual && !estaRodando)
                                return false;
                        }
                        for (int cont = 0; cont < arqs.Count; cont++)
                        {
                            var nomeArquivo = arqs[cont];
                            // The percentage is the queue position. Example: item 5 of 20 reports
                            // 25%. The first item reports 0%, which downloadArquivo does not
                            // display.
                            if (!downloadArquivo(manual, diretorio, url, nomeArquivo, client, Convert.ToInt32((double)cont / arqs.Count * 100), manterCopiadoDiretorioLocal, listaPastasCompactadas, out msgErro))
                            {
                                progressoInstalacao("Erro ao baixar arquivo [" + nomeArquivo + "]");
                                return false;
                            }
                            if (!manual && !estaRodando)
                                return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("Erro ao tentar realizar o Download do arquivo . " + ex);
                return false;
            }
        }
        /// <summary>
        /// Repoints pathArquivosMD5 to the temp folder and downloads the remote manifest there. The
        /// shared field stays on the temp path afterwards.
        /// </summary>
        private bool ObtemArquivosMd5(string url, out IDictionary<string, string> arquivosMd5, out string msgErro)
        {
            logger.Trace(string.Empty);
            logger.Debug("url=" + url);
            msgErro = string.Empty;
            arquivosMd5 = new Dictionary<string, string>();
            try
            {
                pathArquivosMD5 = Path.Combine(Path.GetTempPath(), "Arquivos.md5");
                using (WebClient client = new WebClient())
                {
                    if (!downloadArquivo(true, Path.GetDirectoryName(pathArquivosMD5), url, @"/Arquivos.md5", client, 0, out msgErro))
                    {
                        return false;
                    }
                }

                return obtemDicionarioMd5(pathArquivosMD5, out arquivosMd5);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                msgErro = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Uses the staging profile when url is empty, which requires diretorioVersao to be set.
        /// Otherwise it downloads the remote profile into the temp folder.
        /// </summary>
        private bool ObtemServicosProfileVersao(string url, out IDictionary<string, Servico> servicos, out string msgErro)
        {
            logger.Trace(string.Empty);
            logger.Debug("url=" + url);
            servicos = new Dictionary<string, Servico>();
            msgErro = string.Empty;
            try
            {
                var path = Path.Combine(diretorioVersao, "profile.txt");
                if (!url.Equals(string.Empty))
                {
                    path = Path.Combine(Path.GetTempPath(), "profile.txt");
                    using (WebClient client = new WebClient())
                    {
                        if (!downloadArquivo(true, Path.GetDirectoryName(path), url, @"/profile.txt", client, 0, out msgErro))
                            return false;
                    }
                }
                return obtemServicosProfile(path, out servicos);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                msgErro = ex.Message;
                return false;
            }
        }
        public bool Download(string diretorio, string url, out string msgErro)
        {
            using (WebClient client = new WebClient())
            {
                return downloadArquivo(true, Path.GetDirectoryName(diretorio), Path.GetDirectoryName(url).Replace(@"\", @"/").Replace(@"https:/", @"https://").Replace(@"http:/", @"http://"), @"/" + Path.GetFileName(url), client, 100, false, new List<string>(), out msgErro);
            }
        }
        private bool downloadArquivo(bool manual, string diretorio, string url, string file, WebClient client, int percentualProgresso, out string msgErro)
        {
            return downloadArquivo(manual, diretorio, url, file, client, percentualProgresso, false, out msgErro);
        }
        private bool downloadArquivo(bool manual, string diretorio, string url, string file, WebClient client, int percentualProgresso, bool descompactar, out string msgErro)
        {
            return downloadArquivo(manual, diretorio, url, file, client, percentualProgresso, descompactar, new List<string>(), out msgErro);
        }

        /// <summary>
        /// Streams url + file in 2 KiB chunks into a .apd temp file next to the target, then moves
        /// it over the target. An interrupted transfer therefore never leaves a partial target.
        /// With descompactar, a .zip that is not in listaPastasCompactadas is extracted next to
        /// itself and then removed.
        /// </summary>
        private bool downloadArquivo(bool manual, string diretorio, string url, string file, WebClient client, int percentualProgresso, bool descompactar, IList<string> listaPastasCompactadas, out string msgErro)
        {
            logger.Debug("manual=" + manual.ToString() + ";diretorio=" + diretorio + ";url=" + url + ";file=" + file + ";descompactar=" + descompactar.ToString() + ";");
            msgErro = string.Empty;
            try
            {
                // On Linux the manifest key's backslashes become slashes for both the local path
                // and the URL.
                if (!SOWindows)
                    file = file.Replace("\\", "/");
                var mensagem = @"Baixando arquivo " + file;

                // Shown only when a callback exists and a non-zero percentage was given.
                if (progressoInstalacao != null && percentualProgresso != 0)
                {
                    mensagem += " (" + percentualProgresso.ToString() + "%)";
                    progressoInstalacao(mensagem);
                }
                var path = Path.Combine(diretorio, file.Remove(0, 1) + ".apd");
                verificaDiretorioCriado(Path.GetDirectoryName(path), false);
                if (File.Exists(path))
                    File.Delete(path);
                using (Stream stream = client.OpenRead(url + file.Replace(@"\", @"/")))
                {
                    byte[] buffer = new byte[2048];
                    using (FileStream fileStream = File.OpenWrite(path))
                    {
                        int bytesRead;
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream.Write(buffer, 0, bytesRead);
                            // Returning here leaves the .apd file in place; the next attempt
                            // deletes it first.
                            if (!manual && !estaRodando)
                                return false;
                        }
                    }
                }
                var pathDestino = Path.Combine(diretorio, file.Remove(0, 1));
                if (File.Exists(pathDestino))
                    File.Delete(pathDestino);
                File.Move(path, pathDestino);
                // Compressed-folder entries are compared without the leading separator and .zip.
                // Example: \plugins.zip matches the list entry plugins and stays zipped.
                if (descompactar && !listaPastasCompactadas.Contains(file.Remove(0, 1).Replace(".zip", "")))
                {
                    var pathDestinoDescompactado = pathDestino.Replace(".zip", "");
                    verificaDiretorioCriado(Path.GetDirectoryName(pathDestinoDescompactado), false);
                    if (Path.GetExtension(pathDestino).ToLower().Replace(".", "").Equals("zip"))
                    {
                        ZipUtil.DescompactarArquivo(pathDestino, pathDestinoDescompactado);
                    }
                    File.Delete(pathDestino);
                }
                return true;
            }
            catch (Exception ex)
            {
                msgErro = ex.Message;
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Ignores the result and returns what was parsed before any failure.
        /// </summary>
        private IDictionary<string, string> obtemDicionarioMd5(string pathArquivosMD5)
        {
            obtemDicionarioMd5(pathArquivosMD5, out var dic);
            return dic;
        }
        /// <summary>
        /// Parses "name||hash" lines into a dictionary. A line without the separator, an empty line
        /// or a repeated name throws. The file passed in is then deleted, so a later run fetches or
        /// rebuilds it. False is returned, with the entries read so far left in dic.
        /// </summary>
        private bool obtemDicionarioMd5(string pathArquivosMD5, out IDictionary<string, string> dic)
        {
            logger.Trace(string.Empty);
            logger.Debug("pathArquivoMD5=" + pathArquivosMD5);
            dic = new Dictionary<string, string>();

            try
            {
                var linhas = File.ReadAllLines(pathArquivosMD5).ToList();
                foreach (var l in linhas)
                {
                    var resultado = l.Split(new string[] { "||" }, StringSplitOptions.None);
                    dic.Add(resultado[0], resultado[1]);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("Não foi possível ler o Arquivos.md5: " + ex.Message);
                try
                {
                    logger.Info("Deletando arquivo para tentar baixar novamente...");
                    File.Delete(pathArquivosMD5);
                }
                catch (Exception exd)
                {
                    logger.Error("Não foi possível deletar o Arquivos.md5: " + exd.Message);
                }
                return false;
            }
        }
        /// <summary>
        /// Scans diretorioInstalacao for files named in the dictionary and hashes them. It writes
        /// the "name||hash" list to a temp file and returns that file's MD5 with the parsed list.
        /// When no file matches, both results stay empty. Errors are logged and rethrown.
        /// </summary>
        public void ObtemMd5Diretorio(IDictionary<string, string> dicionarioArquivosMD5, string diretorioInstalacao, out string md5, out IDictionary<string, string> arquivosMd5)
        {
            logger.Trace(string.Empty);
            md5 = string.Empty;
            arquivosMd5 = new Dictionary<string, string>();
            try
            {
                IList<string> linhas = new List<string>();
                obtemArquivosMd5(dicionarioArquivosMD5, diretorioInstalacao, diretorioInstalacao, true, ref linhas);
                if (linhas.Count == 0)
                    return;
                var pathInstalacaoMD5 = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                using (var writer = new StreamWriter(pathInstalacaoMD5))
                {
                    foreach (var str in linhas)
                    {
                        writer.WriteLine(str);
                    }
                }
                obtemDicionarioMd5(pathInstalacaoMD5, out arquivosMd5);
                md5 = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathInstalacaoMD5)));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Recursive scan producing manifest-style lines: the path relative to diretorioRaiz with
        /// backslashes and .zip appended. Example: root C:\i and file C:\i\bin\a.exe give
        /// \bin\a.exe.zip. A null dictionary keeps every file; otherwise only listed names are
        /// kept. Subfolders whose name starts with log, in any case, are skipped.
        /// </summary>
        private void obtemArquivosMd5(IDictionary<string, string> dicionarioArquivosMd5Versao, string diretorioRaiz, string diretorio, bool gerarMD5, ref IList<string> linhas)
        {
            logger.Trace(string.Empty);
            logger.Debug("diretorioRaiz: " + diretorioRaiz);
            logger.Debug("diretorio: " + diretorio);
            logger.Debug("gerarMd5: " + gerarMD5.ToString());
            IList<string> deletarArquivosZIP = new List<string>();
            foreach (string file in Directory.GetFiles(diretorio))
            {
                // Replace removes the root text wherever it appears, so the root must occur only
                // as the path's prefix.
                string nomeArquivoOriginal = file.Replace(diretorioRaiz, "").Replace("/", "\\");
                string nomeArquivo = nomeArquivoOriginal;
                // profile.txt at the root keeps its name. A name that already contains .zip
                // anywhere keeps its name as well.
                if (!nomeArquivoOriginal.Equals(@"\profile.txt") && !nomeArquivoOriginal.Contains(".zip"))
                {
                    nomeArquivo = nomeArquivoOriginal + ".zip";
                }
                if (dicionarioArquivosMd5Versao == null || dicionarioArquivosMd5Versao.ContainsKey(nomeArquivo))
                {
                    var extensao = Path.GetExtension(file).ToLower().Replace(".", "");
                    var md5 = string.Empty;
                    if (gerarMD5)
                    {
                        // Zipped staging files are hashed by their extracted content, the same way
                        // installed files are hashed. A zip that fails to extract is left out of
                        // the list and deleted after the scan, so it is downloaded again.
                        if (extensao.Equals("zip"))
                        {
                            var tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                            try
                            {
                                ZipUtil.DescompactarArquivo(file, tempDir);
                                md5 = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(tempDir)));
                            }
                            catch (Exception)
                            {
                                logger.Error("Erro ao descompactar arquivo [" + file + "]. Será excluido para ser baixado novamente.");
                                deletarArquivosZIP.Add(file);
                                continue;
                            }
                            finally
                            {
                                try
                                {
                                    if (File.Exists(tempDir))
                                    {
                                        File.Delete(tempDir);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    logger.Error("Erro ao tentar excluir arquivo temporário: " + ex);
                                }
                            }
                        }
                        else
                        {
                            md5 = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(file)));
                        }
                    }
                    linhas.Add(nomeArquivo + "||" + md5);
                    logger.Debug("linha: " + nomeArquivo + "||" + md5);
                }
            }
            foreach (var item in deletarArquivosZIP)
            {
                try
                {
                    File.Delete(item);
                }
                catch (Exception ex)
                {
                    logger.Error("Erro ao tentar excluir o arquivo [" + item + "]: " + ex);
                }
            }
            // Subfolders are scanned after this folder's files, which sets the line order of the
            // list.
            foreach (string d in Directory.GetDirectories(diretorio))
            {
                if(!Path.GetFileName(d).ToLower().StartsWith("log"))
                {
                    obtemArquivosMd5(dicionarioArquivosMd5Versao, diretorioRaiz, d, gerarMD5, ref linhas);
                }
            }
        }
        /// <summary>
        /// Kills only the first process whose name starts with Nome, ignoring case, and returns
        /// true. It also returns true when nothing matched, and false only if listing or Kill
        /// throws. Kill does not wait for the process to exit.
        /// </summary>
        private bool matarProcesso(string Nome)
        {
            logger.Info("Matando o Processo [" + Nome + "]");
            try
            {
                foreach (Process process in Process.GetProcesses())
                {
                    logger.Debug(process.ProcessName);
                    if (process.ProcessName.ToUpper().StartsWith(Nome.ToUpper()))
                    {
                        process.Kill();
                        return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// On Windows it looks for a service with exactly this name. Elsewhere it expects a unit
        /// file in /etc/systemd/system named after the lowercased name with spaces replaced by
        /// underscores, for example sincronizador_client.service. Then it asks systemctl whether
        /// the unit runs.
        /// </summary>
        public void VerificaStatusServico(string nomeServico, out bool instalado, out bool iniciado)
        {
            logger.Trace(string.Empty);
            logger.Debug("nomeServico: " + nomeServico);
            instalado = false;
            iniciado = false;
            if (SOWindows)
            {
                foreach (ServiceController sc in ServiceController.GetServices())
                {
                    if (sc.ServiceName == nomeServico)
                    {
                        instalado = true;
                        iniciado = sc.Status == ServiceControllerStatus.Running;
                    }
                }
            }
            else
            {
                var fileName = nomeServico.ToLower().Replace(" ", "_") + ".service";
                if (File.Exists(Path.Combine("/etc/systemd/system", fileName)))
                {
                    instalado = true;
                    getServiceStatus(fileName, out var rodando);
                    iniciado = rodando;
                }
            }
        }
        /// <summary>
        /// Runs systemctl status and looks for an output line that has both Active: and active
        /// (running). Any failure leaves rodando false.
        /// </summary>
        private static void getServiceStatus(string FileName, out bool rodando)
        {
            rodando = false;
            try
            {
                IList<string> lastProcessOutput = new List<string>();
                using (Process proc = new Process())
                {
                    var procStartInfo = new ProcessStartInfo();
                    procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    procStartInfo.FileName = "systemctl";
                    procStartInfo.Arguments = "status " + FileName;
                    procStartInfo.UseShellExecute = false;
                    procStartInfo.RedirectStandardOutput = true;
                    procStartInfo.StandardOutputEncoding = new UTF8Encoding();
                    proc.StartInfo = procStartInfo;
                    proc.OutputDataReceived += (sender, args) =>
                    {
                        lastProcessOutput.Add(args.Data);
                    };
                    proc.Start();
                    proc.BeginOutputReadLine();
                    // The parameterless WaitForExit also waits for the redirected output to
                    // finish, so every line has been collected before the scan.
                    proc.WaitForExit();
                }
                if(lastProcessOutput.Where(l=> l != null && l.Contains("Active:") && l.Contains("active (running)")).Count() > 0)
                {
                    rodando = true;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// On Windows, Golang services are stopped through nssm.exe in the given folder, and others
        /// through the service controller if running or paused. It then waits up to one minute for
        /// Stopped and kills the process by name prefix if the wait fails. On Linux it stops the
        /// unit named after NomeProcesso and always reports true.
        /// </summary>
        public bool PararServico(string diretorioInstalacao, Servico servico)
        {
            logger.Info("Parando o Serviço [" + servico + "]");
            if (SOWindows)
            {
                using (ServiceController sc = new ServiceController(servico.NomeServico))
                {
                    if (servico.Golang)
                    {
                        var path_nssm = Path.Combine(diretorioInstalacao, "nssm.exe");
                        var args_nssm = "stop \"" + servico.NomeServico + "\"";
                        Process p = new Process();
                        p.StartInfo = new ProcessStartInfo();
                        p.StartInfo.FileName = path_nssm;
                        p.StartInfo.Arguments = args_nssm;
                        p.Start();
                        p.WaitForExit();
                    }
                    else
                    {
                        if (sc.Status == ServiceControllerStatus.Running || sc.Status == ServiceControllerStatus.Paused)
                        {
                            sc.Stop();
                        }
                    }
                    try
                    {
                        // WaitForStatus throws after the timeout. The kill fallback then decides
                        // the return value.
                        sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 1, 0));
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                        if (!matarProcesso(servico.NomeProcesso))
                            return false;
                    }
                }
            }
            else
            {
                var fileName = servico.NomeProcesso.ToLower().Replace(" ", "_") + ".service";
                Process.Start("systemctl", "stop " + fileName).WaitForExit();
            }
            return true;
        }
        /// <summary>
        /// Mirror of PararServico. It waits up to TEMPO_OCIOSO_ATUALIZACAO seconds and returns
        /// whether the service is Running at that moment, so a slow start reports false. On Linux
        /// it always returns true.
        /// </summary>
        private bool iniciarServico(string diretorioInstalacao, Servico servico)
        {
            if (SOWindows)
            {
                using (ServiceController sc = new ServiceController(servico.NomeServico))
                {
                    if (servico.Golang)
                    {
                        var path_nssm = Path.Combine(diretorioInstalacao, "nssm.exe");
                        var args_nssm = "start \"" + servico.NomeServico + "\"";
                        Process p = new Process();
                        p.StartInfo = new ProcessStartInfo();
                        p.StartInfo.FileName = path_nssm;
                        p.StartInfo.Arguments = args_nssm;
                        p.Start();
                        p.WaitForExit();
                    }
                    else
                    {
                        if (sc.Status != ServiceControllerStatus.Running)
                        {
                            sc.Start();
                        }
                    }
                    try
                    {
                        sc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, TEMPO_OCIOSO_ATUALIZACAO));
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                    }
                    return sc.Status == ServiceControllerStatus.Running;
                }
            }
            else
            {
                var fileName = servico.NomeProcesso.ToLower().Replace(" ", "_") + ".service";
                Process.Start("systemctl", "start " + fileName).WaitForExit();
                return true;
            }
        }
        /// <summary>
        /// Kills the point-of-sale process by name prefix, then stops every installed, running
        /// service. Each failure adds a line, and the method returns true only when there are none.
        /// </summary>
        private bool pararTodosProgramas(string diretorio, IDictionary<string, Servico> servicos, out string MensagemErro)
        {
            logger.Trace(string.Empty);
            MensagemErro = string.Empty;
            StringBuilder MsgErro = new StringBuilder();
            try
            {
                if (!matarProcesso("FrenteCaixa"))
                {
                    MsgErro.AppendLine("Erro ao tentar matar o processo FrenteCaixa.exe");
                }
                foreach (var s in servicos.Values)
                {
                    if (s.Instalado && s.Iniciado)
                    {
                        if (!PararServico(diretorio, s))
                        {
                            MsgErro.AppendLine("Não foi possível parar o serviço: " + s);
                        }
                    }
                }
                MensagemErro = MsgErro.ToString();
                if (MensagemErro.Length > 0)
                {
                    logger.Error(MensagemErro);
                }
                return MensagemErro.Equals(string.Empty);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                MsgErro.AppendLine("Erro ao parar os processos: " + ex.Message);
                MensagemErro = MsgErro.ToString();
                return false;
            }
        }
        /// <summary>
        /// Overload for the update path, with the two synchronizer variants chosen by the server
        /// setting.
        /// </summary>
        public IDictionary<string, Servico> ObtemServicosDisponiveis(string diretorio, DadosInstalacaoAdaptiveGO dadosAdaptiveGo, string idServidorTerminal, out IDictionary<string, string> arqMd5)
        {
            return ObtemServicosDisponiveis(false, diretorio, dadosAdaptiveGo, idServidorTerminal, out arqMd5);
        }
        /// <summary>
        /// Builds the service list for an install and resolves each entry's real name and status.
        /// Entries come from [SERVICOS] in the remote or staging profile, or else from a fixed
        /// default list, plus one entry per dependency of the selected version. With a non-empty
        /// URL it downloads the remote manifest, which repoints pathArquivosMD5 to the temp folder,
        /// and returns it in arqMd5 for the availability checks.
        /// </summary>
        public IDictionary<string, Servico> ObtemServicosDisponiveis(bool todosPossiveis, string diretorio, DadosInstalacaoAdaptiveGO dadosAdaptiveGo, string idServidorTerminal, out IDictionary<string, string> arqMd5)
        {
            arqMd5 = null;
            var nomePastaInstalacao = Path.GetFileName(diretorio);
            string msgErro;
            // A null dadosAdaptiveGo, as in the monitoring call, means no download. The profile
            // then comes from diretorioVersao, which the update thread sets.
            var url = dadosAdaptiveGo != null ? dadosAdaptiveGo.VersaoSelecionada.url_atualizacao_frentecaixa : string.Empty;
            if (!url.Equals(string.Empty))
            {
                if (!ObtemArquivosMd5(url, out arqMd5, out msgErro))
                {
                    logger.Error(msgErro);
                }
            }
            var servicosDoProfile = ObtemServicosProfileVersao(url, out var servicos, out msgErro);
            if (!servicosDoProfile || servicos.Count == 0)
            {
                logger.Debug("Não conseguiu obter a lista de serviços do arquivo Profile.txt. Retornado a lista padrão...");

                servicos = new Dictionary<string, Servico>();

                if (todosPossiveis)
                {
                    servicos.Add("Sincronizador", new Servico() { NomeProcesso = "Sincronizador", NomeServico = "Petros - Sincronizador - " + nomePastaInstalacao });
                    servicos.Add("Sincronizador Client", new Servico() { NomeProcesso = "sincronizadorclient", NomeServico = "Petros - Agent Sincronizador - " + nomePastaInstalacao, Golang = true });
                }
                else if (!SincronizadorGoHabilitado(dadosAdaptiveGo, idServidorTerminal))
                {
                    servicos.Add("Sincronizador", new Servico() { NomeProcesso = "Sincronizador", NomeServico = "Petros - Sincronizador - " + nomePastaInstalacao });
                }
                else
                {
                    servicos.Add("Sincronizador Client", new Servico() { NomeProcesso = "sincronizadorclient", NomeServico = "Petros - Agent Sincronizador - " + nomePastaInstalacao, Golang = true });
                }

                servicos.Add("PdvCore", new Servico() { NomeProcesso = "pdvcore", NomeServico = "Petros - PDV Core - " + nomePastaInstalacao, Golang = true });
                servicos.Add("CompanyTec", new Servico() { NomeProcesso = "CompanyTec", NomeServico = "Petros - Automação de Bombas CompanyTec - " + nomePastaInstalacao });
                servicos.Add("Sem Parar", new Servico() { NomeProcesso = "SemParar", NomeServico = "Petros - Validador Sem Parar - " + nomePastaInstalacao });
                servicos.Add("Eztech", new Servico() { NomeProcesso = "Eztech", NomeServico = "Petros - Automação de Bombas Eztech - " + nomePastaInstalacao });
                servicos.Add("Catraca", new Servico() { NomeProcesso = "servidorcatraca", NomeServico = "Petros - Catraca - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Impressora Termica Pedidos", new Servico() { NomeProcesso = "impressorapedidos", NomeServico = "Petros - Impressora Termica Pedidos - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Microterminal FitBasico", new Servico() { NomeProcesso = "fitbasico", NomeServico = "Petros - Microterminal FitBasico - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Microterminal Scubaterm", new Servico() { NomeProcesso = "scubaterm", NomeServico = "Petros - Microterminal Scubaterm - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Sincronizador InforLub", new Servico() { NomeProcesso = "Inforlub", NomeServico = "Petros - Sincronizador InforLub - " + nomePastaInstalacao });
                servicos.Add("Monitor de Tanque", new Servico() { NomeProcesso = "medidor", NomeServico = "Petros - Monitor de Tanque - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Monitor de Tanque - OLD", new Servico() { NomeProcesso = "medidortanque", NomeServico = "Petros - Monitor de Tanque - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Perto Trap", new Servico() { NomeProcesso = "PertoTrap", NomeServico = "Petros - Perto Trap - " + nomePastaInstalacao });
                servicos.Add("Servidor Mobile", new Servico() { NomeProcesso = "servidormobile", NomeServico = "Petros - Servidor Mobile - " + nomePastaInstalacao, Golang = true });
                servicos.Add("Servidor Integrador Vendas", new Servico() { NomeProcesso = "leitorvendas", NomeServico = "Petros - Servidor Integrador Vendas - " + nomePastaInstalacao, Golang = true });
            }
            if(dadosAdaptiveGo != null && dadosAdaptiveGo.VersaoSelecionada.compatibilidade_produtos_pdv != null)
            {
                foreach (Dependencia dep in dadosAdaptiveGo.VersaoSelecionada.compatibilidade_produtos_pdv)
                {
                    // A dependency whose label equals an existing key makes Add throw.
                    servicos.Add(dep.label, new Servico() { Dependencia = dep, NomeProcesso = dep.label, NomeServico = dep.label, SubDir = string.Empty, Golang = true });
                }
            }
            foreach (Servico s in servicos.Values)
            {
                var instalado = false;
                var iniciado = false;
                // Profile names come without the install-folder suffix, which is added here after
                // a single space. The default names already include it.
                if (servicosDoProfile)
                {
                    if (!s.NomeServico.EndsWith(" "))
                        s.NomeServico += " ";
                    s.NomeServico += nomePastaInstalacao;
                }
                var nome = SOWindows ? s.NomeServico : s.NomeProcesso;
                string path = string.Empty;
                if (s.Dependencia != null)
                {
                    var newName = Path.GetFileName(s.Dependencia.url_instaladores);
                    // The configured folder is made relative and Windows-style, for example
                    // ./tools/x becomes tools\x. The archive keeps the file name from its URL.
                    s.Dependencia.PathInstalacao = Path.Combine(diretorio, s.Dependencia.Configuracao.diretorio.Replace("./", "").Replace("/", "\\"), newName);
                    // Installed means both the archive and its .md5 marker exist. For
                    // tipo_instalacao 2 these values stand; otherwise the service check below
                    // replaces Instalado and Iniciado.
                    s.Instalado = File.Exists(s.Dependencia.PathInstalacao) && File.Exists(Path.Combine(diretorio, s.Dependencia.Configuracao.diretorio.Replace("./", "").Replace("/", "\\"), ".md5"));
                    s.Iniciado = false;
                    s.Disponivel = true;
                    if (s.Dependencia.Configuracao.tipo_instalacao == 2)
                        continue;//foi removido
                    s.NomeProcesso = s.Dependencia.Configuracao.executavel;
                    path = Path.Combine(diretorio, s.Dependencia.Configuracao.diretorio.Replace("./", "").Replace("/", "\\"), "lsi.exe.config");
                }
                else
                {
                    s.Disponivel = false;
                    s.SubDir = string.Empty;
                    if (arqMd5 != null)
                    {
                        // Available when some manifest file name contains the process name and
                        // EXE, ignoring case; the first match's folder becomes SubDir. Example:
                        // \PdvCore\pdvcore.exe.zip for pdvcore gives SubDir \PdvCore.
                        var nomesDisponiveis = arqMd5.Keys.Where(k => Path.GetFileName(k).ToUpper().Contains(s.NomeProcesso.ToUpper()) && Path.GetFileName(k).ToUpper().Contains("EXE"));
                        s.Disponivel = nomesDisponiveis.Count() > 0;
                        if (s.Disponivel)
                        {
                            s.SubDir = Path.GetDirectoryName(nomesDisponiveis.First());
                        }
                        // Every backslash is removed from SubDir, so only a single-level folder
                        // forms a valid path. Example: \PdvCore becomes PdvCore.
                        path = Path.Combine(diretorio, s.SubDir.Replace(@"\", ""), "lsi.exe.config");
                    }
                }
                // If lsi.exe and its .config exist in that folder, the service name is read from
                // the nome.servico app setting and gets a fixed prefix. A missing setting throws.
                if (!path.Equals(string.Empty) && File.Exists(path) && File.Exists(path.Replace(".config", "")))
                {
                    var config = ConfigurationManager.OpenExeConfiguration(path.Replace(".config", ""));
                    var nomeServico = config.AppSettings.Settings["nome.servico"].Value;
                    nome = "Adaptive - " + nomeServico;
                }

                VerificaStatusServico(nome, out instalado, out iniciado);
                s.Instalado = instalado;
                s.Iniciado = iniciado;
            }
            return servicos;
        }
        /// <summary>
        /// True when there is no data, false when this server's GUID is not listed, otherwise
        /// whether its flag equals S.
        /// </summary>
        public bool SincronizadorGoHabilitado(DadosInstalacaoAdaptiveGO dadosAdaptiveGo, string identificadorServidor)
        {
            if (dadosAdaptiveGo == null)
            {
                return true;
            }
            var servidores = (dadosAdaptiveGo.lista_servidor_terminal ?? new ServidorTerminal[0]).Where(servidor => { return servidor.guid_servidor_terminal == identificadorServidor; });
            if (servidores.Count() == 0)
            {
                return false;//Sem dados de configuração.
            }
            return servidores.First().sincronizador_assicrono_habilitado.Equals("S");
        }
        /// <summary>
        /// Describes the classic synchronizer alone, with its current status. Here it counts as
        /// available when its process name appears anywhere in a manifest key, with no EXE test.
        /// </summary>
        public Servico ObtemSincronizadorAntigo(string diretorio, IDictionary<string, string> arqMd5)
        {
            logger.Trace(string.Empty);
            var nomePastaInstalacao = Path.GetFileName(diretorio);
            var s = new Servico() { NomeProcesso = "Sincronizador", NomeServico = "Petros - Sincronizador - " + nomePastaInstalacao };
            VerificaStatusServico(SOWindows ? s.NomeServico : s.NomeProcesso, out var instalado, out var iniciado);
            s.Instalado = instalado;
            s.Iniciado = iniciado;
            s.Disponivel = false;
            s.SubDir = string.Empty;
            if (arqMd5 != null)
            {
                var nomesDisponiveis = arqMd5.Keys.Where(k => k.ToUpper().Contains(s.NomeProcesso.ToUpper()));
                s.Disponivel = nomesDisponiveis.Count() > 0;
                if (s.Disponivel)
                {
                    s.SubDir = Path.GetDirectoryName(nomesDisponiveis.First());
                }
            }
            return s;
        }
        /// <summary>
        /// Reads the service list again, which downloads the remote manifest and profile again. It
        /// starts every service that is installed but not running; a failure is reported and the
        /// loop goes on.
        /// </summary>
        private void IniciarTodosServicos(string diretorio, DadosInstalacaoAdaptiveGO dadosInstalacao, string identificacaoServidor)
        {
            logger.Error(string.Empty);
            progressoInstalacao("Iniciando Serviços...");
            try
            {
                var servicos = ObtemServicosDisponiveis(diretorio, dadosInstalacao, identificacaoServidor, out var _);
                foreach (var s in servicos.Values)
                {
                    if (s.Instalado && !s.Iniciado)
                    {
                        progressoInstalacao("Iniciando Serviço [" + s.NomeServico + "]");
                        if (!iniciarServico(diretorio, s))
                        {
                            progressoInstalacao("Não foi possível iniciar o serviço: " + s.NomeServico);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                progressoInstalacao("Erro ao iniciar os servicos: " + ex.Message);
            }
        }
        /// <summary>
        /// Win32 call that fills in the tick count of the session's last keyboard or mouse input.
        /// </summary>
        [DllImport("User32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Must match the native layout. cbSize is set to the struct's size before the call.
        /// </summary>
        internal struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        /// <summary>
        /// Seconds since the last user input. The elapsed ticks are computed as uint, so the
        /// subtraction still works after TickCount wraps. Example: TickCount 1000 after a wrap and
        /// dwTime 4294966296 give 2000 ms, which is 2 s.
        /// </summary>
        private int ObtemTempoOcioso()
        {
            logger.Trace(string.Empty);

            int tempoOcioso = 0;
            try
            {
                // User32 só existe no Windows; sem ela não há entrada de usuário a esperar.
                if (!SOWindows)
                {
                    // Returning exactly the threshold passes the not-less-than test in
                    // ExecutaUpdatePista.
                    tempoOcioso = TEMPO_OCIOSO_ATUALIZACAO;
                    return tempoOcioso;
                }
                LASTINPUTINFO lii = new LASTINPUTINFO();
                lii.cbSize = (uint)Marshal.SizeOf(lii);
                GetLastInputInfo(ref lii);
                tempoOcioso = Convert.ToInt32(((uint)Environment.TickCount - lii.dwTime) / 1000);
                return tempoOcioso;
            }
            finally
            {
                logger.Debug("tempoOcioso=" + tempoOcioso);
            }
        }
        /// <summary>
        /// Refreshes the cached file info and flags trust when any line not starting with #
        /// contains trust in any case. It is a substring match over the whole line.
        /// </summary>
        private void verificaBancoEmTrustArquivo(FileInfo fi, out bool bancoEmTrust)
        {
            logger.Trace(string.Empty);
            bancoEmTrust = false;
            try
            {
                fi.Refresh();
                logger.Debug("Ultima escrita no arquivo pg_hba.conf [" + fi.LastWriteTime.ToString("G") + "]");
                using (FileStream file = fi.OpenRead())
                {
                    using (var reader = new StreamReader(file))
                    {
                        while (!reader.EndOfStream)
                        {
                            var str = reader.ReadLine();
                            if (!str.TrimStart().StartsWith("#"))
                            {
                                if (str.ToLower().Contains("trust"))
                                {
                                    bancoEmTrust = true;
                                    // This log line prints the last access time, not the write
                                    // time.
                                    logger.Info("Banco de Dados colocado em Trust em: " + fi.LastAccessTime.ToString("G"));
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error("Erro ao verificar se o banco de dados está em trust: " + ex);
            }
        }
        /// <summary>
        /// Opens a connection with a password that is known to be wrong. If it opens, the server is
        /// not checking passwords for this user and host, which the loop treats as trust.
        /// </summary>
        private void verificaBancoEmTrustConexao(ConfigAdaptiveLauncher config, out bool bancoEmTrust)
        {
            logger.Trace(string.Empty);
            bancoEmTrust = false;
            try
            {
                var conn_str = new StringBuilder();
                conn_str.Append("Host=" + config.DbHost);
                conn_str.Append(";Port=" + config.DbPort);
                conn_str.Append(";Database=" + config.DbName);
                conn_str.Append(";User=" + config.DbUser);
                conn_str.Append(";Password=senhaerrada");
                conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");
                try
                {
                    using (PgSqlConnection con = new PgSqlConnection(conn_str.ToString()))
                    {
                        con.Open();
                        bancoEmTrust = con.State == ConnectionState.Open;
                    }
                }
                catch (Exception)
                {
                    logger.Debug("Banco não está em trust.");
                }
            }
            catch (Exception ex)
            {
                logger.Error("Erro ao verificar se o banco de dados está em trust: " + ex);
            }
        }
        /// <summary>
        /// Adds an audit row to comando_sql only when the trust state differs from the last
        /// recorded one. Each row's checksum is upper-case MD5(MD5(timestamp || comando || user ||
        /// key)). The md5_petros_update parameter holds MD5(MD5(all checksums in id order || key)).
        /// The parameter is refreshed only if it matched before the insert, so an edited table
        /// still fails to match afterwards.
        /// </summary>
        private void registraMonitoramentoBanco(ConfigAdaptiveLauncher config, bool bancoEmTrust, DateTime dataModificacaoArquivo)
        {
            logger.Trace(string.Empty);
            try
            {
                var conn_str = new StringBuilder();
                conn_str.Append("Host=" + config.DbHost);
                conn_str.Append(";Port=" + config.DbPort);
                conn_str.Append(";Database=" + config.DbName);
                conn_str.Append(";User=" + config.DbUser);
                conn_str.Append(";Password=" + config.DbPassword);
                conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");
                using (PgSqlConnection con = new PgSqlConnection(conn_str.ToString()))
                {
                    con.Open();
                    var cmdUltimoRegistro = new PgSqlCommand()
                    {
                        CommandText = "SELECT * FROM comando_sql WHERE usuario_comando_sql = 'petros_update' AND split_part(comando, ';', 1) IN ('pg_hba_method_trust', 'pg_hba_method_no_trust') ORDER BY id_comando_sql DESC LIMIT 1",
                        CommandType = CommandType.Text,
                        Connection = con
                    };
                    var drUltimoRegistro = cmdUltimoRegistro.ExecuteReader();
                    // With no earlier record the state counts as not-trust, so a first not-trust
                    // reading writes nothing.
                    var ultimoRegistroTrust = (drUltimoRegistro.Read() ? (string)drUltimoRegistro["comando"] : string.Empty).Contains("pg_hba_method_trust");
                    var comando = bancoEmTrust ? "pg_hba_method_trust" : "pg_hba_method_no_trust";
                    // Example text: pg_hba_method_no_trust; Data modificação do arquivo:
                    // YYYY-MM-DD HH:mm:ss. The query above looks only at the part before the first
                    // semicolon.
                    comando = comando + "; Data modificação do arquivo: " + dataModificacaoArquivo.ToString("yyyy-MM-dd HH:mm:ss");
                    if (bancoEmTrust != ultimoRegistroTrust)
                    {
                        var checksumCalculado = string.Empty;
                        var checksumAtual = string.Empty;
                        var sqlCalculoHash = "SELECT COALESCE(upper(md5(md5(string_agg(checksum, '') || '" + DecryptRijndael(ch_int) + "'))), '') AS checksum_calculado\r\nFROM(SELECT checksum\r\nFROM comando_sql\r\nORDER BY id_comando_sql) AS r";
                        using (PgSqlCommand cmd = new PgSqlCommand(sqlCalculoHash, con))
                        {
                            cmd.CommandType = CommandType.Text;
                            var dr = cmd.ExecuteReader();
                            if (dr.Read())
                            {
                                checksumCalculado = (string)dr["checksum_calculado"];
                            }
                        }
                        using (PgSqlCommand cmd = new PgSqlCommand("SELECT valor_alfanumerico AS checksum_atual FROM sis_parametro WHERE id_parametro = 'md5_petros_update'", con))
                        {
                            cmd.CommandType = CommandType.Text;
                            var dr = cmd.ExecuteReader();
                            if (dr.Read())
                            {
                                checksumAtual = (string)dr["checksum_atual"];
                            }
                        }
                        using (PgSqlCommand cmd = new PgSqlCommand())
                        {
                            cmd.CommandType = CommandType.Text;
                            cmd.Connection = con;
                            var data = DateTime.Now;
                            // The same formatted timestamp goes into the column and into the
                            // checksum, so the checksum can be recomputed from the stored row.
                            cmd.CommandText = "INSERT INTO comando_sql (id_comando_sql, data_comando_sql, usuario_comando_sql, comando, checksum ) \r\n" +
                                            "VALUES (NEXTVAL('seq_chave_primaria'), '" + data.ToString("yyyy-MM-dd HH:mm:ss") + "', 'petros_update', '" + comando + "', upper(md5(md5('" + data.ToString("yyyy-MM-dd HH:mm:ss") + "' || '" + comando + "' || 'petros_update' || '" + DecryptRijndael(ch_int) + "'))));";
                            cmd.ExecuteNonQuery();
                            // The chain is extended only if it still matched the table before this
                            // insert.
                            if (checksumAtual == checksumCalculado)//Atualiza apenas caso não tenha sido alterado os dados na tabela
                            {
                                using (PgSqlCommand cmdAtualizaChecksum = new PgSqlCommand("UPDATE sis_parametro SET valor_alfanumerico = \r\n(SELECT  upper(md5(md5(string_agg(checksum, '') || '" + DecryptRijndael(ch_int) + "')))\r\nFROM (SELECT checksum\r\nFROM comando_sql\r\nORDER BY id_comando_sql) AS r)\r\nWHERE id_parametro = 'md5_petros_update';", con))
                                {
                                    cmdAtualizaChecksum.CommandType = CommandType.Text;
                                    cmdAtualizaChecksum.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }
        /// <summary>
        /// Runs in one transaction. It returns false when sis_parametro does not exist yet. It
        /// creates comando_sql when absent. When the table exists without a checksum column, it
        /// adds the column, fills it for every row, adds the md5_petros_update parameter if missing
        /// and sets it to the chain value. It returns true once the checks ran, whether or not
        /// anything changed.
        /// </summary>
        public bool VerificaTabelaAuditoriaCriada(ConfigAdaptiveLauncher config)
        {
            logger.Trace(string.Empty);
            try
            {
                var conn_str = new StringBuilder();
                conn_str.Append("Host=" + config.DbHost);
                conn_str.Append(";Port=" + config.DbPort);
                conn_str.Append(";Database=" + config.DbName);
                conn_str.Append(";User=" + config.DbUser);
                conn_str.Append(";Password=" + config.DbPassword);
                conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");
                using (PgSqlConnection con = new PgSqlConnection(conn_str.ToString()))
                {
                    con.Open();
                    PgSqlTransaction transacao = con.BeginTransaction(IsolationLevel.ReadCommitted);
                    try
                    {
                        using (PgSqlCommand cmdTabAuditoriaSisParamExiste = new PgSqlCommand("SELECT 1 FROM pg_class WHERE relname = 'sis_parametro'", con))
                        {
                            cmdTabAuditoriaSisParamExiste.CommandType = CommandType.Text;
                            if (!cmdTabAuditoriaSisParamExiste.ExecuteReader().Read())
                            {
                                transacao.Rollback();
                                return false;
                            }
                        }
                        using (PgSqlCommand cmdTabAuditoriaExiste = new PgSqlCommand("SELECT 1 FROM pg_class WHERE relname = 'comando_sql'", con))
                        {
                            cmdTabAuditoriaExiste.CommandType = CommandType.Text;
                            if (!cmdTabAuditoriaExiste.ExecuteReader().Read())
                            {
                                using (var cmdCriaTabAuditoria = new PgSqlCommand("CREATE TABLE comando_sql(\r\nid_comando_sql INT4 NOT NULL,\r\ndata_comando_sql TIMESTAMPTZ NOT NULL,\r\nusuario_comando_sql VARCHAR(100) NOT NULL,\r\ncomando TEXT NOT NULL,\r\nchecksum CHAR(32) NOT NULL,\r\nCONSTRAINT pk_comando_sql PRIMARY KEY(id_comando_sql)\r\n);", con))
                                {
                                    cmdCriaTabAuditoria.CommandType = CommandType.Text;
                                    cmdCriaTabAuditoria.ExecuteNonQuery();
                                }
                            }
                            else
                            {
                                using (var cmdPossuiChecksum = new PgSqlCommand("SELECT 1 FROM information_schema.columns WHERE table_name='comando_sql' AND column_name = 'checksum'", con))
                                {
                                    cmdPossuiChecksum.CommandType = CommandType.Text;
                                    if (!cmdPossuiChecksum.ExecuteReader().Read())
                                    {
                                        // Fills existing rows with the same formula
                                        // registraMonitoramentoBanco uses for new ones, then makes
                                        // the column NOT NULL.
                                        using (var cmdCriaColuna = new PgSqlCommand("ALTER TABLE comando_sql ADD COLUMN checksum CHAR(32);\r\nUPDATE comando_sql SET checksum = upper(md5(md5(TO_CHAR(data_comando_sql, 'yyyy-MM-dd HH24:MI:ss') || comando || usuario_comando_sql || '" + DecryptRijndael(ch_int) + "')));\r\nALTER TABLE comando_sql ALTER COLUMN checksum SET NOT NULL;\r\n", con))
                                        {
                                            cmdCriaColuna.CommandType = CommandType.Text;
                                            cmdCriaColuna.ExecuteNonQuery();
                                        }
                                        using (var cmdInsereSisParam = new PgSqlCommand("INSERT INTO sis_parametro (id_parametro, descricao, tipo_valor, tipo_parametro, valor_alfanumerico, valor_numerico)\r\nSELECT 'md5_petros_update', 'Utilização Interna.', 1, 1, '', 0\r\nWHERE NOT EXISTS (SELECT 1 FROM sis_parametro WHERE id_parametro = 'md5_petros_update');", con))
                                        {
                                            cmdInsereSisParam.CommandType = CommandType.Text;
                                            cmdInsereSisParam.ExecuteNonQuery();
                                        }
                                        using (var cmdAtualizaSisParam = new PgSqlCommand("UPDATE sis_parametro SET valor_alfanumerico = COALESCE(\r\n(SELECT  upper(md5(md5(string_agg(checksum, '') || '" + DecryptRijndael(ch_int) + "')))\r\nFROM (SELECT checksum\r\nFROM comando_sql\r\nORDER BY id_comando_sql) AS r), '')\r\nWHERE id_parametro = 'md5_petros_update';", con))
                                        {
                                            cmdAtualizaSisParam.CommandType = CommandType.Text;
                                            cmdAtualizaSisParam.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }
                        transacao.Commit();
                    }
                    catch (Exception ex)
                    {
                        transacao.Rollback();
                        throw ex;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Writes config.UrlSincronizador into the url_sincronizador parameter in a transaction. If
        /// that row does not exist nothing changes, and true is still returned.
        /// </summary>
        public bool AtualizaURLSincronizador(ConfigAdaptiveLauncher config)
        {
            logger.Trace(string.Empty);
            try
            {
                var conn_str = new StringBuilder();
                conn_str.Append("Host=" + config.DbHost);
                conn_str.Append(";Port=" + config.DbPort);
                conn_str.Append(";Database=" + config.DbName);
                conn_str.Append(";User=" + config.DbUser);
                conn_str.Append(";Password=" + config.DbPassword);
                conn_str.Append(";Unicode=True;UnpreparedExecute=True;Persist Security Info=True;Schema=public;Pooling=false;Max Pool Size=100;Connection Timeout=0;Default Command Timeout=0;");
                using (PgSqlConnection con = new PgSqlConnection(conn_str.ToString()))
                {
                    con.Open();
                    PgSqlTransaction transacao = con.BeginTransaction(IsolationLevel.ReadCommitted);
                    try
                    {
                        //registra o último servidor na configuração
                        var sql = "UPDATE sis_parametro SET valor_alfanumerico = :url WHERE id_parametro = 'url_sincronizador';";
                        using (PgSqlCommand cmdAtualizaUrlSincronizador = new PgSqlCommand(sql, con))
                        {
                            cmdAtualizaUrlSincronizador.CommandType = CommandType.Text;
                            cmdAtualizaUrlSincronizador.Parameters.AddWithValue("url", config.UrlSincronizador);
                            cmdAtualizaUrlSincronizador.ExecuteNonQuery();
                        }
                        transacao.Commit();
                    }
                    catch (Exception ex)
                    {
                        transacao.Rollback();
                        throw ex;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }
        /// <summary>
        /// Uses the list with both synchronizer variants and no remote data, and starts everything
        /// installed but stopped. The results are ignored.
        /// </summary>
        private void monitorarServicos(ConfigAdaptiveLauncher configuracaoVersao)
        {
            logger.Trace(string.Empty);
            var servicos = ObtemServicosDisponiveis(true, configuracaoVersao.DiretorioInstalacao, null, string.Empty, out var _);
            foreach (var s in servicos.Values.Where(s=>s.Instalado && !s.Iniciado).ToList())
            {
                iniciarServico(configuracaoVersao.DiretorioInstalacao, s);
            }
        }

        /// <summary>
        /// Shape of the rzdados API response. local skips the certificate download, and alias_rz
        /// overrides the alias given by the caller.
        /// </summary>
        private class RzDados
        {
            public bool local { get; set; }
            public string alias_rz { get; set; }
        }
        /// <summary>
        /// Handles only Instanciar. It reads dominio, porta and chave from args, where a missing or
        /// mistyped value makes the cast throw, and opens the status form. Port 0 with that fixed
        /// key selects the Rz mode.
        /// </summary>
        public void Acao(string acao, IDictionary<string, object> args)
        {
            if (acao == "Instanciar")
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                DadosInstalacaoRetaguarda dados = new DadosInstalacaoRetaguarda
                {
                    dominio = (string)args["dominio"],
                    porta = (int)args["porta"],
                    chave = (string)args["chave"]
                };
                var modo = ModoConfiguracao.Retaguarda;
                if (dados.porta == 0 && dados.chave == "RzBusiness")
                    modo = ModoConfiguracao.Rz;
                Application.Run(new FormStatusAtualizacao(this, false, dados, modo));
            }
        }
        /// <summary>
        /// Installs or updates one back-office instance in Retaguarda/&lt;dominio&gt;. It fetches
        /// the installer URL, checks the remote manifest, stops the instance's running services and
        /// syncs the files, reusing identical files from sibling instances. On success it stores
        /// the manifest in the instance folder, writes its ini, launches the app when not
        /// automatic, and restarts the services. It returns false when skipped or when the manifest
        /// cannot be fetched; errors are logged and rethrown.
        /// </summary>
        public bool InstanciarRetaguarda(string dominio, int porta, string chave, bool automatico)
        {
            logger.Trace(string.Empty);
            try
            {
                if (automatico)
                {
                    // Automatic runs never update while the back-office executables are running.
                    if (EstaExecutando("Petros") || EstaExecutando("BackOffice"))
                    {
                        logger.Info("Adaptive Business em execução. Atualização automática do Petros será adiada.");
                        return false;
                    }
                }
                var AdaptiveGOToken = AdaptiveGOUtil.ObtemTokenAdaptiveGO(true, string.Empty, USUARIO_ADAPTIVE_GO, DecryptRijndael(SENHA_ADAPTIVE_GO), string.Empty);
                var urlBase = AdaptiveGOUtil.ObtemURLBase();
                var urlUrlRetag = urlBase + "/ago/api/v2/urlretaguarda/" + dominio;
                var retorno = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlUrlRetag, AdaptiveGOToken)).Result;
                logger.Debug("retorno=" + retorno);
                var urlretaguarda = JsonConvert.DeserializeObject<UrlRetaguarda>(retorno);
                // The API can flag a running server-side update; the instance is then left as it
                // is.
                if (urlretaguarda.atualizacao_em_andamento)
                {
                    progressoInstalacao("Sistema em atualização, tente novamente mais tarde.");
                    return false;
                }
                if (!ObtemArquivosMd5(urlretaguarda.url_instaladores, out var arquivosMd5, out var msgErro))
                {
                    logger.Error(msgErro);
                    // WebClient puts the HTTP status in its exception message, for example (404).
                    // A missing manifest is reported as an incompatible version.
                    if(msgErro.Contains("(404)"))
                    {
                        progressoInstalacao("Versão do Retaguarda não é compatível com o Adaptive Launcher.");
                    }
                    else
                    {
                        progressoInstalacao("Erro ao baixar o arquivo Arquivos.md5: " + msgErro);
                    }
                    return false;
                }
                diretorioAtual = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                // Repointed after ObtemArquivosMd5 used the temp folder. The sync downloads the
                // manifest here, in one place for all instances, and it is copied into the
                // instance folder after success.
                pathArquivosMD5 = Path.Combine(diretorioAtual, "Retaguarda", "Arquivos.md5");
                var diretorio = Path.Combine(diretorioAtual, "Retaguarda", dominio);
                var pathArquivosRetaguardaMD5 = Path.Combine(diretorio, "Arquivos.md5");
                IDictionary<string, string> arquivosRetaguardaMd5 = new Dictionary<string, string>();
                var md5Diretorio = string.Empty;
                // The manifest saved by the last successful install is the baseline; without it,
                // every file is fetched.
                if (File.Exists(pathArquivosRetaguardaMD5))
                {
                    obtemDicionarioMd5(pathArquivosRetaguardaMD5, out arquivosRetaguardaMd5);
                    md5Diretorio = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathArquivosRetaguardaMD5)));
                }
                var servicos = ObtemServicosRetaguarda(diretorio);
                foreach (var s in servicos.Values)
                {
                    if (s.Disponivel && s.Instalado && s.Iniciado)
                    {
                        PararServico(diretorio, s);
                    }
                }
                if (sincronizaDiretorioOnline(true, "Retaguarda", diretorio, urlretaguarda.url_instaladores, md5Diretorio, ref arquivosRetaguardaMd5))
                {
                    progressoInstalacao("Instalação/Atualização Completada com Sucesso.");
                    File.Copy(pathArquivosMD5, pathArquivosRetaguardaMD5, true);
                    configuraIniRetaguarda(diretorio, dominio, porta, chave);
                    if(!automatico)
                    {
                        var nomePetros = "Petros.exe";
                        var nomeBackoffice = "BackOffice.exe";
                        var nomeProcesso = nomePetros;
                        if (File.Exists(Path.Combine(diretorio, nomeBackoffice)))
                        {
                            nomeProcesso = nomeBackoffice;
                        }
                        // BackOffice.exe is started when present, otherwise Petros.exe. The
                        // argument tells the app it was started by the launcher.
                        Process.Start(new ProcessStartInfo(Path.Combine(diretorio, nomeProcesso), "AdaptiveLauncher"));
                    }
                    foreach (var s in servicos.Values)
                    {
                        if (s.Disponivel && s.Instalado)
                            iniciarServico(diretorio, s);
                    }
                    progressoInstalacao(string.Empty);
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
        }
        /// <summary>
        /// Matches the process name exactly, without extension and ignoring case.
        /// </summary>
        private bool EstaExecutando(string processName)
        {
            return Process.GetProcesses().Where(p => p.ProcessName.ToUpper().Equals(processName.ToUpper())).Count() > 0;
        }
        /// <summary>
        /// Installs or updates one Rz instance. Files are synced into RzBusiness/&lt;dominio&gt;
        /// next to the launcher. When that set differs from the one recorded in ProgramData, it
        /// runs the database updater there, copies the files into ProgramData, runs postUpdate.bat
        /// and records the manifest. The task status goes back to the API with suffix E on errors
        /// and C when the database update succeeds.
        /// </summary>
        public bool InstanciarBusiness(string dominio, string alias, bool automatico)
        {
            logger.Trace(string.Empty);
            // ProgramData on the Windows system drive, for example
            // C:\ProgramData\RzBusiness\<dominio>.
            var ProgramData = Path.Combine(Path.Combine(Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows)), "ProgramData"), "RzBusiness", dominio);
            bool retorno = false;
            try
            {

				var AdaptiveGOToken = AdaptiveGOUtil.ObtemTokenAdaptiveGO(true, string.Empty, USUARIO_ADAPTIVE_GO, DecryptRijndael(SENHA_ADAPTIVE_GO), string.Empty);
				var urlBase = AdaptiveGOUtil.ObtemURLBase();
				var urlAtualizaTarefa = urlBase + "/ago/api/v1/atualizatarefa/" + dominio + "/";
				var urlUrlVersao = urlBase + "/ago/api/v1/urlretaguarda/" + dominio;
                var urlVersao = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlUrlVersao, AdaptiveGOToken)).Result;
                logger.Debug("urlVersao=" + urlVersao);
                if (!ObtemArquivosMd5(urlVersao, out var arquivosMd5, out var msgErro))
                {
                    logger.Error(msgErro);
                    if (msgErro.Contains("(404)"))
                    {
                        progressoInstalacao("Versão do Business não é compatível com o Adaptive Launcher.");
                    }
                    else
                    {
                        progressoInstalacao("Erro ao baixar o arquivo Arquivos.md5: " + msgErro);
                    }
                    return false;
                }
                diretorioAtual = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                pathArquivosMD5 = Path.Combine(diretorioAtual, "RzBusiness", "Arquivos.md5");
                var diretorio = Path.Combine(diretorioAtual, "RzBusiness", dominio);
                if (!Directory.Exists(ProgramData))
                {
                    Directory.CreateDirectory(ProgramData);
                }
                var pathArquivosBusinessPastaPetros = Path.Combine(diretorio, "Arquivos.md5");
                var pathArquivosBusinessProgramData = Path.Combine(ProgramData, "Arquivos.md5");
                IDictionary<string, string> arquivosBusinessMd5PastaPetros = new Dictionary<string, string>();
                var md5Diretorio = string.Empty;
                if (File.Exists(pathArquivosBusinessPastaPetros))
                {
                    obtemDicionarioMd5(pathArquivosBusinessPastaPetros, out arquivosBusinessMd5PastaPetros);
                    md5Diretorio = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathArquivosBusinessPastaPetros)));
                }
                IList<string> pastasCompactadas = new List<string>();
                // The result is ignored; on failure the list is empty and every zip gets
                // extracted.
                obtemPastasCompactadas(urlVersao, diretorio, out pastasCompactadas);
                RzDados rzDados;
                // The certificates go to ProgramData before the sync. rzDados stays empty when
                // that lookup fails.
                instalaCertificadosVelvefen(ProgramData, urlBase, dominio, AdaptiveGOToken, out rzDados);
                if (sincronizaDiretorioOnline(true, "RzBusiness", diretorio, urlVersao, md5Diretorio, pastasCompactadas, ref arquivosBusinessMd5PastaPetros))
                {
                    File.Copy(pathArquivosMD5, pathArquivosBusinessPastaPetros, true);
                    obtemDicionarioMd5(pathArquivosBusinessPastaPetros, out arquivosBusinessMd5PastaPetros);
                    md5Diretorio = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathArquivosBusinessPastaPetros)));
                    IDictionary<string, string> arquivosBusinessMd5ProgramData = new Dictionary<string, string>();
                    var md5ProgramData = string.Empty;
                    if (File.Exists(pathArquivosBusinessProgramData))
                    {
                        obtemDicionarioMd5(pathArquivosBusinessProgramData, out arquivosBusinessMd5ProgramData);
                        md5ProgramData = ArrayBytesToHexadecimalString(new MD5CryptoServiceProvider().ComputeHash(File.ReadAllBytes(pathArquivosBusinessProgramData)));
                    }
                    //atualizar banco de dados
                    if (md5Diretorio != md5ProgramData)
                    {
                        // A running updater or app must be killed first; matarProcesso matches by
                        // name prefix.
                        if(EstaExecutando("RzAtualizaBD") && !matarProcesso("RzAtualizaBD"))
                        {
                            progressoInstalacao("Não foi possível aplicar a atualização do Banco de Dados pois o RzAtualizaBD está em execução.");
                            return false;
                        }
                        if (EstaExecutando("RzBusiness") && !matarProcesso("RzBusiness"))
                        {
                            progressoInstalacao("Não foi possível aplicar a atualização do Banco de Dados pois o RzBusiness está em execução.");
                            return false;
                        }
                        var rzAtualizaDB = arquivosBusinessMd5PastaPetros.Keys.Where(k => k.ToLower().Contains("rzatualizabd.exe"));
                        if(rzAtualizaDB.Count() == 0)
                        {
							Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlAtualizaTarefa + "E", AdaptiveGOToken)).Wait();
							progressoInstalacao("Não foi possível encontrar o arquivo RzAtualizaBD.exe");
                            return false;
                        }
                        // Example: key \bin\RzAtualizaBD.exe.zip gives bin\RzAtualizaBD.exe, which
                        // is copied from the sync folder into the same place in ProgramData.
                        var arqBusinessOriginal = rzAtualizaDB.First().Remove(0, 1).Replace(".zip", "");
                        var sourceFile = Path.Combine(diretorio, arqBusinessOriginal);
                        var destFile = Path.Combine(ProgramData, arqBusinessOriginal);
                        // The updater writes its result into ResultadoAtuBD next to itself. A file
                        // left from an earlier run is deleted first so it is not read as this
                        // run's result.
                        var arquivoResultadoAtuBD = Path.Combine(Path.GetDirectoryName(destFile), "ResultadoAtuBD");
                        if (File.Exists(arquivoResultadoAtuBD))
                        {
                            try
                            {
                                File.Delete(arquivoResultadoAtuBD);
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
								Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlAtualizaTarefa + "E", AdaptiveGOToken)).Wait();
								progressoInstalacao("Não foi possível excluir o arquivo [" + arquivoResultadoAtuBD + "]. " + ex.Message);
                                return false;
                            }
                        }
                        if (!Directory.Exists(Path.GetDirectoryName(destFile)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(destFile));
                        }
                        File.Copy(sourceFile, destFile, true);
                        // The API alias wins over the one passed in. Line breaks are removed so
                        // the file holds one line; alias must not be null when the API gives none.
                        String aliasRz = String.IsNullOrEmpty(rzDados.alias_rz) ? alias : rzDados.alias_rz;
                        var arquivoAliasRz = Path.Combine(Path.GetDirectoryName(destFile), "AliasRZ.ini");
                        File.WriteAllText(arquivoAliasRz, aliasRz.Replace("\r\n", "").Replace("\n", ""));
                        var processoAtualizaBD = Process.Start(new ProcessStartInfo(destFile, "-a -a") { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(destFile) });
                        // Polls every 2 seconds until the result file appears or the process
                        // exits, with no time limit.
                        do
                        {
                            System.Threading.Thread.Sleep(2000);
                            progressoInstalacao("Aguardando Atualização do Banco de Dados...");
                        }
                        while (!File.Exists(arquivoResultadoAtuBD) && !processoAtualizaBD.HasExited);
                        // No result file, or the content 0, means failure; any other content means
                        // success.
                        if (!File.Exists(arquivoResultadoAtuBD) || File.ReadAllText(arquivoResultadoAtuBD).Trim() == "0")
                        {
							Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlAtualizaTarefa + "E", AdaptiveGOToken)).Wait();
							progressoInstalacao("Não foi possível realizar a Atualização do Banco de Dados.");
                            return false;
                        }
                        else
                        {
							Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlAtualizaTarefa + "C", AdaptiveGOToken)).Wait();
							progressoInstalacao("Atualização do Banco de Dados realizada com sucesso!");
                        }
                        // Clearing the cache makes verificaArquivosLocais rebuild it from the
                        // RzBusiness instance folders, including the one whose manifest was just
                        // copied.
                        dicionariosBaixados = null;
                        foreach (string nomeArquivo in arquivosBusinessMd5PastaPetros.Keys)
                        {
                            // Copies each file whose hash matches from an instance folder into
                            // ProgramData. Compressed folders are unpacked there.
                            verificaArquivosLocais("RzBusiness", nomeArquivo, arquivosBusinessMd5PastaPetros[nomeArquivo], ProgramData, pastasCompactadas, out var _);
                        }
                        //executa pós atualização
                        var pathPostUpdateBat = Path.Combine(ProgramData, "postUpdate.bat");
                        logger.Debug("pathPostUpdateBat = " + pathPostUpdateBat);
                        if (File.Exists(pathPostUpdateBat))
                        {
                            var process = Process.Start(new ProcessStartInfo(pathPostUpdateBat) { WorkingDirectory = ProgramData });
                            process.WaitForExit();
                        }
                    }
                    progressoInstalacao("Instalação/Atualização Completada com Sucesso.");
                    // Saving the manifest in ProgramData marks this version as applied.
                    File.Copy(pathArquivosMD5, pathArquivosBusinessProgramData, true);
                    progressoInstalacao(string.Empty);
                }
                else
                {
					Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlAtualizaTarefa + "E", AdaptiveGOToken)).Wait();
					progressoInstalacao("Erro ao sincronizar diretório on-line.");
                    return false;
                }
                retorno = true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw ex;
            }
            // Reached only when the try block finished; every early return above skips the launch.
            var ExeBusinessProgramData = Path.Combine(ProgramData, "RzBusiness.exe");
            if (!automatico && File.Exists(ExeBusinessProgramData))
            {
                Process.Start(new ProcessStartInfo(ExeBusinessProgramData) { WorkingDirectory = ProgramData, Arguments = "--launcher=1" });
            }
            return retorno;
        }

        /// <summary>
        /// Fetches rzdados first. If it says local, or the call fails, no certificate is fetched.
        /// Otherwise ca.crt, client.crt and client.key are downloaded as text into the install
        /// folder, each in its own try, so one failure does not stop the others.
        /// </summary>
        private void instalaCertificadosVelvefen(string diretorioInstalacao, string urlBase, string dominio, string token, out RzDados rzDados)
        {
            logger.Trace(string.Empty);
            logger.Debug("diretorioInstalacao=" + diretorioInstalacao);
            logger.Debug("dominio=" + dominio);
            rzDados = new RzDados();
            try
            {
				var urlRzDados = urlBase + "/ago/api/v1/rzdados/" + dominio;
                var retorno = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlRzDados, token)).Result;
                rzDados = JsonConvert.DeserializeObject<RzDados>(retorno);
                if (rzDados.local)
                    return;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Error("Erro ao tentar verificar os dados: " + ex.Message);
                return;
            }
            try
            {
				var urlca = urlBase + "/ago/api/v1/rzcerts/ca.crt";
                var caCrt = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlca, token)).Result;
                File.WriteAllText(Path.Combine(diretorioInstalacao, "ca.crt"), caCrt);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Error("Erro ao tentar baixar o ca.crt: " + ex.Message);
            }
            try
            {
				var urlcli = urlBase + "/ago/api/v1/rzcerts/client.crt";
                var clientCrt = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlcli, token)).Result;
                File.WriteAllText(Path.Combine(diretorioInstalacao, "client.crt"), clientCrt);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Error("Erro ao tentar baixar o client.crt: " + ex.Message);
            }
            try
            {
				var urlkey = urlBase + "/ago/api/v1/rzcerts/client.key";
                var clientKey = Task.Run(async () => await AdaptiveGOUtil.AdaptiveGoGet(urlBase, urlkey, token)).Result;
                File.WriteAllText(Path.Combine(diretorioInstalacao, "client.key"), clientKey);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Error("Erro ao tentar baixar o client.crt: " + ex.Message);
            }
        }
        /// <summary>
        /// Position of a header line in profile.txt and the kind of section it opens.
        /// </summary>
        private class Profile
        {
            public ProfileType Tipo { get; set; }
            public int Index { get; set; }
        }
        private enum ProfileType
        {
            NaoAtualizar,
            NaoDeletar,
            CopiarSys,
            Servicos,
            PastasCompactadas
        }

        private void verificaArquivosLocais(string produto, string nomeArquivo, string md5Arquivo, string pastaDestino, out bool copiou)
        {
            verificaArquivosLocais(produto, nomeArquivo, md5Arquivo, pastaDestino, new List<string>(), out copiou);
        }
        /// <summary>
        /// Looks for nomeArquivo with the same hash in the instance folders of produto that have a
        /// manifest. From the first match it copies the extracted file, or unpacks the zip of a
        /// compressed folder, into pastaDestino. copiou tells the caller whether the download can
        /// be skipped.
        /// </summary>
        private void verificaArquivosLocais(string produto, string nomeArquivo, string md5Arquivo, string pastaDestino, IList<string> listaPastasCompactadas, out bool copiou)
        {
            copiou = false;
            if (dicionariosBaixados == null)
            {
                // diretorioAtual must point at the launcher folder. Folders without Arquivos.md5
                // are ignored, and a manifest that fails to parse adds the entries read before the
                // failure.
                dicionariosBaixados = new DirectoryInfo(Path.Combine(diretorioAtual, produto)).GetDirectories().Where(pastaInstancia => File.Exists(Path.Combine(pastaInstancia.FullName, "Arquivos.md5")))
                                        .Select(pastaInstancia => new
                                        {
                                            Pasta = pastaInstancia.FullName,
                                            Dic = obtemDicionarioMd5(Path.Combine(pastaInstancia.FullName, "Arquivos.md5"))
                                        }).ToDictionary(k => k.Pasta, v => v.Dic);
            }
            // A folder qualifies only if it lists the same name with the same hash.
            var pastas = dicionariosBaixados.Keys.Where(pasta => dicionariosBaixados[pasta].ContainsKey(nomeArquivo) && dicionariosBaixados[pasta][nomeArquivo] == md5Arquivo);
            var nomeArquivoSemExtensaoZip = nomeArquivo.Remove(0, 1).Replace(".zip", "");
            if (pastas.Count() > 0)
            {
                var pasta = pastas.First();
                // A compressed folder is stored as one zip at the source and unpacked into a
                // folder at the destination.
                if (listaPastasCompactadas.Contains(nomeArquivoSemExtensaoZip))
                {
                    var arquivoZip = Path.Combine(pasta, nomeArquivoSemExtensaoZip + ".zip");
                    var pastaDestinoCompactado = Path.Combine(pastaDestino, nomeArquivoSemExtensaoZip);
                    if (File.Exists(arquivoZip))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(pastaDestinoCompactado));
                        ZipUtil.DescompactarDiretorio(arquivoZip, pastaDestinoCompactado);
                        copiou = true;
                    }
                }
                else
                {
                    var arquivoOrigem = Path.Combine(pasta, nomeArquivoSemExtensaoZip);
                    var arquivoDestino = Path.Combine(pastaDestino, nomeArquivoSemExtensaoZip);
                    if (File.Exists(arquivoOrigem))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(arquivoDestino));
                        File.Copy(arquivoOrigem, arquivoDestino, true);
                        copiou = true;
                    }
                }
            }
            logger.Debug("nomeArquivo=" + nomeArquivo + ";nomeArqPesquisa=" + nomeArquivoSemExtensaoZip + "; copiou=" + copiou.ToString() + ";");
        }

        /// <summary>
        /// Makes sure Petros.ini exists in the instance folder and writes the server line that
        /// ExecutaUpdateRetaguarda parses back. It fills missing defaults and copies the server
        /// line to the SincronizadorETL section. Existing values are kept except the two server
        /// lines.
        /// </summary>
        private void configuraIniRetaguarda(string diretorio, string dominio, int porta, string chave)
        {
            var arquivo = Path.Combine(diretorio, "Petros.ini");
            if (!File.Exists(arquivo))
            {
                File.WriteAllText(arquivo, "[Petros]");
            }
            var CNFRetaguarda = AdaptiveCNF.ReadINI(diretorio);
            if (!CNFRetaguarda.ContainsKey("Petros"))
                CNFRetaguarda.Add("Petros", new Dictionary<string, string>());
            if (!CNFRetaguarda["Petros"].ContainsKey("Servidor"))
                CNFRetaguarda["Petros"].Add("Servidor", string.Empty);
            // Example: dominio abc, porta 5000 and chave k give Servidor=abc<fixed host suffix>;
            // Porta=5000; ChaveSeguranca=k.
            CNFRetaguarda["Petros"]["Servidor"] = string.Format("Servidor={0}; Porta={1}; ChaveSeguranca={2}", dominio + ".servidor.example", porta, chave);
            if (!CNFRetaguarda["Petros"].ContainsKey("Servidor"))
                CNFRetaguarda["Petros"].Add("Servidor", string.Empty);
            if (!CNFRetaguarda["Petros"].ContainsKey("Usuario"))
                CNFRetaguarda["Petros"].Add("Usuario", string.Empty);
            if (!CNFRetaguarda["Petros"].ContainsKey("Tema"))
                CNFRetaguarda["Petros"].Add("Tema", "Office 2013");
            if (!CNFRetaguarda["Petros"].ContainsKey("UltimoUsuarioUtilizado"))
                CNFRetaguarda["Petros"].Add("UltimoUsuarioUtilizado", string.Empty);
            if (!CNFRetaguarda["Petros"].ContainsKey("UltimaEmpresaUtilizada"))
                CNFRetaguarda["Petros"].Add("UltimaEmpresaUtilizada", string.Empty);
            if (!CNFRetaguarda.ContainsKey("SincronizadorETL"))
                CNFRetaguarda.Add("SincronizadorETL", new Dictionary<string, string>());
            if (!CNFRetaguarda["SincronizadorETL"].ContainsKey("Servidor"))
                CNFRetaguarda["SincronizadorETL"].Add("Servidor", string.Empty);
            CNFRetaguarda["SincronizadorETL"]["Servidor"] = CNFRetaguarda["Petros"]["Servidor"];
            if (!CNFRetaguarda["SincronizadorETL"].ContainsKey("Assinatura"))
                CNFRetaguarda["SincronizadorETL"].Add("Assinatura", string.Empty);
            AdaptiveCNF.ForceWriteINI(CNFRetaguarda, diretorio);
        }
        /// <summary>
        /// Tracks only the ETL synchronizer for back-office instances. It counts as available when
        /// its executable exists in the instance folder, and SubDir holds that full executable path
        /// rather than a folder.
        /// </summary>
        public IDictionary<string, Servico> ObtemServicosRetaguarda(string diretorio)
        {
            logger.Trace(string.Empty);
            logger.Debug("diretorio=" + diretorio);
            var nomePastaInstalacao = Path.GetFileName(diretorio);
            var servicos = new Dictionary<string, Servico>();
            servicos.Add("SincronizadorETL", new Servico() { NomeProcesso = "SincronizadorETL", NomeServico = "Petros - Sincronizador ETL - " + nomePastaInstalacao });
            foreach (Servico s in servicos.Values)
            {
                VerificaStatusServico(SOWindows ? s.NomeServico : s.NomeProcesso, out var instalado, out var iniciado);
                s.Instalado = instalado;
                s.Iniciado = iniciado;
                s.SubDir = Path.Combine(diretorio, "SincronizadorETL.exe");
                s.Disponivel = File.Exists(s.SubDir);
            }
            return servicos;
        }
    }
}
