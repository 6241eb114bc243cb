/*
 * Serializable bundle of report-rendering inputs: assembly bytes, a DataSet, parameter definitions
 * and values, template bytes, two version fields and an export type.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ReportRender
    {
        public byte[] Dll { get; set; }

        public DataSet DataSet { get; set; }

        public IList<ParametroRelatorio> ListaParametro { get; set; }

        public IDictionary<string, object> ListaValorParametro { get; set; }

        public byte[] ArqTemplate { get; set; }

        public string VersaoSolralor { get; set; }

        public long VersaoPacote { get; set; }

        public int TipoExportacao { get; set; }
    }
}
