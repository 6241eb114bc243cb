/*
 * Describes how a value list is set up: its title, type, source table, and the column names for
 * key, codes and denomination, together with search options and audit data. Code columns and their
 * labels start as empty strings, and the static item list starts empty, so readers can use them
 * without null checks until a setter replaces them. TipoListaValorLabel turns the type into a
 * display word.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    // Lista de Valores
    //-------------------------------
    
	[Serializable]
	public class ListaValor
	{
		
		#region Atributos
			
		private string				idListaValor;
		private string				titulo;
		private string				descricao;
		private TipoListaValor		tipoListaValor;
		private string				tabela;
		/// <summary>
		/// These six start empty, not null. The other string fields stay null until they are set.
		/// </summary>
		private string				codigo					= string.Empty;
		private string				codigo2					= string.Empty;
		private string				codigo3					= string.Empty;
		private string				labelCodigo				= string.Empty;
		private string				labelCodigo2			= string.Empty;
		private string				labelCodigo3			= string.Empty;
		private string				chave;
		private string				denominacao;
		private bool				exigeFiltro;
		private bool				filtraEmpresa;
		private string				condicaoPesquisa;
		private string				usuarioInclusao;
		private string				usuarioAlteracao;
		private DateTime			dataInclusao;
		/// <summary>
		/// Nullable, so a list that was never changed can carry no change date. dataInclusao always
		/// holds a value, which is DateTime.MinValue if it was never set.
		/// </summary>
		private DateTime?			dataAlteracao;
		/// <summary>
		/// Starts as an empty List. The property hands out and replaces this same reference, so
		/// items that callers add through the getter change this object.
		/// </summary>
		IList<ItemListaValor>	listaValorEstatica		= new List<ItemListaValor>();
		#endregion

		#region Propriedades
		public string IdListaValor
		{
			get {return idListaValor;}
			set {idListaValor = value;}
		}


		public string Titulo
		{
			get {return titulo;}
			set {titulo = value;}
		}


		public string Descricao
		{
			get {return descricao;}
			set {descricao = value;}
		}


		public TipoListaValor TipoListaValor
		{
			get { return tipoListaValor; }
			set { tipoListaValor = value; }
		}

		public string TipoListaValorLabel
		{
			get
			{
				// Maps each of the three named TipoListaValor members to a fixed word; for
				// example, PESQUISA gives "Pesquisa". Any other value, including a number cast to
				// the enum, falls to the default and yields an empty string.
				switch (tipoListaValor)
				{
					case TipoListaValor.COMBO:
						return "Combo";
					case TipoListaValor.PESQUISA:
						return "Pesquisa";
					case TipoListaValor.FIXA:
						return "Fixa";
					default:
						return "";
				}
			}
		}

		public string Tabela
		{
			get {return tabela;}
			set {tabela = value;}
		}


		public string Chave
		{
			get {return chave;}
			set {chave = value;}
		}


		public string Codigo
		{
			get {return codigo;}
			set {codigo = value;}
		}


		public string Codigo2
		{
			get {return codigo2;}
			set {codigo2 = value;}
		}


		public string Codigo3
		{
			get {return codigo3;}
			set {codigo3 = value;}
		}



		public string LabelCodigo
		{
			get {return labelCodigo;}
			set {labelCodigo = value;}
		}


		public string LabelCodigo2
		{
			get {return labelCodigo2;}
			set {labelCodigo2 = value;}
		}


		public string LabelCodigo3
		{
			get {return labelCodigo3;}
			set {labelCodigo3 = value;}
		}


		public string Denominacao
		{
			get {return denominacao;}
			set {denominacao = value;}
		}


		public bool ExigeFiltro
		{
			get {return exigeFiltro;}
			set {exigeFiltro = value;}
		}


		public bool FiltraEmpresa
		{
			get {return filtraEmpresa;}
			set {filtraEmpresa = value;}
		}


		public string CondicaoPesquisa
		{
			get {return condicaoPesquisa;}
			set {condicaoPesquisa = value;}
		}


		public string UsuarioInclusao
		{
			get {return usuarioInclusao;}
			set {usuarioInclusao = value;}
		}


		public string UsuarioAlteracao
		{
			get {return usuarioAlteracao;}
			set {usuarioAlteracao = value;}
		}


		public DateTime DataInclusao
		{
			get {return dataInclusao;}
			set {dataInclusao = value;}
		}


		public DateTime? DataAlteracao
		{
			get {return dataAlteracao;}
			set {dataAlteracao = value;}
		}
		public IList<ItemListaValor> ListaValorEstatica
		{
			get
			{
				return listaValorEstatica;
			}
			set
			{
				listaValorEstatica = value;
			}
		}



		#endregion

	}
}
