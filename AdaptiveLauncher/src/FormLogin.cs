/*
 * Modal login dialog. The caller shows it, checks for DialogResult.OK and then reads Dominio,
 * Usuario, Senha and TFA. The user combo is filled from the ini, and OK closes the dialog only
 * once a user and a password are given. Cancel closes it through the button's DialogResult.
 */
using Adaptive.Launcher.Util;
using EvnoLia.PelvaLio.Util;
using NLog;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Adaptive.Launcher
{
    /// <summary>
    /// Pede o login do AdaptiveGO. O domínio só é pedido no modo Frente de Caixa; o usuário
    /// oferece os usuários recentes gravados em [AdaptiveLauncher] Users.
    /// </summary>
    public class FormLogin : Form
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private System.ComponentModel.IContainer components = null;
        private Label lblDominio;
        private TextBox txtDominio;
        private Label lblUsuario;
        private ComboBox cbxUsuario;
        private Label lblSenha;
        private TextBox txtSenha;
        private Label lblTFA;
        private TextBox txtTFA;
        private Button btnOk;
        private Button btnCancelar;

        public FormLogin(ModoConfiguracao modo)
        {
            Font = DesignUtil.ObtemFonte();
            InitializeComponent();
            Text += " - " + DesignUtil.ModoS(modo);
            // In other modes the domain field is hidden but stays readable, so Dominio returns
            // whatever was set or an empty string.
            lblDominio.Visible = txtDominio.Visible = modo == ModoConfiguracao.FrenteDeCaixa;
            carregaUsuariosRecentes();
        }

        public string Dominio { get { return txtDominio.Text; } set { txtDominio.Text = value; } }
        public string Usuario { get { return cbxUsuario.Text; } set { cbxUsuario.Text = value; } }
        public string Senha { get { return txtSenha.Text; } }
        public string TFA { get { return txtTFA.Text; } }

        private void carregaUsuariosRecentes()
        {
            logger.Trace(string.Empty);
            var CNF = AdaptiveCNF.ReadINI();
            if (CNF.ContainsKey("AdaptiveLauncher") && CNF["AdaptiveLauncher"].ContainsKey("Users"))
            {
                // Entries are separated by '|', and the user name is the part before the first
                // ';'. Entries with an empty name are dropped: "ana;x|;y|bob" yields ana and bob.
                // Duplicates are kept.
                var usuarios = CNF["AdaptiveLauncher"]["Users"].Split('|').Select(u => u.Split(';')[0]).Where(u => !u.Equals(string.Empty));
                cbxUsuario.Items.AddRange(usuarios.ToArray<object>());
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The user name is trimmed for this check but the password is not, so a password made
            // only of spaces passes. The 2FA code is never required.
            if (Usuario.Trim().Equals(string.Empty) || Senha.Equals(string.Empty))
            {
                MessageBox.Show(this, "Informe o usuário e a senha.", "Adaptive Launcher", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Assigning DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblDominio = new Label();
            this.txtDominio = new TextBox();
            this.lblUsuario = new Label();
            this.cbxUsuario = new ComboBox();
            this.lblSenha = new Label();
            this.txtSenha = new TextBox();
            this.lblTFA = new Label();
            this.txtTFA = new TextBox();
            this.btnOk = new Button();
            this.btnCancelar = new Button();
            this.SuspendLayout();
            // 
            // lblDominio
            // 
            this.lblDominio.Location = new Point(12, 15);
            this.lblDominio.Name = "lblDominio";
            this.lblDominio.Size = new Size(90, 20);
            this.lblDominio.Text = "Domínio:";
            // 
            // txtDominio
            // 
            this.txtDominio.Location = new Point(108, 12);
            this.txtDominio.Name = "txtDominio";
            this.txtDominio.Size = new Size(220, 20);
            this.txtDominio.TabIndex = 0;
            // 
            // lblUsuario
            // 
            this.lblUsuario.Location = new Point(12, 45);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new Size(90, 20);
            this.lblUsuario.Text = "Usuário:";
            // 
            // cbxUsuario
            // 
            this.cbxUsuario.Location = new Point(108, 42);
            this.cbxUsuario.Name = "cbxUsuario";
            this.cbxUsuario.Size = new Size(220, 21);
            this.cbxUsuario.TabIndex = 1;
            // 
            // lblSenha
            // 
            this.lblSenha.Location = new Point(12, 75);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Size = new Size(90, 20);
            this.lblSenha.Text = "Senha:";
            // 
            // txtSenha
            // 
            this.txtSenha.Location = new Point(108, 72);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.PasswordChar = '*';
            this.txtSenha.Size = new Size(220, 20);
            this.txtSenha.TabIndex = 2;
            // 
            // lblTFA
            // 
            this.lblTFA.Location = new Point(12, 105);
            this.lblTFA.Name = "lblTFA";
            this.lblTFA.Size = new Size(90, 20);
            this.lblTFA.Text = "Código 2FA:";
            // 
            // txtTFA
            // 
            this.txtTFA.Location = new Point(108, 102);
            this.txtTFA.Name = "txtTFA";
            this.txtTFA.Size = new Size(220, 20);
            this.txtTFA.TabIndex = 3;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(108, 135);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(105, 27);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancelar
            // 
            this.btnCancelar.DialogResult = DialogResult.Cancel;
            this.btnCancelar.Location = new Point(223, 135);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(105, 27);
            this.btnCancelar.TabIndex = 5;
            this.btnCancelar.Text = "&Cancelar";
            // 
            // FormLogin
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.CancelButton = this.btnCancelar;
            this.ClientSize = new Size(344, 176);
            this.Controls.Add(this.lblDominio);
            this.Controls.Add(this.txtDominio);
            this.Controls.Add(this.lblUsuario);
            this.Controls.Add(this.cbxUsuario);
            this.Controls.Add(this.lblSenha);
            this.Controls.Add(this.txtSenha);
            this.Controls.Add(this.lblTFA);
            this.Controls.Add(this.txtTFA);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancelar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormLogin";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Login AdaptiveGO";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
