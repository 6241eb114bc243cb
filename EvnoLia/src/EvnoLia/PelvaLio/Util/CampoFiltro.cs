/*
 * Carries one serializable filter entry: a field id, a logical operator kept as free text, and a
 * value of any type, with no checks on any of them.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
	[Serializable()]
	public class CampoFiltro
	{
		
		#region Atributos
			
		private string idCampo;
		private string operadorLogico;
		private object valorCampo;
		
		#endregion

		#region Propriedades
		public string IdCampo
		{
			get {return idCampo;}
			set {idCampo = value;}
		}


		public string OperadorLogico
		{
			get {return operadorLogico;}
			set {operadorLogico = value;}
		}


		public object ValorCampo
		{
			get {return valorCampo;}
			set {valorCampo = value;}
		}


		#endregion

	}
}
