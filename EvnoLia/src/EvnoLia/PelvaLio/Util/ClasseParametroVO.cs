/*
 * Serializable value object for one parameter class: its id, display name, display order, owning
 * company id and the list of ParametroCustomizacao entries it groups; ToString returns
 * Denominacao, so lists and combo boxes show the name.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ClasseParametroVO
    {
        private long idClasseParametro;
        
        private string denominacao;

        private long ordemAprensentacao;

        /// <summary>
        /// Null until assigned, so callers must set it before iterating.
        /// </summary>
        private IList<ParametroCustomizacao> parametros;

        private long idEmpresa;

        public long IdClasseParametro
        {
            get { return idClasseParametro; }
            set { idClasseParametro = value; }
        }
        
        public string Denominacao
        {
            get { return denominacao; }
            set { denominacao = value; }
        }

        /// <summary>
        /// Backed by the field ordemAprensentacao, whose spelling differs from the property name.
        /// </summary>
        public long OrdemApresentacao
        {
            get { return ordemAprensentacao; }
            set { ordemAprensentacao = value; }
        }

        public IList<ParametroCustomizacao> Parametros
        {
            get { return parametros; }
            set { parametros = value; }
        }

        public long IdEmpresa
        {
            get { return idEmpresa; }
            set { idEmpresa = value; }
        }

        public override string ToString()
        {
            return Denominacao;
        }
    }
}
