/*
 * Lists the back-office installations that have an RZ alias in a grid, filters them by instance
 * name as the user types, and runs an update of the selected row through a modal status form. The
 * owner form must call ConfiguraPainel with the launcher and the installation array before
 * anything else, since the filter and the update read the fields it sets. A double-click, Enter on
 * the grid or an outside call to ExecutaAtualizacao takes the chosen row and derives its mode from
 * the version label. If the checkbox is ticked, it then places a desktop shortcut that starts the
 * launcher service for that instance.
 */
using Adaptive.Launcher.Util;
using IWshRuntimeLibrary;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Adaptive.Launcher
{
    public class PanelModoRzBusiness : PanelBase
    {
        /// <summary>
        /// Installations shown by the grid; null until ConfiguraPainel runs, after which it holds
        /// only the entries that pass Listar.
        /// </summary>
        DadosInstalacaoRetaguarda[] dadosRetaguardas;

        AdaptiveLauncher launcher = null;
        FormConfiguracao owner = null;
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private System.ComponentModel.IContainer components = null;
        private TextBox textBox1;
        private Label label1;
        private DataGridView dataGridView1;
        private BindingSource bindingSource1;
        private DataGridViewTextBoxColumn dominioDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn portaDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn chaveDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn labelversaoDataGridViewTextBoxColumn;
        private CheckBox cbxCriarAtalho;
        private GroupBox groupBox4;
        private CheckedListBox checkedListBox1;

        public PanelModoRzBusiness()
        {
            InitializeComponent();
        }

        public void ConfiguraPainel(FormConfiguracao owner, AdaptiveLauncher launcher, DadosInstalacaoRetaguarda[] dadosRetaguardas)
        {
            this.owner = owner;
            this.launcher = launcher;
            // Entries are filtered once here, so RefreshPanel's search only ever works on this
            // reduced array.
            this.dadosRetaguardas = dadosRetaguardas.Where(d => Listar(d)).ToArray();
        }

        /// <summary>
        /// Filter hook for subclasses, where true keeps the entry; by default it keeps any alias_rz
        /// other than the empty string.
        /// </summary>
        protected virtual bool Listar(DadosInstalacaoRetaguarda dadosRetaguarda)
        {
            return !dadosRetaguarda.alias_rz.Equals(string.Empty);
        }

        // A label starting with "business", in any case, is instantiated as a back office
        // (Retaguarda). Every other label, including an empty one, as an RZ instance (Rz).
        protected virtual ModoConfiguracao ObtemModo(DadosInstalacaoRetaguarda dadosRetaguarda)
        {
            return (dadosRetaguarda.label.ToLower().StartsWith("business") ? ModoConfiguracao.Retaguarda : ModoConfiguracao.Rz);
        }

        /// <summary>
        /// There is nothing to persist here: it only writes a trace entry and reports success so
        /// the caller can proceed.
        /// </summary>
        public override bool SalvarConfiguracoes()
        {
            logger.Trace(string.Empty);
            return true;
        }

        public override void RefreshPanel()
        {
            // An empty search shows every kept installation; otherwise it is a case-insensitive
            // substring match on dominio, so typing "LOJA" keeps "minhaloja01" and drops "matriz".
            if (textBox1.Text.Equals(string.Empty))
                this.bindingSource1.DataSource = this.dadosRetaguardas;
            else
                this.bindingSource1.DataSource = this.dadosRetaguardas.Where(r => r.dominio.ToLower().Contains(textBox1.Text.ToLower())).ToArray();
        }

        private bool validaPreenchimentoCampos(bool silencioso)
        {
            return this.validaPreenchimentoCampos(silencioso, true);
        }

        private bool validaPreenchimentoCampos(bool silencioso, bool validaDBName)
        {

            return true;
        }

        public override void ExecutaAtualizacao()
        {
            // MultiSelect is off and whole rows are selected, so the count is 0 or 1; with none
            // selected the user is prompted and nothing runs.
            if (this.dataGridView1.SelectedRows.Count == 0)
            {
                MessageBox.Show(this.owner, "Selecione a Instância", "Adaptive Launcher", MessageBoxButtons.OK);
                return;
            }

            DadosInstalacaoRetaguarda instancia = this.dataGridView1.SelectedRows[0].DataBoundItem as DadosInstalacaoRetaguarda;

            var modo = ObtemModo(instancia);

            // ShowDialog blocks until the status form closes, and the using block disposes the
            // form afterwards.
            using (FormStatusAtualizacao form = new FormStatusAtualizacao(this.launcher, true, instancia, modo))
            {
                form.Owner = owner;

                form.ShowDialog();

                // UltimaMsg holds the form's last status text, and an empty string means there is
                // nothing to report.
                if (!form.UltimaMsg.Equals(string.Empty))
                    MessageBox.Show(this.owner, form.UltimaMsg, "Adaptive Launcher", MessageBoxButtons.OK);

                // The shortcut is attempted after the dialog closes, whatever the update's
                // outcome; criarAtalho refuses on its own if the instance's icon is missing.
                if (this.cbxCriarAtalho.Checked)
                    criarAtalho(instancia);
            }
        }

        private void criarAtalho(DadosInstalacaoRetaguarda instancia)
        {
            var entryAssemblyPath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            // The icon path is <launcher folder>\Retaguarda\<dominio>\Petros.ico. Its presence is
            // taken as the sign that the instance is installed, as the message shown when it is
            // absent says.
            string iconFile = System.IO.Path.Combine(System.IO.Path.Combine(entryAssemblyPath, "Retaguarda", instancia.dominio), "Petros.ico");

            if (!System.IO.File.Exists(iconFile))
            {
                MessageBox.Show(this, "Não foi possível criar o ícone pois antes, é necessário instalar a instância.", "Adaptive Launcher", MessageBoxButtons.OK);
                return;
            }

            try
            {
                Type tipoShell = Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")); //Windows Script Host Shell Object
                WshShell shell = (WshShell)Activator.CreateInstance(tipoShell);
                // The shortcut goes on the current user's desktop as "Petros <dominio>.lnk", and
                // Save writes it there.
                var atalho = shell.CreateShortcut(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Petros " + instancia.dominio + ".lnk") as IWshShortcut;
                atalho.TargetPath = System.IO.Path.Combine(entryAssemblyPath, "AdaptiveLauncherService.exe");
                // Instance data is packed into one argument separated by semicolons: dominio
                // "loja1", porta 8080 and chave "k1" give "--instanciar loja1;8080;k1".
                atalho.Arguments = "--instanciar " + instancia.dominio + ";" + instancia.porta + ";" + instancia.chave;
                // Window style 1 opens the target in a normal window.
                atalho.WindowStyle = 1;
                atalho.Description = "Petros - " + instancia.dominio;
                atalho.WorkingDirectory = entryAssemblyPath;
                atalho.IconLocation = iconFile;
                atalho.Save();

                MessageBox.Show(this, "Atalho criado com sucesso.", "Adaptive Launcher", MessageBoxButtons.OK);
            }
            catch (Exception ex)
            {
                logger.Error("Erro ao tentar criar atalho. " + ex);
                MessageBox.Show(this, "Erro ao tentar criar atalho. " + ex.Message, "Adaptive Launcher", MessageBoxButtons.OK);
            }
        }

        // INTERACTION ------------------------------------------------------------------
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // The grid is refiltered on every keystroke.
            this.RefreshPanel();
        }

        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the grid acts like a double-click.
            if (e.KeyCode == Keys.Enter)
                this.ExecutaAtualizacao();
        }

        private void dataGridView1_DoubleClick(object sender, EventArgs e)
        {
            this.ExecutaAtualizacao();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AutoGenerateColumns is off, so only the four declared columns appear, bound by
        /// DataPropertyName to dominio, porta, chave (hidden) and label. The binding source starts
        /// with the type as its schema until RefreshPanel assigns an array. The 747x535 size limits
        /// set here replace the 747x445 ones from PanelBase's constructor, which runs first.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBox1 = new TextBox();
            this.label1 = new Label();
            this.dataGridView1 = new DataGridView();
            this.dominioDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.portaDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.chaveDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.labelversaoDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            this.bindingSource1 = new BindingSource(this.components);
            this.cbxCriarAtalho = new CheckBox();
            this.groupBox4 = new GroupBox();
            this.checkedListBox1 = new CheckedListBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(150, 3);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(593, 20);
            this.textBox1.TabIndex = 0;
            this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(141, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "Pesquisar Instância:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                this.dominioDataGridViewTextBoxColumn,
                this.portaDataGridViewTextBoxColumn,
                this.chaveDataGridViewTextBoxColumn,
                this.labelversaoDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.bindingSource1;
            this.dataGridView1.Location = new System.Drawing.Point(5, 35);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersWidth = 51;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(736, 305);
            this.dataGridView1.TabIndex = 2;
            this.dataGridView1.DoubleClick += new EventHandler(this.dataGridView1_DoubleClick);
            this.dataGridView1.KeyDown += new KeyEventHandler(this.dataGridView1_KeyDown);
            // 
            // dominioDataGridViewTextBoxColumn
            // 
            this.dominioDataGridViewTextBoxColumn.DataPropertyName = "dominio";
            this.dominioDataGridViewTextBoxColumn.HeaderText = "Instância";
            this.dominioDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.dominioDataGridViewTextBoxColumn.Name = "dominioDataGridViewTextBoxColumn";
            this.dominioDataGridViewTextBoxColumn.ReadOnly = true;
            this.dominioDataGridViewTextBoxColumn.Width = 375;
            // 
            // portaDataGridViewTextBoxColumn
            // 
            this.portaDataGridViewTextBoxColumn.DataPropertyName = "porta";
            this.portaDataGridViewTextBoxColumn.HeaderText = "Porta";
            this.portaDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.portaDataGridViewTextBoxColumn.Name = "portaDataGridViewTextBoxColumn";
            this.portaDataGridViewTextBoxColumn.ReadOnly = true;
            this.portaDataGridViewTextBoxColumn.Width = 75;
            // 
            // chaveDataGridViewTextBoxColumn
            // 
            this.chaveDataGridViewTextBoxColumn.DataPropertyName = "chave";
            this.chaveDataGridViewTextBoxColumn.HeaderText = "chave";
            this.chaveDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.chaveDataGridViewTextBoxColumn.Name = "chaveDataGridViewTextBoxColumn";
            this.chaveDataGridViewTextBoxColumn.ReadOnly = true;
            this.chaveDataGridViewTextBoxColumn.Visible = false;
            this.chaveDataGridViewTextBoxColumn.Width = 125;
            // 
            // labelversaoDataGridViewTextBoxColumn
            // 
            this.labelversaoDataGridViewTextBoxColumn.DataPropertyName = "label";
            this.labelversaoDataGridViewTextBoxColumn.HeaderText = "Versão";
            this.labelversaoDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.labelversaoDataGridViewTextBoxColumn.Name = "labelversaoDataGridViewTextBoxColumn";
            this.labelversaoDataGridViewTextBoxColumn.ReadOnly = true;
            this.labelversaoDataGridViewTextBoxColumn.Width = 150;
            // 
            // bindingSource1
            // 
            this.bindingSource1.DataSource = typeof(DadosInstalacaoRetaguarda);
            // 
            // cbxCriarAtalho
            // 
            this.cbxCriarAtalho.AutoSize = true;
            this.cbxCriarAtalho.Location = new System.Drawing.Point(663, 506);
            this.cbxCriarAtalho.Name = "cbxCriarAtalho";
            this.cbxCriarAtalho.RightToLeft = RightToLeft.Yes;
            this.cbxCriarAtalho.Size = new System.Drawing.Size(80, 17);
            this.cbxCriarAtalho.TabIndex = 3;
            this.cbxCriarAtalho.Text = "Criar Atalho";
            this.cbxCriarAtalho.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.checkedListBox1);
            this.groupBox4.Location = new System.Drawing.Point(4, 346);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(739, 154);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Opcionais";
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.ColumnWidth = 170;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(0, 23);
            this.checkedListBox1.Margin = new Padding(4);
            this.checkedListBox1.MultiColumn = true;
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(739, 109);
            this.checkedListBox1.TabIndex = 0;
            // 
            // PanelModoRzBusiness
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.cbxCriarAtalho);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(2);
            this.MaximumSize = new System.Drawing.Size(747, 535);
            this.MinimumSize = new System.Drawing.Size(747, 535);
            this.Name = "PanelModoRzBusiness";
            this.Size = new System.Drawing.Size(747, 535);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
