/*
 * Base user control for the launcher's configuration panels, pinned to 747x445 because its minimum
 * and maximum sizes are equal. Its virtual hooks do nothing by default: running and validating an
 * update, refreshing, saving settings and being shown. The validate and save hooks return true, so
 * a subclass overrides only what it uses.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Adaptive.Launcher
{
    public class PanelBase : UserControl
    {
        private System.ComponentModel.IContainer components;

        public PanelBase()
        {
            InitializeComponent();
        }

        public virtual void ExecutaAtualizacao()
        {
        }

        public virtual bool ValidaAtualizacao()
        {
            return true;
        }

        public virtual void RefreshPanel()
        {
        }

        public virtual bool SalvarConfiguracoes()
        {
            return true;
        }

        public virtual void Shown()
        {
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
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MaximumSize = new Size(747,445);
            this.MinimumSize = new Size(747, 445);
            this.Name = "PanelBase";
            this.Size = new System.Drawing.Size(747, 445);
            this.ResumeLayout(false);
        }
    }
}
