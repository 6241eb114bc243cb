/*
 * Pairs a client-side module name with a server-side one. Both are fixed at construction, because
 * the properties have no setters and there is no parameterless constructor.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
	[Serializable]	
	public class ModuloSistema
	{
		
		#region Atributos
			
		private string nomeModuloCliente;
		private string nomeModuloServidor;

		#endregion

		
		#region Propriedades
		public string NomeModuloCliente
		{
			get {return nomeModuloCliente;}
		}

		public string NomeModuloServidor
		{
			get {return nomeModuloServidor;}
		}
		#endregion
		
		#region Construtores
		public ModuloSistema(string nomeModuloCliente, string nomeModuloServidor)
		{
			this.nomeModuloCliente		= nomeModuloCliente;
			this.nomeModuloServidor		= nomeModuloServidor;
		}
		#endregion

	}
}
