/*
 * Serializable description of one ETL step in a synchronizer: ids, name, type, order, the input,
 * output and processed-input paths, a filter and the file format.
 */
using System;
using System.ComponentModel;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ETLSincronizador
    {
        public string IdSincronizador { get; set; }

        public string IdEtl { get; set; }

        public string Denominacao { get; set; }

        public ETL.TipoETL Tipo { get; set; }

        public long Ordem { get; set; }

        public string CaminhoEntrada { get; set; }

        public string CaminhoSaida { get; set; }
        
        public string CaminhoEntradaProcessados { get; set; }

        public string Filtro { get; set; }

        public FormatoArquivo Formato { get; set; }

        /// <summary>
        /// Members start at 1, so an unset Formato reads as 0, which matches no named value.
        /// </summary>
        public enum FormatoArquivo : long
        {
            [Description("Texto")] Texto = 1,
            [Description("Zip")] Zip = 2
        }
    }
}
