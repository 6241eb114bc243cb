/*
 * Serializable row pairing an id and a name with a Marcado checkbox flag.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class DetalheFiltroImplicito
    {
        public bool Marcado { get; set; }

        public long Id { get; set; }
        
        public string Denominacao { get; set; }
    }
}
