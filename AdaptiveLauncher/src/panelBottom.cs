/*
 * Bottom strip of the launcher window with four fixed-size buttons. Apply and Exit run whatever
 * callbacks the owner passes to ConfiguraFuncoesBotoes, so that call must come before either
 * button is clicked. The other two buttons start the x64 or x86 Visual C++ redistributable
 * installer found next to the launcher executable. MudaLabelBotaoAplicar lets the owner rename the
 * apply button.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;


namespace Adaptive.Launcher {
    public delegate void delDoClick();

    public class panelBottom : UserControl {
        /// <summary>
        /// Set only by ConfiguraFuncoesBotoes; clicking a button while its callback is still null
        /// throws NullReferenceException.
        /// </summary>
        delDoClick doAplicarVersao = null;
        delDoClick doSair = null;

        private System.ComponentModel.IContainer components = null;
        private Button btnAplicarVersao;
        private Button btnSair;
        private Button button86;
        private Button button64;

        public panelBottom() {
            InitializeComponent();
        }

        public void ConfiguraFuncoesBotoes(delDoClick delAplicarVersao, delDoClick delSair) {
            doAplicarVersao = delAplicarVersao;
            doSair = delSair;
        }

        /// <summary>
        /// The text can carry an &amp; to mark the access key, as "&amp;Aplicar Versão" does.
        /// </summary>
        public void MudaLabelBotaoAplicar(string label) {
            this.btnAplicarVersao.Text = label;
        }

        private void btnAplicarVersao_Click(object sender, EventArgs e) {
            doAplicarVersao();
        }

        private void btnSair_Click(object sender, EventArgs e) {
            doSair();
        }

        private void button86_Click(object sender, EventArgs e)
        {
            instalar("VC_redist.x86.exe");
        }

        private void button64_Click(object sender, EventArgs e)
        {
            instalar("VC_redist.x64.exe");
        }

        private void instalar(string exe)
        {
            // Installers are looked up in the entry assembly's folder; if one is missing, the user
            // is told where to get a newer launcher and nothing starts.
            string pasta = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            var caminhoInstalador = Path.Combine(pasta, exe);
            if (!File.Exists(caminhoInstalador))
            {
                MessageBox.Show(this, $"Dependência não disponível. Favor baixar e instalar o novo Adaptive Launcher disponível em https://downloads.example/InstaladorLauncher.exe", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                
                return;
            }

            ProcessStartInfo infoProcess = new ProcessStartInfo();
            // The "runas" verb starts the installer elevated behind a UAC prompt. The verb needs
            // UseShellExecute, which defaults to true on .NET Framework. If the prompt is
            // declined or the installer can't start, the error is shown. The started process is
            // not awaited.
            infoProcess.Verb = "runas";
            infoProcess.FileName = caminhoInstalador;
            try
            {
                // Process.Start can return null when no new process is started; disposing only
                // frees the handle, and the installer keeps running.
                System.Diagnostics.Process.Start(infoProcess)?.Dispose();
            }
            catch (System.ComponentModel.Win32Exception ex)
            {
                MessageBox.Show(this, "Não foi possível iniciar a instalação: " + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons sit left to right as x64 at 8, x86 at 193, apply at 378 and exit at 563, each
        /// 177x30 in a 744x30 strip.
        /// </summary>
        private void InitializeComponent() {
            this.btnAplicarVersao = new Button();
            this.btnSair = new Button();
            this.button86 = new Button();
            this.button64 = new Button();
            this.SuspendLayout();
            // 
            // btnAplicarVersao
            // 
            this.btnAplicarVersao.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btnAplicarVersao.BackColor = Color.White;
            this.btnAplicarVersao.Location = new Point(378, 0);
            this.btnAplicarVersao.Margin = new Padding(4, 5, 4, 5);
            this.btnAplicarVersao.MaximumSize = new Size(177, 30);
            this.btnAplicarVersao.MinimumSize = new Size(177, 30);
            this.btnAplicarVersao.Name = "btnAplicarVersao";
            this.btnAplicarVersao.Size = new Size(177, 30);
            this.btnAplicarVersao.TabIndex = 5;
            this.btnAplicarVersao.Text = "&Aplicar Versão";
            this.btnAplicarVersao.UseVisualStyleBackColor = false;
            this.btnAplicarVersao.Click += new EventHandler(this.btnAplicarVersao_Click);
            // 
            // btnSair
            // 
            this.btnSair.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSair.BackColor = Color.White;
            this.btnSair.Location = new Point(563, 0);
            this.btnSair.Margin = new Padding(4, 5, 4, 5);
            this.btnSair.MaximumSize = new Size(177, 30);
            this.btnSair.MinimumSize = new Size(177, 30);
            this.btnSair.Name = "btnSair";
            this.btnSair.Size = new Size(177, 30);
            this.btnSair.TabIndex = 6;
            this.btnSair.Text = "&Sair";
            this.btnSair.UseVisualStyleBackColor = false;
            this.btnSair.Click += new EventHandler(this.btnSair_Click);
            // 
            // button86
            // 
            this.button86.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.button86.BackColor = Color.White;
            this.button86.Location = new Point(193, 0);
            this.button86.Margin = new Padding(4, 5, 4, 5);
            this.button86.MaximumSize = new Size(177, 30);
            this.button86.MinimumSize = new Size(177, 30);
            this.button86.Name = "button86";
            this.button86.Size = new Size(177, 30);
            this.button86.TabIndex = 5;
            this.button86.Text = "&Instalar VC++ x86";
            this.button86.UseVisualStyleBackColor = false;
            this.button86.Click += new EventHandler(this.button86_Click);
            // 
            // button64
            // 
            this.button64.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.button64.BackColor = Color.White;
            this.button64.Location = new Point(8, 0);
            this.button64.Margin = new Padding(4, 5, 4, 5);
            this.button64.MaximumSize = new Size(177, 30);
            this.button64.MinimumSize = new Size(177, 30);
            this.button64.Name = "button64";
            this.button64.Size = new Size(177, 30);
            this.button64.TabIndex = 5;
            this.button64.Text = "&Instalar VC++ x64";
            this.button64.UseVisualStyleBackColor = false;
            this.button64.Click += new EventHandler(this.button64_Click);
            // 
            // panelBottom
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnSair);
            this.Controls.Add(this.button64);
            this.Controls.Add(this.button86);
            this.Controls.Add(this.btnAplicarVersao);
            this.Font = new Font("Microsoft Sans Serif", 8.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MaximumSize = new Size(744, 30);
            this.MinimumSize = new Size(744, 30);
            this.Name = "panelBottom";
            this.Size = new Size(744, 30);
            this.ResumeLayout(false);
        }
    }
}
