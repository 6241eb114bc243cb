using System;

namespace EvnoLia.PelvaLio.Util
{
	/// <summary>
	/// Serializable description of one report parameter, used when building packages.
	/// </summary>
	[Serializable]
    public class ParametroRelatorio
    {
		#region Atributos
		private string					nome;
		private string					titulo;
		private string					descricao;
		private TipoParametroRelatorio	tipoValor;
		private bool					obrigatorio;
        private bool					variavelGlobal;
        /// <summary>
        /// Typed as object, so the default value is not checked against TipoValor.
        /// </summary>
        private object					valorPadrao;
        /// <summary>
        /// Stored only; nothing in this class sorts or checks for duplicate values.
        /// </summary>
        private long					ordemExibicao;
		/// <summary>
		/// Null when the parameter has no value list.
		/// </summary>
		private ListaValorRelatorio		listaValor;
        #endregion

        #region Propriedades
        /// <summary>
        /// Propriedade que informa o nome do parâmetro.
        /// </summary>
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        /// <summary>
        /// Propriedade que informa o título do parâmetro.
        /// </summary>
        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        /// <summary>
        /// Propriedade que informa a descrição do parâmetro.
        /// </summary>
        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }

        /// <summary>
        /// Propriedade que informa o tipo de valor do parâmetro.
        /// </summary>
        public TipoParametroRelatorio TipoValor
        {
            get { return tipoValor; }
            set { tipoValor = value; }
        }

        /// <summary>
        /// Propriedade que informa se o parâmetro é de preenchimento obrigatório.
        /// </summary>
        public bool Obrigatorio
        {
            get { return obrigatorio; }
            set { obrigatorio = value; }
        }

        /// <summary>
        /// Propriedade que informa se a variável é global.
        /// </summary>
        public bool VariavelGlobal
        {
            get { return variavelGlobal; }
            set { variavelGlobal = value; }
        }

        /// <summary>
        /// Propriedade que informa o valor padrão do parâmetro.
        /// </summary>
        public object ValorPadrao
        {
            get { return valorPadrao; }
            set { valorPadrao = value; }
        }

        /// <summary>
        /// Propriedade que informa a ordem de exibição do parâmetro.
        /// </summary>
        public long OrdemExibicao
        {
            get { return ordemExibicao; }
            set { ordemExibicao = value; }
        }

        /// <summary>
        /// Propriedade que informa as opções de lista de valores.
        /// </summary>
        public ListaValorRelatorio ListaValor
        {
            get { return listaValor; }
            set { listaValor = value; }
        }
        #endregion

    }
}
