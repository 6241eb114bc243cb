/*
 * Serializable per-session context carrying the user, company, session GUID, error and warning
 * messages, and a name-keyed map of ValorVariavel entries; when it goes through BinaryUtil, every
 * referenced type must be serializable too.
 */
using System;
using System.Collections.Generic;
using EvnoLia.PelvaLio.Common;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Conexao
    {
		private Usuario usuario;

		private Empresa empresa;

        private string mensagemErro;

        private string mensagemAviso;

        /// <summary>
        /// Starts as an empty Dictionary so lookups work without setup; keys use the default
        /// case-sensitive string comparison.
        /// </summary>
        private IDictionary<string, ValorVariavel> variaveis = new Dictionary<string, ValorVariavel>();
        
		public Usuario Usuario
        {
            get { return usuario; }
            set { usuario = value; }
        }

        public Empresa Empresa
        {
            get { return empresa; }
            set { empresa = value; }
        }

        public string GuidSessao { get; set; }                

        public string MensagemErro
        {
            get { return mensagemErro; }
            set { mensagemErro = value; }
        }

        public string MensagemAviso
        {
            get { return mensagemAviso; }
            set { mensagemAviso = value; }
        }

        public IDictionary<string, ValorVariavel> Variaveis
        {
            get { return variaveis; }
            set { variaveis = value; }
        }
    }
}
