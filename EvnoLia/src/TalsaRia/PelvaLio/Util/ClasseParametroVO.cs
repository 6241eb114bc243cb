/*
 * Holds a named class of customisation parameters: its id, name, display order, company id and a
 * list of ParametroCustomizacao. Every property is a plain get/set over its field. Parametros
 * starts null and the class never creates it, so a caller must assign a list before adding to it.
 * ToString gives Denominacao.
 */
using System;
using System.Collections.Generic;

namespace TalsaRia.PelvaLio.Util
{
    [Serializable]
    public class ClasseParametroVO
    {
        private long idClasseParametro;
        private string denominacao;
        /// <summary>
        /// The field name is spelled differently from the property it backs and stays so: the
        /// binary serialisation (BinaryUtil) stores field names.
        /// </summary>
        private long ordemAprensentacao;
        private IList<ParametroCustomizacao> parametros;
        private long idEmpresa;

        public long IdClasseParametro
        {
            get
            {
                return this.idClasseParametro;
            }
            set
            {
                this.idClasseParametro = value;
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

        public long OrdemApresentacao
        {
            get
            {
                return this.ordemAprensentacao;
            }
            set
            {
                this.ordemAprensentacao = value;
            }
        }

        /// <summary>
        /// The list is returned by reference, so changes made through it change this object.
        /// </summary>
        public IList<ParametroCustomizacao> Parametros
        {
            get
            {
                return this.parametros;
            }
            set
            {
                this.parametros = value;
            }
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
