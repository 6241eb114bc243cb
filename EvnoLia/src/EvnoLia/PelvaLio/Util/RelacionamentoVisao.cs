using System;

namespace EvnoLia.PelvaLio.Util
{
	/// <summary>
	/// Serializable master-detail link between two views, identified by name and joined through a
	/// primary key and a foreign key.
	/// </summary>
	[Serializable]
    public class RelacionamentoVisao
    {
		#region Atributos
		/// <summary>
		/// Holds the view name as text rather than a reference to a VisaoRelatorio, so matching the
		/// name to a view happens outside this class.
		/// </summary>
		private string visaoMestre;
        private string visaoDetalhe;
        private string chavePrimaria;
        private string chaveEstrangeira;
        #endregion

        #region Propriedades
        /// <summary>
        /// Propriedade que informa o nome da visão mestre.
        /// </summary>
        public string VisaoMestre
        {
            get { return visaoMestre; }
            set { visaoMestre = value; }
        }

        /// <summary>
        /// Propreidade que informa o nome da visão detalhe.
        /// </summary>
        public string VisaoDetalhe
        {
            get { return visaoDetalhe; }
            set { visaoDetalhe = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome da chave primária.
        /// </summary>
        public string ChavePrimaria
        {
            get { return chavePrimaria; }
            set { chavePrimaria = value; }
        }

        /// <summary>
        /// Propriedade que informa o nome da chave estrangeira.
        /// </summary>
        public string ChaveEstrangeira
        {
            get { return chaveEstrangeira; }
            set { chaveEstrangeira = value; }
        }
        #endregion
    }
}
