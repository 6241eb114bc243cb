/*
 * Serializable holder that carries a list of companies and a list of company groups together; both
 * lists stay null until a caller assigns them.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ConfiguraEmpresaVO
    {
        private IList<EmpresaVO> empresas;
        private IList<GrupoEmpresaVO> grupos;

        public IList<EmpresaVO> Empresas
        {
            get { return empresas; }
            set { empresas = value; }
        }

        public IList<GrupoEmpresaVO> Grupos
        {
            get { return grupos; }
            set { grupos = value; }
        }
    }
}
