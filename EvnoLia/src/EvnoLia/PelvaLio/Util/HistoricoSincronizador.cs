/*
 * Serializable log entry for one run of a synchronizer ETL step: when it ran, how long it took,
 * which file it handled, whether it succeeded, and its message.
 */
using System;
using System.ComponentModel;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class HistoricoSincronizador
    {
        public string IdHistoricoSincronizador { get; set; }

        public string IdSincronizador { get; set; }

        public string IdEtl { get; set; }

        public string Denominacao { get; set; }

        public DateTime Data { get; set; }

        public long TempoExecucao { get; set; }

        public string NomeArquivo { get; set; }

        public resultado Resultado { get; set; }

        public string Mensagem { get; set; }


        /// <summary>
        /// Starts at 1, so an unset Resultado reads as 0.
        /// </summary>
        public enum resultado : long
        {
            [Description("Sucesso")]
            Sucesso = 1,
            [Description("Error")]
            Error = 2
        }
    }
}
