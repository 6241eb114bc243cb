using System;

namespace EvnoLia.PelvaLio.Util
{
    /// <summary>
    /// Serializable report entry used when creating, importing and exporting packages.
    /// </summary>
    [Serializable]
    public class RelatorioPacote
    {
        #region Atributos
        private string	idRelatorio;
        private string	titulo;
		private string	descricao;
		/// <summary>
		/// Plain long with no range check; any value is accepted.
		/// </summary>
		private long	tipo;
		/// <summary>
		/// Raw layout bytes; the array reference is stored and returned without copying.
		/// </summary>
		private byte[]	layout;
        private string	guidArvoreMenu;
        private string	assinatura;
        #endregion

        #region Propriedades
        /// <summary>
        /// Propriedade que informa o id do relatório no sistema.
        /// </summary>
        public string IdRelatorio
        {
            get { return idRelatorio; }
            set { idRelatorio = value; }
        }

        /// <summary>
        /// Propriedade que informa o título do relatório.
        /// </summary>
        public string Titulo
        {
            get { return titulo; }
            set { titulo = value; }
        }
		
        /// <summary>
        /// Propriedade que informa a descrição do relatório.
        /// </summary>
        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }

        /// <summary>
        /// Propriedade que informa o tipo do relatório.
        /// </summary>
        public long Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        /// <summary>
        /// Propriedade que informa o layout do relatório.
        /// </summary>
        public byte[] Layout
        {
            get { return layout; }
            set { layout = value; }
        }

        /// <summary>
        /// Propriedade que informa o guid do relatório na árvore de módulos e relatórios.
        /// </summary>
        public string GuidArvoreMenu
        {
            get { return guidArvoreMenu; }
            set { guidArvoreMenu = value; }
        }

        /// <summary>
        /// Propriedade que informa a assinatura do pacote.
        /// </summary>
        public string Assinatura
        {
            get { return assinatura; }
            set { assinatura = value; }
        }

        #endregion
    }
}
