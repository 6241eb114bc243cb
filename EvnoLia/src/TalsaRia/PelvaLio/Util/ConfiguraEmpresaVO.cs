/*
 * Bundles a list of companies and a list of company groups into one serialisable object. Both
 * lists start null and are only stored and returned, never copied or checked.
 */
using System;
using System.Collections.Generic;

namespace TalsaRia.PelvaLio.Util
{
    [Serializable]
    public class ConfiguraEmpresaVO
    {
        private IList<EmpresaVO> empresas;
        private IList<GrupoEmpresaVO> grupos;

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

        public IList<GrupoEmpresaVO> Grupos
        {
            get
            {
                return this.grupos;
            }
            set
            {
                this.grupos = value;
            }
        }
    }
}
