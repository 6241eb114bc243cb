/*
 * Holds one company entry with a content string, a marked string, and the time and user of the
 * last change, as plain serializable pass-through properties with no logic or validation.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ListaParametroEmpresas
    {
        public ListaParametroEmpresas()
        {

        }

        private string empresa;
        public string Empresa
        {
            get { return empresa; }
            set { empresa = value; }
        }

        private string conteudo;
        public string Conteudo
        {
            get { return conteudo; }
            set { conteudo = value; }
        }

        private string marcado;
        public string Marcado
        {
            get { return marcado; }
            set { marcado = value; }
        }
        
        /// <summary>
        /// This is a plain DateTime, so it reads DateTime.MinValue until set, while the other
        /// fields are strings and start null.
        /// </summary>
        private DateTime dataUltimaAlteracao;
        public DateTime DataUltimaAlteracao
        {
            get { return dataUltimaAlteracao; }
            set { dataUltimaAlteracao = value; }
        }

        private string usuarioAlteracao;
        public string UsuarioAlteracao
        {
            get { return usuarioAlteracao; }
            set { usuarioAlteracao = value; }
        }

    }
}
