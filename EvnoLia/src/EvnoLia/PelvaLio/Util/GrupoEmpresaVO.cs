/*
 * Serializable company group: id, name, a Principal marker kept as a string, creation and change
 * audit stamps, and two separate lists of EmpresaGrupoVO members; ToString shows the group name.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class GrupoEmpresaVO
    {
        private long idGrupoEmpresa;
        private string denominacao;
        /// <summary>
        /// Stored as text; nothing here limits or interprets its values.
        /// </summary>
        private string principal;
        private string usuarioInclusao;
        private DateTime dataInclusao;
        private string usuarioAlteracao;
        /// <summary>
        /// Nullable, so a group that was never changed can carry no change date, while DataInclusao
        /// falls back to DateTime.MinValue when unset.
        /// </summary>
        private DateTime? dataAlteracao;
        /// <summary>
        /// Empresas and EmpresasLista are independent references, both null until assigned; nothing
        /// in the class copies one into the other or keeps them in sync.
        /// </summary>
        private IList<EmpresaGrupoVO> empresas;
        private IList<EmpresaGrupoVO> empresasLista;
		
		public long IdGrupoEmpresa
        {
            get { return idGrupoEmpresa; }
            set { idGrupoEmpresa = value; }
        }
        
        public string Denominacao
        {
            get { return denominacao; }
            set { denominacao = value; }
        }
        
        public string Principal
        {
            get { return principal; }
            set { principal = value; }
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
        
        public IList<EmpresaGrupoVO> Empresas
        {
            get { return empresas; }
            set { empresas = value; }
        }

        public IList<EmpresaGrupoVO> EmpresasLista
        {
            get { return empresasLista; }
            set { empresasLista = value; }
        }

        public override string ToString()
        {
            return this.Denominacao;
        }
    }
}
