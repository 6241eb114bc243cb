/*
 * Edits the Frente de Caixa station settings in the config and dados objects handed over by
 * ConfiguraPainel, which must run before Carregar. leCampos copies the screen into those shared
 * objects and sets dados.VersaoSelecionada. It runs after loading, on each committed change of
 * folder, terminal or version, and before saving, listing databases or opening the SQL console.
 * RefreshPanel rebuilds the service list from the launcher for the chosen folder, version and
 * terminal. Saving validates without messages, lets the launcher set up the database, then writes
 * the ini.
 */
using Adaptive.Launcher.Util;
using EvnoLia.PelvaLio.Util;
using NLog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Adaptive.Launcher
{
    /// <summary>
    /// Configuração da estação Frente de Caixa: pasta, terminal, versão e banco de dados, os
    /// serviços e produtos da versão, a gravação no Adaptive.ini e a aplicação da versão.
    /// </summary>
    public class PanelModoFrenteCaixa : PanelBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Parent window for every message box and dialog this panel opens.
        /// </summary>
        private FormConfiguracao owner = null;
        private string usuario;
        private AdaptiveLauncher launcher = null;
        /// <summary>
        /// Shared with the caller and changed in place by leCampos. It is also passed by ref to the
        /// launcher, which may replace it, and then this field holds the new object.
        /// </summary>
        private ConfigAdaptiveLauncher config;
        private DadosInstalacaoAdaptiveGO dados;

        private System.ComponentModel.IContainer components = null;
        private GroupBox groupBoxEstacao;
        private Label lblDiretorio;
        private TextBox txtDiretorio;
        private Button btnDiretorio;
        private Label lblTerminal;
        private ComboBox cbxTerminal;
        private Label lblVersao;
        private ComboBox cbxVersao;
        private GroupBox groupBoxBanco;
        private Label lblDbHost;
        private TextBox txtDbHost;
        private Label lblDbPort;
        private TextBox txtDbPort;
        private Label lblDbUser;
        private TextBox txtDbUser;
        private Label lblDbPassword;
        private TextBox txtDbPassword;
        private Label lblDbName;
        private ComboBox cbxDbName;
        private Button btnListarBases;
        private Button btnConsoleSQL;
        private GroupBox groupBoxServicos;
        private ListView lvServicos;
        private Button btnRemoverProduto;

        public PanelModoFrenteCaixa()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the references; no control is touched until Carregar runs.
        /// </summary>
        public void ConfiguraPainel(FormConfiguracao owner, string usuario, AdaptiveLauncher launcher, ConfigAdaptiveLauncher config, DadosInstalacaoAdaptiveGO dados)
        {
            this.owner = owner;
            this.usuario = usuario;
            this.launcher = launcher;
            this.config = config;
            this.dados = dados;
        }

        public void Carregar()
        {
            logger.Trace(string.Empty);
            txtDiretorio.Text = config.DiretorioInstalacao;
            txtDbHost.Text = config.DbHost;
            txtDbPort.Text = config.DbPort;
            txtDbUser.Text = config.DbUser;
            txtDbPassword.Text = config.DbPassword;
            cbxDbName.Text = config.DbName;
            // A null terminal list becomes an empty array. If no terminal's guid matches the saved
            // one, nothing is selected.
            var terminais = dados.lista_servidor_terminal ?? new ServidorTerminal[0];
            cbxTerminal.Items.AddRange(terminais);
            cbxTerminal.SelectedItem = terminais.FirstOrDefault(t => t.guid_servidor_terminal == config.IdentificacaoServidor);
            var versoes = dados.DadosInstalacao.versoes ?? new VersaoFrenteCaixa[0];
            cbxVersao.Items.AddRange(versoes);
            // A version with the saved label comes first. Otherwise the automatic version is
            // chosen, and if there is none, nothing is selected.
            cbxVersao.SelectedItem = versoes.FirstOrDefault(v => v.label == config.LabelVersao) ?? dados.DadosInstalacao.VersaoAutomatica();
            // Runs at once, so config is normalized on load. Values are trimmed, and a saved
            // terminal id with no match in the list becomes an empty string.
            leCampos();
            RefreshPanel();
        }

        private void leCampos()
        {
            config.DiretorioInstalacao = txtDiretorio.Text.Trim();
            // An empty string when no terminal is selected.
            config.IdentificacaoServidor = (cbxTerminal.SelectedItem as ServidorTerminal)?.guid_servidor_terminal ?? string.Empty;
            config.DbHost = txtDbHost.Text.Trim();
            config.DbPort = txtDbPort.Text.Trim();
            config.DbUser = txtDbUser.Text.Trim();
            // The password is kept untrimmed, so leading and trailing spaces are kept.
            config.DbPassword = txtDbPassword.Text;
            config.DbName = cbxDbName.Text.Trim();
            dados.VersaoSelecionada = cbxVersao.SelectedItem as VersaoFrenteCaixa;
        }

        /// <summary>
        /// silencioso suppresses the warning box. apenasConexao limits the check to host, port and
        /// user, which is enough for listing databases. A whitespace-only field counts as empty,
        /// and only one missing field is reported.
        /// </summary>
        private bool validaPreenchimentoCampos(bool silencioso, bool apenasConexao)
        {
            var campos = new Dictionary<string, string>
            {
                { "Servidor do Banco", txtDbHost.Text },
                { "Porta do Banco", txtDbPort.Text },
                { "Usuário do Banco", txtDbUser.Text }
            };
            if (!apenasConexao)
            {
                campos.Add("Base de Dados", cbxDbName.Text);
                campos.Add("Pasta de Instalação", txtDiretorio.Text);
                campos.Add("Terminal", cbxTerminal.Text);
                campos.Add("Versão", cbxVersao.Text);
            }
            // When no field is empty, the default KeyValuePair gives a null Key.
            var vazio = campos.FirstOrDefault(c => c.Value.Trim().Equals(string.Empty)).Key;
            if (vazio == null)
                return true;
            if (!silencioso)
                MessageBox.Show(owner, "Preencha o campo [" + vazio + "].", "Adaptive Launcher", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        public override bool ValidaAtualizacao()
        {
            return validaPreenchimentoCampos(false, false);
        }

        /// <summary>
        /// Configura o banco (ConfiguraDB) e grava a configuração em [PetrosUpdateService] Config
        /// do Adaptive.ini. Com campos faltando não grava nada.
        /// </summary>
        public override bool SalvarConfiguracoes()
        {
            logger.Trace(string.Empty);
            // This check is silent, so missing fields return false without a message to the user.
            if (!validaPreenchimentoCampos(true, false))
                return false;
            leCampos();
            // ConfiguraDB may replace config. The next line copies its password back to the box so
            // the screen matches what is stored.
            if (!launcher.ConfiguraDB(dados, ref config, out var msgErro))
            {
                MessageBox.Show(owner, msgErro, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            txtDbPassword.Text = config.DbPassword;
            // Builds the ini content from config and the ini as it is now, then writes it. On a
            // database failure this point is never reached.
            AdaptiveCNF.ForceWriteINI(launcher.ObtemPetrosIniInstalacao(config, AdaptiveCNF.ReadINI()));
            return true;
        }

        public override void ExecutaAtualizacao()
        {
            // The status form is disposed after it closes. An empty UltimaMsg means there is
            // nothing to report.
            using (FormStatusAtualizacao form = new FormStatusAtualizacao(launcher, config, dados))
            {
                form.ShowDialog(owner);
                if (!form.UltimaMsg.Equals(string.Empty))
                    MessageBox.Show(owner, form.UltimaMsg, "Adaptive Launcher", MessageBoxButtons.OK);
            }
        }

        public override void RefreshPanel()
        {
            logger.Trace(string.Empty);
            lvServicos.Items.Clear();
            // With no folder or no version, the list stays empty.
            if (config.DiretorioInstalacao.Equals(string.Empty) || dados.VersaoSelecionada == null)
                return;
            try
            {
                // A failure is only logged, and any rows added before it stay in the list.
                var servicos = launcher.ObtemServicosDisponiveis(config.DiretorioInstalacao, dados, config.IdentificacaoServidor, out var _);
                foreach (var s in servicos.Values)
                {
                    // Tag keeps the Servico so the remove button can read it back.
                    var item = new ListViewItem(new[] { s.NomeServico, simNao(s.Instalado), simNao(s.Iniciado), simNao(s.Disponivel) }) { Tag = s };
                    lvServicos.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private static string simNao(bool valor)
        {
            return valor ? "Sim" : "Não";
        }

        // INTERACTION ------------------------------------------------------------------
        private void btnDiretorio_Click(object sender, EventArgs e)
        {
            // The browser starts at the current text. Setting the text here does not run
            // campoAlterado, so config gets the folder only at the next leCampos.
            using (var dialogo = new FolderBrowserDialog { SelectedPath = txtDiretorio.Text })
            {
                if (dialogo.ShowDialog(owner) == DialogResult.OK)
                    txtDiretorio.Text = dialogo.SelectedPath;
            }
        }

        /// <summary>
        /// Wired to the folder box's Leave and to both combos' SelectionChangeCommitted. Database
        /// boxes are not wired, so their edits reach config through the button and save paths.
        /// </summary>
        private void campoAlterado(object sender, EventArgs e)
        {
            leCampos();
            RefreshPanel();
        }

        private void btnListarBases_Click(object sender, EventArgs e)
        {
            // Only the connection fields are required to list databases.
            if (!validaPreenchimentoCampos(false, true))
                return;
            leCampos();
            if (!launcher.ObtemDataBases(ref config, out var listaDb, out var msgErro))
            {
                MessageBox.Show(owner, msgErro, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            cbxDbName.Items.Clear();
            cbxDbName.Items.AddRange(listaDb.ToArray<object>());
            // The old list is replaced and the dropdown is opened to show the result.
            cbxDbName.DroppedDown = true;
        }

        private void btnConsoleSQL_Click(object sender, EventArgs e)
        {
            // Full validation, folder, terminal and version included, runs before the console
            // opens.
            if (!validaPreenchimentoCampos(false, false))
                return;
            leCampos();
            using (FormSQL form = new FormSQL(usuario, config, false))
            {
                form.ShowDialog(owner);
            }
        }

        private void btnRemoverProduto_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so the first selected item is the only one. Removal needs a
            // Servico with a Dependencia that is installed.
            var servico = lvServicos.SelectedItems.Count == 0 ? null : lvServicos.SelectedItems[0].Tag as Servico;
            if (servico == null || servico.Dependencia == null || !servico.Instalado)
            {
                MessageBox.Show(owner, "Selecione um produto instalado.", "Adaptive Launcher", MessageBoxButtons.OK);
                return;
            }
            try
            {
                launcher.DesinstalaDependencia(servico);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                MessageBox.Show(owner, "Erro ao remover o produto: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs after a success or a failure alike, so the list shows the state as it now
            // stands.
            RefreshPanel();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private static Label rotulo(string texto, int x, int y)
        {
            // Moved down 3 pixels so the text lines up with the box in the same row: a row at y 22
            // puts the label at 25.
            return new Label { Text = texto, Location = new Point(x, y + 3), Size = new Size(105, 20) };
        }

        /// <summary>
        /// Both combos are DropDownList, so only listed objects can be picked. DisplayMember shows
        /// each object's descricao or label while SelectedItem keeps the object itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBoxEstacao = new GroupBox();
            this.lblDiretorio = rotulo("Pasta de Instalação:", 10, 22);
            this.txtDiretorio = new TextBox();
            this.btnDiretorio = new Button();
            this.lblTerminal = rotulo("Terminal:", 10, 52);
            this.cbxTerminal = new ComboBox();
            this.lblVersao = rotulo("Versão:", 10, 82);
            this.cbxVersao = new ComboBox();
            this.groupBoxBanco = new GroupBox();
            this.lblDbHost = rotulo("Servidor:", 10, 22);
            this.txtDbHost = new TextBox();
            this.lblDbPort = rotulo("Porta:", 380, 22);
            this.txtDbPort = new TextBox();
            this.lblDbUser = rotulo("Usuário:", 10, 52);
            this.txtDbUser = new TextBox();
            this.lblDbPassword = rotulo("Senha:", 380, 52);
            this.txtDbPassword = new TextBox();
            this.lblDbName = rotulo("Base de Dados:", 10, 82);
            this.cbxDbName = new ComboBox();
            this.btnListarBases = new Button();
            this.btnConsoleSQL = new Button();
            this.groupBoxServicos = new GroupBox();
            this.lvServicos = new ListView();
            this.btnRemoverProduto = new Button();
            this.groupBoxEstacao.SuspendLayout();
            this.groupBoxBanco.SuspendLayout();
            this.groupBoxServicos.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDiretorio
            // 
            this.txtDiretorio.Location = new Point(120, 22);
            this.txtDiretorio.Name = "txtDiretorio";
            this.txtDiretorio.Size = new Size(570, 20);
            this.txtDiretorio.TabIndex = 0;
            this.txtDiretorio.Leave += new EventHandler(this.campoAlterado);
            // 
            // btnDiretorio
            // 
            this.btnDiretorio.Location = new Point(696, 20);
            this.btnDiretorio.Name = "btnDiretorio";
            this.btnDiretorio.Size = new Size(35, 23);
            this.btnDiretorio.TabIndex = 1;
            this.btnDiretorio.Text = "...";
            this.btnDiretorio.Click += new EventHandler(this.btnDiretorio_Click);
            // 
            // cbxTerminal
            // 
            this.cbxTerminal.DisplayMember = "descricao";
            this.cbxTerminal.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxTerminal.Location = new Point(120, 52);
            this.cbxTerminal.Name = "cbxTerminal";
            this.cbxTerminal.Size = new Size(611, 21);
            this.cbxTerminal.TabIndex = 2;
            this.cbxTerminal.SelectionChangeCommitted += new EventHandler(this.campoAlterado);
            // 
            // cbxVersao
            // 
            this.cbxVersao.DisplayMember = "label";
            this.cbxVersao.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbxVersao.Location = new Point(120, 82);
            this.cbxVersao.Name = "cbxVersao";
            this.cbxVersao.Size = new Size(611, 21);
            this.cbxVersao.TabIndex = 3;
            this.cbxVersao.SelectionChangeCommitted += new EventHandler(this.campoAlterado);
            // 
            // groupBoxEstacao
            // 
            this.groupBoxEstacao.Controls.AddRange(new Control[] { this.lblDiretorio, this.txtDiretorio, this.btnDiretorio, this.lblTerminal, this.cbxTerminal, this.lblVersao, this.cbxVersao });
            this.groupBoxEstacao.Location = new Point(4, 3);
            this.groupBoxEstacao.Name = "groupBoxEstacao";
            this.groupBoxEstacao.Size = new Size(739, 115);
            this.groupBoxEstacao.TabIndex = 0;
            this.groupBoxEstacao.TabStop = false;
            this.groupBoxEstacao.Text = "Estação";
            // 
            // txtDbHost
            // 
            this.txtDbHost.Location = new Point(120, 22);
            this.txtDbHost.Name = "txtDbHost";
            this.txtDbHost.Size = new Size(240, 20);
            this.txtDbHost.TabIndex = 0;
            // 
            // txtDbPort
            // 
            this.txtDbPort.Location = new Point(490, 22);
            this.txtDbPort.Name = "txtDbPort";
            this.txtDbPort.Size = new Size(241, 20);
            this.txtDbPort.TabIndex = 1;
            // 
            // txtDbUser
            // 
            this.txtDbUser.Location = new Point(120, 52);
            this.txtDbUser.Name = "txtDbUser";
            this.txtDbUser.Size = new Size(240, 20);
            this.txtDbUser.TabIndex = 2;
            // 
            // txtDbPassword
            // 
            this.txtDbPassword.Location = new Point(490, 52);
            this.txtDbPassword.Name = "txtDbPassword";
            this.txtDbPassword.PasswordChar = '*';
            this.txtDbPassword.Size = new Size(241, 20);
            this.txtDbPassword.TabIndex = 3;
            // 
            // cbxDbName
            // 
            this.cbxDbName.Location = new Point(120, 82);
            this.cbxDbName.Name = "cbxDbName";
            this.cbxDbName.Size = new Size(240, 21);
            this.cbxDbName.TabIndex = 4;
            // 
            // btnListarBases
            // 
            this.btnListarBases.Location = new Point(380, 80);
            this.btnListarBases.Name = "btnListarBases";
            this.btnListarBases.Size = new Size(170, 25);
            this.btnListarBases.TabIndex = 5;
            this.btnListarBases.Text = "&Listar Bases";
            this.btnListarBases.Click += new EventHandler(this.btnListarBases_Click);
            // 
            // btnConsoleSQL
            // 
            this.btnConsoleSQL.Location = new Point(561, 80);
            this.btnConsoleSQL.Name = "btnConsoleSQL";
            this.btnConsoleSQL.Size = new Size(170, 25);
            this.btnConsoleSQL.TabIndex = 6;
            this.btnConsoleSQL.Text = "Console &SQL";
            this.btnConsoleSQL.Click += new EventHandler(this.btnConsoleSQL_Click);
            // 
            // groupBoxBanco
            // 
            this.groupBoxBanco.Controls.AddRange(new Control[] { this.lblDbHost, this.txtDbHost, this.lblDbPort, this.txtDbPort, this.lblDbUser, this.txtDbUser, this.lblDbPassword, this.txtDbPassword, this.lblDbName, this.cbxDbName, this.btnListarBases, this.btnConsoleSQL });
            this.groupBoxBanco.Location = new Point(4, 124);
            this.groupBoxBanco.Name = "groupBoxBanco";
            this.groupBoxBanco.Size = new Size(739, 115);
            this.groupBoxBanco.TabIndex = 1;
            this.groupBoxBanco.TabStop = false;
            this.groupBoxBanco.Text = "Banco de Dados";
            // 
            // lvServicos
            // 
            this.lvServicos.Columns.Add("Serviço / Produto", 430);
            this.lvServicos.Columns.Add("Instalado", 90);
            this.lvServicos.Columns.Add("Iniciado", 90);
            this.lvServicos.Columns.Add("Disponível", 90);
            this.lvServicos.FullRowSelect = true;
            this.lvServicos.Location = new Point(8, 20);
            this.lvServicos.MultiSelect = false;
            this.lvServicos.Name = "lvServicos";
            this.lvServicos.Size = new Size(723, 220);
            this.lvServicos.TabIndex = 0;
            this.lvServicos.View = View.Details;
            // 
            // btnRemoverProduto
            // 
            this.btnRemoverProduto.Location = new Point(561, 246);
            this.btnRemoverProduto.Name = "btnRemoverProduto";
            this.btnRemoverProduto.Size = new Size(170, 25);
            this.btnRemoverProduto.TabIndex = 1;
            this.btnRemoverProduto.Text = "&Remover Produto";
            this.btnRemoverProduto.Click += new EventHandler(this.btnRemoverProduto_Click);
            // 
            // groupBoxServicos
            // 
            this.groupBoxServicos.Controls.Add(this.lvServicos);
            this.groupBoxServicos.Controls.Add(this.btnRemoverProduto);
            this.groupBoxServicos.Location = new Point(4, 245);
            this.groupBoxServicos.Name = "groupBoxServicos";
            this.groupBoxServicos.Size = new Size(739, 280);
            this.groupBoxServicos.TabIndex = 2;
            this.groupBoxServicos.TabStop = false;
            this.groupBoxServicos.Text = "Serviços e Produtos";
            // 
            // PanelModoFrenteCaixa
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxEstacao);
            this.Controls.Add(this.groupBoxBanco);
            this.Controls.Add(this.groupBoxServicos);
            this.Font = new Font("Microsoft Sans Serif", 8.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(2);
            this.MaximumSize = new Size(747, 535);
            this.MinimumSize = new Size(747, 535);
            this.Name = "PanelModoFrenteCaixa";
            this.Size = new Size(747, 535);
            this.groupBoxEstacao.ResumeLayout(false);
            this.groupBoxEstacao.PerformLayout();
            this.groupBoxBanco.ResumeLayout(false);
            this.groupBoxBanco.PerformLayout();
            this.groupBoxServicos.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
