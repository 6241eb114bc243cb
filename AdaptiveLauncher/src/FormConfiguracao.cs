/*
 * Shows a configuration window for one mode. It loops on a login dialog until the credentials
 * fetch installation data, then hands that data to the panel matching the mode. The secrets sit in
 * fields only until a fetch worker, run off the UI thread through FormEspera, reads them and
 * clears them. The fetched JSON lands in dadosJson and is deserialized back on the UI thread.
 * After a successful login, that user is moved to the front of the user list stored in the INI
 * file. The bottom buttons, F5 and the Shown event all act on the panel chosen during Load.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using NLog;
using Adaptive.Launcher.Util;
using System.Diagnostics.CodeAnalysis;
using Adaptive.Launcher.Properties;
using EvnoLia.PelvaLio.Util;
using Newtonsoft.Json;
using System.Data;

namespace Adaptive.Launcher
{
    public partial class FormConfiguracao : Form
    {
        /// <summary>
        /// Fixed at construction; decides which panel, which fetch worker and which JSON shape Load
        /// uses.
        /// </summary>
        private ModoConfiguracao modo;
        /// <summary>
        /// Set in Load to the active panel; doSair, doAplicarVersao, F5 and Shown all go through
        /// this field.
        /// </summary>
        private PanelBase panel;
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private AdaptiveLauncher launcher = new AdaptiveLauncher();
        /// <summary>
        /// In FrenteDeCaixa mode Load replaces this with settings decrypted from the INI. Its
        /// Dominio prefills the login and is overwritten with the entered domain before the panel
        /// receives it.
        /// </summary>
        ConfigAdaptiveLauncher config = new ConfigAdaptiveLauncher();
        /// <summary>
        /// Kept across login retries, so each new login dialog is prefilled with the last name
        /// entered.
        /// </summary>
        private string usuario = string.Empty;
        /// <summary>
        /// Written by the fetch workers on a background thread and read in Load after FormEspera
        /// has closed.
        /// </summary>
        private string dadosJson = string.Empty;
        /// <summary>
        /// senha and tfa hold the secrets only between a login and its fetch; the workers' finally
        /// blocks empty them.
        /// </summary>
        private string senha = string.Empty;
        private string tfa = string.Empty;
        private string dominio = string.Empty;

        public FormConfiguracao(ModoConfiguracao modo)
        {
            this.modo = modo;
            this.Font = DesignUtil.ObtemFonte();
            InitializeComponent();
            // Runs after InitializeComponent, which sets the base caption, so the version and mode
            // name are appended to it.
            this.Text = Text + " 2.0.4 - " + DesignUtil.ModoS(modo);
            // Needs panelBottom1, which exists only once InitializeComponent has run.
            panelBottom1.ConfiguraFuncoesBotoes(new delDoClick(doAplicarVersao), new delDoClick(doSair));
        }

        /// <summary>
        /// FormEspera worker for Retaguarda and Rz that runs on a thread pool thread. Any exception
        /// becomes Ok false with the exception message, so the failure is reported through the
        /// result instead of thrown.
        /// </summary>
        private RetornoAGO obtemDadosInstalacaoRetaguardas()
        {
            RetornoAGO retorno = new RetornoAGO();
            try
            {
                dadosJson = launcher.ObtemDadosInstalacaoRetaguardas(usuario, senha, tfa);
                retorno.Ok = true;
                retorno.Retorno = dadosJson;
            }
            catch (Exception ex)
            {
                retorno.Ok = false; retorno.Retorno = ex.Message;
            }
            finally
            {
                // Cleared whether the call succeeded or threw, so every retry needs a fresh login.
                senha = string.Empty;
                tfa = string.Empty;
            }
            return retorno;
        }

        /// <summary>
        /// Same contract as the worker above, but it fetches the data used by every other mode and
        /// passes the entered domain.
        /// </summary>
        private RetornoAGO obtemDadosInstalacaoAdaptiveGo()
        {
            RetornoAGO retorno = new RetornoAGO();
            try
            {
                dadosJson = launcher.ObtemDadosInstalacaoAdaptiveGo(false, dominio, string.Empty, usuario, senha, tfa);
                retorno.Ok = true;
                retorno.Retorno = dadosJson;
            }
            catch (Exception ex)
            {
                retorno.Ok = false; retorno.Retorno = ex.Message;
            }
            finally
            {
                senha = string.Empty;
                tfa = string.Empty;
            }
            return retorno;
        }

        private void FormConfiguracao_Load(object sender, EventArgs e)
        {
            logger.Trace("");
            try
            {
                if (modo == ModoConfiguracao.FrenteDeCaixa)
                {
                    // Carrega dominio (caso existente) do bloco [PetrosUpdateService] chave 'Config' do Adaptive.ini.
                    var ini = AdaptiveCNF.ReadINI();
                    // If the section or the key is missing, config stays the freshly constructed
                    // instance.
                    if (ini.ContainsKey("PetrosUpdateService") && ini["PetrosUpdateService"].ContainsKey("Config"))
                    {
                        // A decrypt or JSON failure here reaches the outer catch, which shows the
                        // error and exits the application.
                        var cfg = PelvaLioHelper.DecryptRijndael(ini["PetrosUpdateService"]["Config"]);
                        config = JsonConvert.DeserializeObject<ConfigAdaptiveLauncher>(cfg);
                        logger.Debug("config=" + config);
                    }
                }

                // Each pass shows a new login. continue restarts after a failed fetch or
                // unreadable data, and break leaves after success or cancel.
                while (true)
                {
                    using (FormLogin fLogin = new FormLogin(modo))
                    {
                        fLogin.Owner = this;
                        if (modo == ModoConfiguracao.FrenteDeCaixa)
                        {
                            fLogin.Dominio = config.Dominio;
                        }
                        fLogin.Usuario = usuario;
                        // Cancelling the login exits the application, and the break stops the loop
                        // so no panel is configured.
                        if (fLogin.ShowDialog() != DialogResult.OK)
                        {
                            Application.Exit();
                            break;
                        }
                        else
                        {
                            dominio = fLogin.Dominio;
                            usuario = fLogin.Usuario;
                            senha = fLogin.Senha;
                            tfa = fLogin.TFA;
                            try
                            {
                                switch (modo)
                                {
                                    case ModoConfiguracao.Retaguarda:
                                        {
                                            panelModoRetaguarda.Visible = true;
                                            panelModoRz.Visible = false;
                                            panelModoFrenteCaixa.Visible = false;
                                            // ShowDialog blocks until the worker ends and
                                            // FormEspera closes itself. FormEspera has already
                                            // shown any failure, so a failure here only returns to
                                            // the login.
                                            using (FormEspera fEspera = new FormEspera(obtemDadosInstalacaoRetaguardas))
                                            {
                                                fEspera.ShowDialog(this);
                                                if (!fEspera.retorno.Ok)
                                                {
                                                    continue;
                                                }
                                            }
                                            // Parsed only after a successful fetch; a parse or
                                            // panel error falls to the catch below, which offers
                                            // the login again.
                                            var dadosInstalacao = JsonConvert.DeserializeObject<DadosInstalacaoRetaguarda[]>(dadosJson);
                                            panelModoRetaguarda.ConfiguraPainel(this, launcher, dadosInstalacao);
                                            panelModoRetaguarda.RefreshPanel();
                                            panel = panelModoRetaguarda;
                                            panelBottom1.MudaLabelBotaoAplicar("&Conectar");
                                            this.MinimizeBox = true;
                                            panelModoRetaguarda.Select(); // para o F5 refresh funfar desde o start. Erro Naming não funcionava no start.
                                            break;
                                        }
                                    case ModoConfiguracao.Rz:
                                        {
                                            panelModoRz.Visible = true;
                                            panelModoFrenteCaixa.Visible = false;
                                            panelModoRetaguarda.Visible = false;
                                            // Rz uses the same worker and data shape as
                                            // Retaguarda, but fills its own panel.
                                            using (FormEspera fEspera = new FormEspera(obtemDadosInstalacaoRetaguardas))
                                            {
                                                fEspera.ShowDialog(this);
                                                if (!fEspera.retorno.Ok)
                                                {
                                                    continue;
                                                }
                                            }
                                            var dadosInstalacao = JsonConvert.DeserializeObject<DadosInstalacaoRetaguarda[]>(dadosJson);
                                            panelModoRz.ConfiguraPainel(this, launcher, dadosInstalacao);
                                            panelModoRz.RefreshPanel();
                                            panel = panelModoRz;
                                            panelBottom1.MudaLabelBotaoAplicar("&Conectar");
                                            this.MinimizeBox = true;
                                            break;
                                        }
                                    // Covers every mode other than the two above, not only
                                    // FrenteDeCaixa.
                                    default:
                                        {
                                            panelModoFrenteCaixa.Visible = true;
                                            panelModoRetaguarda.Visible = false;
                                            panelModoRz.Visible = false;
                                            using (FormEspera fEspera = new FormEspera(obtemDadosInstalacaoAdaptiveGo))
                                            {
                                                fEspera.ShowDialog(this);
                                                if (!fEspera.retorno.Ok)
                                                {
                                                    continue;
                                                }
                                            }
                                            var dadosInstalacao = JsonConvert.DeserializeObject<DadosInstalacaoAdaptiveGO>(dadosJson);
                                            // The domain typed in the login replaces the one read
                                            // from the INI before config goes to the panel.
                                            config.Dominio = dominio;
                                            panelModoFrenteCaixa.ConfiguraPainel(this, usuario, launcher, config, dadosInstalacao);
                                            panelModoFrenteCaixa.Carregar();
                                            panel = panelModoFrenteCaixa;
                                            panelBottom1.MudaLabelBotaoAplicar("&Aplicar Versão");
                                            break;
                                        }
                                }
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
                                // The raw JSON is appended only when some was stored, so the user
                                // sees what failed to parse; continue then returns to the login.
                                MessageBox.Show(this, "Erro ao tentar ler dados retornados pelo AdaptiveGO: " + ex.Message + (dadosJson.Equals(string.Empty) ? "" : " Dados retornados: [" + dadosJson + "]"), "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                continue;
                            }
                        }

                        // Reached only after a mode case completed; both missing levels are
                        // created so the indexing below cannot fail.
                        IDictionary<string, IDictionary<string, string>> dados = AdaptiveCNF.ReadINI();
                        if (!dados.ContainsKey("AdaptiveLauncher"))
                        {
                            dados.Add("AdaptiveLauncher", new Dictionary<string, string>());
                        }
                        if (!dados["AdaptiveLauncher"].ContainsKey("Users"))
                        {
                            dados["AdaptiveLauncher"].Add("Users", string.Empty);
                        }
                        // Tratando chave users para coloca último usuario autenticado na 1a posição para conveniencia do usuário.
                        var usuarios = dados["AdaptiveLauncher"]["Users"].Split('|').ToList();
                        var usuariosOrdenados = new List<string>();
                        // Entries are compared by the part before the first ';', ignoring case.
                        // With Users "ana;1|bob;2" and login "BOB", bob's entry "bob;2" is kept
                        // whole. An unknown login is stored as its lowercased name.
                        var usuarioAtual = usuarios.FirstOrDefault(u => u.ToLower().Split(';')[0] == fLogin.Usuario.ToLower()) ?? fLogin.Usuario.ToLower();
                        usuariosOrdenados.Add(usuarioAtual);
                        // The remaining entries keep their stored order after the current user, so
                        // "ana;1|bob;2" becomes "bob;2|ana;1".
                        foreach (var key in usuarios.Where(u => u.ToLower().Split(';')[0] != fLogin.Usuario.ToLower()))
                        {
                            usuariosOrdenados.Add(key);
                        }
                        dados["AdaptiveLauncher"]["Users"] = string.Join("|", usuariosOrdenados);
                        // Writes the whole INI back, including any sections that were only read.
                        AdaptiveCNF.ForceWriteINI(dados);
                        break;
                    }
                } // while (true)
            }
            catch (Exception ex)
            {
                // Any error outside the per-login handling, such as reading the INI, ends the
                // application.
                MessageBox.Show(this, "Erro: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                logger.Error(ex);
                Application.Exit();
            }
        }

        /// <summary>
        /// Saves the panel's settings and then exits whatever the save returns.
        /// </summary>
        private void doSair()
        {
            panel.SalvarConfiguracoes();
            Application.Exit();
        }

        /// <summary>
        /// Runs validate, save, execute and refresh in order, stopping at the first step that
        /// returns false, so nothing runs after a failed validation or save.
        /// </summary>
        private void doAplicarVersao()
        {
            if (!panel.ValidaAtualizacao())
                return;

            if (!panel.SalvarConfiguracoes())
                return;

            panel.ExecutaAtualizacao();

            panel.RefreshPanel();
        }

        /// <summary>
        /// KeyPreview is enabled in the designer, so the form sees F5 even while a child control
        /// has focus.
        /// </summary>
        private void FormConfiguracao_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
                panel.RefreshPanel();
        }

        /// <summary>
        /// Shown fires after Load has returned, so it reaches the panel chosen there.
        /// </summary>
        private void FormConfiguracao_Shown(object sender, EventArgs e)
        {
            panel.Shown();
        }
    }
}
