/*
 * Serializable pair of a program id and a functionality number.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class PermissaoVariavel
    {
        public string IdPrograma { get; set; }

        public long Funcionalidade { get; set; }
    }
}
