/*
 * Models one selectable item of a value list: an untyped id, up to three codes and a title. The
 * constructors that take arguments set every code they are not given to an empty string, and
 * Display joins the first code with the title to show the item.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
	[Serializable]	
	public class ItemListaValor
	{

		#region Atributos
        private object id;
        private string codigo;
		private string codigo2;
		private string codigo3;
		private string titulo;
		#endregion

		#region Propriedades
        public object Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Codigo
		{
			get {return codigo;}
			set {codigo = value;}
		}

		public string Codigo2
		{
			get { return codigo2; }
			set { codigo2 = value; }
		}

		public string Codigo3
		{
			get { return codigo3; }
			set { codigo3 = value; }
		}

        public string Titulo
		{
			get {return titulo;}
			set {titulo = value;}
		}

		public string Display
		{
			get 
			{
				var cRetorno		= string.Empty;

				// Codigo must not be null here. Every constructor with arguments sets it, but the
				// parameterless one does not, so set Codigo before reading Display.
				if(!codigo.Equals(string.Empty))
				{
					// For codigo "01" and titulo "Steel" the result is "01 - Steel". With an empty
					// code, the separator is skipped and the result is just "Steel".
					cRetorno		= codigo + " - ";
				}

				cRetorno			+= titulo;

				return cRetorno;
			}
		}
		 #endregion

		#region Construtores
		/// <summary>
		/// Leaves every field null, unlike the other constructors, so callers fill the properties
		/// themselves.
		/// </summary>
		public ItemListaValor()
		{
		}

        public ItemListaValor(object id, string titulo)
        {
            this.id					= id;
            // Empty strings rather than null keep the Equals call in Display from running on null.
            codigo					= "";
			codigo2					= "";
			codigo3					= "";
            this.titulo				= titulo;
        }

        public ItemListaValor(object id, string codigo, string titulo)
        {
            this.id					= id;
            this.codigo				= codigo;
			codigo2					= "";
			codigo3					= "";
            this.titulo				= titulo;
        }

        public ItemListaValor(object id, string codigo, string codigo2, string titulo)
        {
            this.id					= id;
            this.codigo				= codigo;
			this.codigo2			= codigo2;
			codigo3					= "";
            this.titulo				= titulo;
        }

        public ItemListaValor(object id, string codigo, string codigo2, string codigo3, string titulo)
        {
            this.id					= id;
            this.codigo				= codigo;
			this.codigo2			= codigo2;
			this.codigo3			= codigo3;
			this.titulo				= titulo;
		}

        #endregion

    }
}
