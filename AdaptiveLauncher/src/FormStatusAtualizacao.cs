/*
 * Shows a small status window that, when it loads, starts a worker thread to run either a
 * point-of-sale update or a back-office launch through the launcher. The constructor chosen picks
 * the path: the first keeps config and install data, and the second sets retaguarda and keeps
 * back-office data, mode and the configuration flag. Each progress message from the launcher is
 * marshalled to the UI thread to update the label and bar. When the work ends, the form either
 * exits the application or sets DialogResult to OK.
 */
using Adaptive.Launcher.Util;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Adaptive.Launcher
{
    public class FormStatusAtualizacao : Form
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Matches atualizaStatus so that method can be passed to Control.Invoke from the worker
        /// thread.
        /// </summary>
        private delegate void wAtualizaStatus(Label label, ProgressBar barra, string mensagem);
        private AdaptiveLauncher launcher;
        private ConfigAdaptiveLauncher config;
        private DadosInstalacaoAdaptiveGO dadosInstalacao;
        private bool retaguarda;
        private DadosInstalacaoRetaguarda dadosRetaguarda;
        private bool modoConfiguracao;
        private ModoConfiguracao modo;
        private IContainer components;
        private Label label1;
        private System.Windows.Forms.Timer timer1;
        private ProgressBar progressBar1;
        /// <summary>
        /// Holds the last message passed through atualizaStatusDelegate, read through UltimaMsg; it
        /// is empty until the first message arrives.
        /// </summary>
        private string ultimaMsg = string.Empty;
        public string UltimaMsg { get { return ultimaMsg; } }

        public FormStatusAtualizacao(AdaptiveLauncher launcher, ConfigAdaptiveLauncher config, DadosInstalacaoAdaptiveGO dadosInstalacao)
        {
            Font = DesignUtil.ObtemFonte();
            InitializeComponent();
            retaguarda = false;
            // This constructor always puts the FrenteDeCaixa mode in the title, whatever the
            // install data holds.
            Text += " 2.0.4 - " + DesignUtil.ModoS(ModoConfiguracao.FrenteDeCaixa);
            this.launcher = launcher;
            this.config = config;
            this.dadosInstalacao = dadosInstalacao;
        }

        private void resize()
        {
            this.progressBar1.Size = new Size(748, 24);
            this.progressBar1.Location = new Point(13, 134);

            this.label1.Size = new Size(748, 30);
            this.label1.Location = new Point(13, 162);
        }

        public FormStatusAtualizacao(AdaptiveLauncher launcher, bool modoConfiguracao, DadosInstalacaoRetaguarda dadosRetaguarda, ModoConfiguracao modo)
        {
            Font = DesignUtil.ObtemFonte();
            InitializeComponent();
            retaguarda = true;
            this.modo = modo;
            Text += " 2.0.4 - " + DesignUtil.ModoS(modo);
            this.launcher = launcher;
            this.dadosRetaguarda = dadosRetaguarda;
            this.modoConfiguracao = modoConfiguracao;
        }

        /// <summary>
        /// Runs on the worker thread as the launcher's progress callback; Invoke waits until the UI
        /// thread has updated the controls, so ultimaMsg changes only after the screen does.
        /// </summary>
        private void atualizaStatusDelegate(string mensagem)
        {
            logger.Debug(mensagem);

            wAtualizaStatus w = atualizaStatus;
            Invoke(w, this.label1, this.progressBar1, mensagem);
            ultimaMsg = mensagem;
        }

        private void atualizaStatus(Label label, ProgressBar barra, string mensagem)
        {
            label.Text = mensagem;
            label.Refresh();

            // The bar is shown only while the message contains "Baixando"; any other message hides
            // it.
            if (mensagem.Contains("Baixando"))
                barra.Visible = true;
            else
                barra.Visible = false;

            if (mensagem.Contains("%)"))
            {
                // Keeps the text from the first "(" onward and removes "(" and "%)", so "Baixando
                // x (45%)" gives 45; if any other text remains, Convert.ToInt32 throws.
                int percentual = Convert.ToInt32(mensagem.Substring(mensagem.IndexOf("(")).Replace("(", "").Replace("%)", ""));
                // Incrementing by the difference sets the bar to the percentage: at 30 with 45
                // reported it adds 15, and a lower value gives a negative step.
                barra.Increment(percentual - barra.Value);
                barra.Refresh();
            }
        }

        public void IniciaThread()
        {
            Thread thread = new Thread(work);
            thread.Priority = ThreadPriority.Highest;
            thread.Start();
        }

        private void FormStatusAtualizacao_Load(object sender, EventArgs e)
        {
            IniciaThread();
        }

        private void work()
        {
            // Registers the callback before any launcher call so that messages from every branch
            // below reach this window.
            launcher.AssociaDelegate(new DelegateProgressoInstalacao(atualizaStatusDelegate));
            if (retaguarda)
            {
                if(modo == ModoConfiguracao.Retaguarda)
                    launcher.InstanciarRetaguarda(dadosRetaguarda.dominio, dadosRetaguarda.porta, dadosRetaguarda.chave, false);
                else
                {
                    bool configurado = true;
                    // The alias is read from AliasRZ.ini only when none was supplied; without that
                    // file the instance is not set up and the message is shown instead.
                    if (String.IsNullOrEmpty(dadosRetaguarda.alias_rz))
                    {
                        //ProgramData\RzBusiness\[dominio]\AliasRZ.ini
                        string raiz = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.Windows));
                        string pastaDominio = Path.Combine(Path.Combine(raiz, "ProgramData"), "RzBusiness", dadosRetaguarda.dominio);
                        string arquivoAlias = Path.Combine(pastaDominio, "AliasRZ.ini");

                        // Whether the file exists decides configurado; when it exists, its whole
                        // text, including any trailing line break, becomes alias_rz.
                        configurado = File.Exists(arquivoAlias);
                        if (!configurado)
                        {
                            logger.Error("Não é possível instanciar o RzBusiness pois ainda não foi configurado corretamente.");
                            atualizaStatusDelegate("Não é possível instanciar o RzBusiness pois ainda não foi configurado corretamente.");
                        }
                        else
                            dadosRetaguarda.alias_rz = File.ReadAllText(arquivoAlias);
                    }
                    if (configurado)
                        launcher.InstanciarBusiness(dadosRetaguarda.dominio, dadosRetaguarda.alias_rz, false);
                }
                
                // Outside configuration mode the whole application closes; otherwise DialogResult
                // OK closes the form when it is shown modally.
                if (!modoConfiguracao)
                    Application.Exit();
                else
                    DialogResult = DialogResult.OK;
            }
            else
            {
                // Runs the update on this thread, with true as the third argument, and marks the
                // form OK only after the update returns.
                launcher.ExecutaUpdatePista(config, dadosInstalacao, true);
                DialogResult = DialogResult.OK;
            }
        }

        private void pictureBoxAdaptive_Click(object sender, EventArgs e)
        {
            // Opens the site through shell execution, which uses the default browser.
            Process.Start("https://vendor.example/");
        }

        /// <summary>
        /// Disposes the components in the container, such as timer1, before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the label under the bar in a window fixed at 786x121, and wires Load so the
        /// worker starts when the form first loads.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormStatusAtualizacao));
            this.label1 = new Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();

            this.label1.Location = new Point(13, 41);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(744, 31);
            this.label1.TabIndex = 9;
            this.label1.Text = "Aguardando início da atualização/instalação...";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;

            this.progressBar1.Location = new Point(13, 13);
            this.progressBar1.Margin = new Padding(4, 4, 4, 4);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(744, 24);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 1;

            this.AutoScaleDimensions = new SizeF(6, 13);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(770, 82);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label1);
            this.Font = new Font("Microsoft Sans Serif", 8.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4, 4, 4, 4);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(786, 121);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(786, 121);
            this.Name = "FormStatusAtualizacao";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Atualização/Instalação - Adaptive Launcher - Versão";
            this.Load += new EventHandler(this.FormStatusAtualizacao_Load);
            this.ResumeLayout(false);
        }
    }
}
