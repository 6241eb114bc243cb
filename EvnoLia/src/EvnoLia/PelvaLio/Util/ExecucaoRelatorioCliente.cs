using System;
using System.Data;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    /// <summary>
    /// Serializable payload for running a report on the client.
    /// </summary>
    [Serializable]
    public class ExecucaoRelatorioCliente
    {
        /// <summary>
        /// Fonte de dados para execução da consulta.
        /// </summary>
        public DataSet dataSet { get; set; }
        /// <summary>
        /// Parâmetros de entrada que o relatório recebe, podendo ser parâmetros fixos (Sistema), parâmetros de expressão, ou parâmetros definidos pela consulta.
        /// </summary>
        public IList<ParametroRelatorio> listaParametros { get; set; }
        /// <summary>
        /// Classes que serão utilizadas para cálculo dos parâmetros de expressão.
        /// </summary>
        public byte[] DllCache { get; set; }
        /// <summary>
        /// Versão do executável do Petros
        /// </summary>
        public string VersaoPetros { get; set; }
        /// <summary>
        /// Versão do pacote do qual o arquivo de relatório faz parte.
        /// </summary>
        public Int64 VersaoPacote { get; set; }
    }
}
