/*
 * Runs a supplied worker on a background task while this borderless wait form is shown modally. It
 * then stores the outcome in retorno, shows any error, and closes itself so the caller's
 * ShowDialog returns with retorno set.
 */
using Adaptive.Launcher.Util;
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Adaptive.Launcher
{
    public partial class FormEspera : Form
    {
        public FormEspera(Func<RetornoAGO> worker)
        {
            InitializeComponent();
            Worker = worker;
        }

        private Func<RetornoAGO> Worker { get; set; }
        public RetornoAGO retorno { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The continuation is scheduled on the UI synchronization context captured here, so
            // the MessageBox and Close run on the form's thread.
            Task.Factory.StartNew<RetornoAGO>(Worker)
                .ContinueWith(
                    t =>
                    {
                        // Set before Close so the caller can read it once ShowDialog returns. A worker
                        // that failed or returned nothing counts as an error.
                        retorno = t.IsFaulted ? new RetornoAGO { Retorno = t.Exception.GetBaseException().Message } : t.Result ?? new RetornoAGO();
                        if (!retorno.Ok) MessageBox.Show(this, retorno.Retorno, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Close();
                    },
                    TaskScheduler.FromCurrentSynchronizationContext()
                );
        }
    }
}
