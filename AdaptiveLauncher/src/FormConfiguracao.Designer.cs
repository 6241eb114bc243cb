namespace Adaptive.Launcher
{
    partial class FormConfiguracao
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.BindingSource servidorTerminalBindingSource;
        private System.Windows.Forms.OpenFileDialog openFileDialogExe;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog2;
        private panelBottom panelBottom1;
        private PanelModoRetaguarda panelModoRetaguarda;
        private PanelModoFrenteCaixa panelModoFrenteCaixa;
        private PanelModoRzBusiness panelModoRz;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConfiguracao));
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialogExe = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog2 = new System.Windows.Forms.FolderBrowserDialog();
            this.servidorTerminalBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panelModoRetaguarda = new Adaptive.Launcher.PanelModoRetaguarda();
            this.panelBottom1 = new Adaptive.Launcher.panelBottom();
            this.panelModoFrenteCaixa = new Adaptive.Launcher.PanelModoFrenteCaixa();
            this.panelModoRz = new Adaptive.Launcher.PanelModoRzBusiness();
            ((System.ComponentModel.ISupportInitialize)(this.servidorTerminalBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.ProgramFilesX86;
            // 
            // openFileDialogExe
            // 
            this.openFileDialogExe.DefaultExt = "*.exe";
            this.openFileDialogExe.FileName = "pg_dump.exe";
            this.openFileDialogExe.Filter = "Executáveis|*.exe";
            this.openFileDialogExe.Title = "Caminho para o PgDump.exe";
            // 
            // panelModoRetaguarda
            // 
            this.panelModoRetaguarda.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelModoRetaguarda.Location = new System.Drawing.Point(13, 3);
            this.panelModoRetaguarda.Margin = new System.Windows.Forms.Padding(2);
            this.panelModoRetaguarda.MaximumSize = new System.Drawing.Size(747, 535);
            this.panelModoRetaguarda.MinimumSize = new System.Drawing.Size(747, 535);
            this.panelModoRetaguarda.Name = "panelModoRetaguarda";
            this.panelModoRetaguarda.Size = new System.Drawing.Size(747, 535);
            this.panelModoRetaguarda.TabIndex = 17;
            // 
            // panelBottom1
            // 
            this.panelBottom1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelBottom1.Location = new System.Drawing.Point(17, 543);
            this.panelBottom1.MaximumSize = new System.Drawing.Size(744, 30);
            this.panelBottom1.MinimumSize = new System.Drawing.Size(744, 30);
            this.panelBottom1.Name = "panelBottom1";
            this.panelBottom1.Size = new System.Drawing.Size(744, 30);
            this.panelBottom1.TabIndex = 16;
            // 
            // panelModoFrenteCaixa
            // 
            this.panelModoFrenteCaixa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelModoFrenteCaixa.Location = new System.Drawing.Point(14, 3);
            this.panelModoFrenteCaixa.Margin = new System.Windows.Forms.Padding(2);
            this.panelModoFrenteCaixa.MaximumSize = new System.Drawing.Size(747, 535);
            this.panelModoFrenteCaixa.MinimumSize = new System.Drawing.Size(747, 535);
            this.panelModoFrenteCaixa.Name = "panelModoFrenteCaixa";
            this.panelModoFrenteCaixa.Size = new System.Drawing.Size(747, 535);
            this.panelModoFrenteCaixa.TabIndex = 18;
            // 
            // panelModoRz
            // 
            this.panelModoRz.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelModoRz.Location = new System.Drawing.Point(14, 3);
            this.panelModoRz.Margin = new System.Windows.Forms.Padding(2);
            this.panelModoRz.MaximumSize = new System.Drawing.Size(747, 535);
            this.panelModoRz.MinimumSize = new System.Drawing.Size(747, 535);
            this.panelModoRz.Name = "panelModoRz";
            this.panelModoRz.Size = new System.Drawing.Size(747, 535);
            this.panelModoRz.TabIndex = 19;
            // 
            // FormConfiguracao
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(772, 583);
            this.Controls.Add(this.panelBottom1);
            this.Controls.Add(this.panelModoRetaguarda);
            this.Controls.Add(this.panelModoRz);
            this.Controls.Add(this.panelModoFrenteCaixa);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(788, 622);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(788, 622);
            this.Name = "FormConfiguracao";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Configurador - Adaptive Launcher -  Versão";
            this.Load += new System.EventHandler(this.FormConfiguracao_Load);
            this.Shown += new System.EventHandler(this.FormConfiguracao_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormConfiguracao_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.servidorTerminalBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
