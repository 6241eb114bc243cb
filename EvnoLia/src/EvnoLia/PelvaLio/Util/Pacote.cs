/*
 * Represents a package of reports: an id, a name, a numeric version with its date, audit fields,
 * and a list of RelatorioPacote entries. All members are plain settable properties with no logic,
 * and the class is serializable.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Pacote
    {
        #region Atributos
        private string						idPacote;
        private string						denominacao;
        /// <summary>
        /// A plain long with no check, so zero or negative versions are stored as given.
        /// </summary>
        private long						versao;
        private DateTime					dataVersao;
		private string						usuarioInclusao;
        private DateTime					dataInclusao;
		private string						usuarioAlteracao;
        /// <summary>
        /// Nullable, so a package that was never changed has no change date. The non-nullable
        /// DateTime fields hold DateTime.MinValue until they are set.
        /// </summary>
        private DateTime?					dataAlteracao;
        /// <summary>
        /// Not initialized, so Relatorios is null until a caller assigns a list.
        /// </summary>
        private IList<RelatorioPacote>		relatorios;
        #endregion

        #region Propriedades
        public string IdPacote
        {
            get { return idPacote; }
            set { idPacote = value; }
        }

        public string Denominacao
        {
            get { return denominacao; }
            set { denominacao = value; }
        }

        public long Versao
        {
            get { return versao; }
            set { versao = value; }
        }

        public DateTime DataVersao
        {
            get { return dataVersao; }
            set { dataVersao = value; }
        }
		
        public string UsuarioInclusao
        {
			get { return usuarioInclusao; }
			set { usuarioInclusao = value; }
		}

        public DateTime DataInclusao
        {
            get { return dataInclusao; }
            set { dataInclusao = value; }
        }

        public string UsuarioAlteracao
        {
			get { return usuarioAlteracao; }
			set { usuarioAlteracao = value; }
		}

        public DateTime? DataAlteracao
        {
            get { return dataAlteracao; }
            set { dataAlteracao = value; }
        }

        public IList<RelatorioPacote> Relatorios
        {
            get { return relatorios; }
            set { relatorios = value; }
        }
        #endregion
    }
}
