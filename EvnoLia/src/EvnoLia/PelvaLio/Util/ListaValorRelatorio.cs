using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
	/// <summary>
	/// Serializable value-list definition attached to report parameters in a package.
	/// </summary>
	[Serializable]
    public class ListaValorRelatorio
    {
		#region Atributos
		private string									idListaValor;
        private string									nome;
        private string									titulo;
        private string									descricao;
        private long									tipoLista;
        private bool									exigeFiltro;
        private bool									filtraEmpresa;
        private string									nomeTabela;
		/// <summary>
		/// Both search fields start as empty strings, while the other string fields start as null.
		/// </summary>
		private string									pesquisaPorCodigo					= string.Empty;
		private string									pesquisaPorDenominacao				= string.Empty;
		private string									condicaoPesquisa;
        private string									campoChave;
        private string									campoCodigo;
        private string									campoTitulo;
        private string									nomeFonteDados;
		/// <summary>
		/// Both lists are uninitialized and stay null until they are set.
		/// </summary>
		private IList<OpcaoListaValorRelatorio>			opcaoListaValor;
        private IList<ItemListaValor>					itensLista;
        #endregion

        #region Propriedades
        /// <summary>
        /// Propriedade que informa o id da lista de valor.
        /// </summary>
        public string IdListaValor
        {
            get { return idListaValor; }
            set { idListaValor = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome da lista de valor.
        /// </summary>
        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        /// <summary>
        /// Propriedade que informa o título da lista de valor.
        /// </summary>
        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }

        /// <summary>
        /// Propriedade que informa a descrição da lista de valor.
        /// </summary>
        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }

        /// <summary>
        /// Propriedade que informa o tipo da lista de valor.
        /// </summary>
        public long TipoLista
        {
            get { return tipoLista; }
            set { tipoLista = value; }
        }

        /// <summary>
        /// Propriedade que informa se exige filtro.
        /// </summary>
        public bool ExigeFiltro
        {
            get { return exigeFiltro; }
            set { exigeFiltro = value; }
        }

        /// <summary>
        /// Propriedade que informa se filtra empresa.
        /// </summary>
        public bool FiltraEmpresa
        {
            get { return filtraEmpresa; }
            set { filtraEmpresa = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome da tabela.
        /// </summary>
        public string NomeTabela
        {
            get { return nomeTabela; }
            set { nomeTabela = value; }
        }

		/// <summary>
		/// Pesquisa por código.
		/// </summary>
		public string PesquisaPorCodigo
		{
			get { return pesquisaPorCodigo; }
			set { pesquisaPorCodigo = value; }
		}

		/// <summary>
		/// Pesquisa por denominação.
		/// </summary>
		public string PesquisaPorDenominacao
		{
			get { return pesquisaPorDenominacao; }
			set { pesquisaPorDenominacao = value; }
		}
		
        /// <summary>
        /// Propriedade que informa a condição de pesquisa.
        /// </summary>
        public string CondicaoPesquisa
        {
            get { return condicaoPesquisa; }
            set { condicaoPesquisa = value; }
        }

        /// <summary>
        /// Propriedade que informa o campo chave.
        /// </summary>
        public string CampoChave
        {
            get { return campoChave; }
            set { campoChave = value; }
        }

        /// <summary>
        /// Propriedade que informa o campo código.
        /// </summary>
        public string CampoCodigo
        {
            get { return campoCodigo; }
            set { campoCodigo = value; }
        }

        /// <summary>
        /// Propriedade que informa o campo título.
        /// </summary>
        public string CampoTitulo
        {
            get { return campoTitulo; }
            set { campoTitulo = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome da fonte de dados.
        /// </summary>
        public string NomeFonteDados
        {
            get { return nomeFonteDados; }
            set { nomeFonteDados = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome das opções de lista de valor.
        /// </summary>
        public IList<OpcaoListaValorRelatorio> OpcaoListaValor
        {
            get { return opcaoListaValor; }
            set { opcaoListaValor = value; }
        }

        /// <summary>
        /// Propriedade que informa os itens de lista de valor.
        /// </summary>
        public IList<ItemListaValor> ItensLista
        {
            get { return itensLista; }
            set { itensLista = value; }
        }
        #endregion

        #region Override
        /// <summary>
        /// Equality compares only idListaValor; null or an object of another type is not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ListaValorRelatorio && ((ListaValorRelatorio)obj).idListaValor ==
                   this.idListaValor;
        }

        /// <summary>
        /// The hash follows Equals: it is the hash of idListaValor.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.idListaValor ?? String.Empty).GetHashCode();
        }
		#endregion
    }
}
