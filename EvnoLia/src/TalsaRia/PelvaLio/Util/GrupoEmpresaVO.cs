/*
 * Holds a company group: its id, name, audit fields and member companies as a list of EmpresaVO.
 * The class only stores values, and nothing here keeps the member list free of duplicates or in
 * step with ConfiguraEmpresaVO.Empresas.
 */
using System;
using System.Collections.Generic;

namespace TalsaRia.PelvaLio.Util
{
    [Serializable]
    public class GrupoEmpresaVO
    {


        private long idGrupoEmpresa;
        private string denominacao;
        private string sisUsuarioInclusao;
        /// <summary>
        /// Not nullable, so it reads DateTime.MinValue when unset, whereas the change date below
        /// reads null.
        /// </summary>
        private DateTime sisDataInclusao;
        private string sisUsuarioAlteracao;
        private DateTime? sisDataAlteracao;
        /// <summary>
        /// Starts null; a list must be assigned before adding to it, and the same reference is
        /// handed back.
        /// </summary>
        private IList<EmpresaVO> empresas;


        public long IdGrupoEmpresa
        {
            get
            {
                return this.idGrupoEmpresa;
            }
            set
            {
                this.idGrupoEmpresa = value;
            }
        }


        public string Denominacao
        {
            get
            {
                return this.denominacao;
            }
            set
            {
                this.denominacao = value;
            }
        }


        public string SisUsuarioInclusao
        {
            get
            {
                return this.sisUsuarioInclusao;
            }
            set
            {
                this.sisUsuarioInclusao = value;
            }
        }


        public DateTime SisDataInclusao
        {
            get
            {
                return this.sisDataInclusao;
            }
            set
            {
                this.sisDataInclusao = value;
            }
        }


        public string SisUsuarioAlteracao
        {
            get
            {
                return this.sisUsuarioAlteracao;
            }
            set
            {
                this.sisUsuarioAlteracao = value;
            }
        }


        public DateTime? SisDataAlteracao
        {
            get
            {
                return this.sisDataAlteracao;
            }
            set
            {
                this.sisDataAlteracao = value;
            }
        }

        public IList<EmpresaVO> Empresas
        {
            get
            {
                return this.empresas;
            }
            set
            {
                this.empresas = value;
            }
        }

        /// <summary>
        /// Returns null when Denominacao was never set.
        /// </summary>
        public override string ToString()
        {
            return this.Denominacao;
        }
    }
}
