/*
 * Serializable wrapper around a list of parameter classes, each holding its own parameters; the
 * list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ConfiguraParametrosGlobaisVO
    {
        private IList<ClasseParametroVO> classeParametro;

        public IList<ClasseParametroVO> ClasseParametro
        {
            get { return classeParametro; }
            set { classeParametro = value; }
        }
    }
}
