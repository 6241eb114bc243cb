/*
 * Wraps one list of parameter classes in a serialisable object; the list starts null and is
 * returned as the same reference it was given.
 */
using System;
using System.Collections.Generic;

namespace TalsaRia.PelvaLio.Util
{
    [Serializable]
    public class ConfiguraParametrosGlobaisVO
    {
        private IList<ClasseParametroVO> classeParametro;

        public IList<ClasseParametroVO> ClasseParametro
        {
            get
            {
                return this.classeParametro;
            }
            set
            {
                this.classeParametro = value;
            }
        }

    }
}
