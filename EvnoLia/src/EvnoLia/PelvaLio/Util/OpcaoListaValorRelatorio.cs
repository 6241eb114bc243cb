/*
 * An empty serializable class with no members.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class OpcaoListaValorRelatorio
    {
    }
}
