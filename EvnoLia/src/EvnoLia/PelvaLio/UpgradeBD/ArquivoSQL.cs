/*
 * Pairs a version label with a SQL file name, both fixed at construction; ToString shows "Versão "
 * followed by the label.
 */
using System;

namespace EvnoLia.PelvaLio.UpgradeBD
{
    public class ArquivoSQL
    {
        private String labelVersao;

        public String LabelVersao
        {
            get { return labelVersao; }
        }

        private String nomeArquivo;

        public String NomeArquivo
        {
            get { return nomeArquivo; }
        }

        public ArquivoSQL(String labelVersao, String nomeArquivo)
        {
            this.labelVersao = labelVersao;
            this.nomeArquivo = nomeArquivo;
        }

        public override String ToString()
        {
            return "Versão " + labelVersao;
        }
    }
}
