/*
 * Serializable wrapper for one text line; Trabalho.LinhasDescricao builds lists of these.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Descricao
    {
        public String Linha { get; set; }
    }
}
