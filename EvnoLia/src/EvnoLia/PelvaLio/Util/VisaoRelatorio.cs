using System;

namespace EvnoLia.PelvaLio.Util
{
	/// <summary>
	/// Serializable data view of a report, with its command text, primary key and data source name.
	/// </summary>
	[Serializable]
    public class VisaoRelatorio
    {
		#region Atributos
		private string titulo;
        /// <summary>
        /// The command text is stored as given; this class does not parse or validate it.
        /// </summary>
        private string comando;
        private string chavePrimaria;
        private string nomeFonteDados;
        #endregion

        #region Propriedades
        /// <summary>
        /// Propriedade que informa o título da visão.
        /// </summary>
        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        /// <summary>
        /// Propriedade que informa o comando da visão.
        /// </summary>
        public string Comando
        {
            get { return comando; }
            set { comando = value; }
        }

        /// <summary>
        /// Propriedade que informa a chave primária da visão.
        /// </summary>
        public string ChavePrimaria
        {
            get { return chavePrimaria; }
            set { chavePrimaria = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome da fonte de dados da visão.
        /// </summary>
        public string NomeFonteDados
        {
            get { return nomeFonteDados; }
            set { nomeFonteDados = value; }
        }
        #endregion
    }
}
