/*
 * An empty serializable class, declared in the Common namespace.
 */
using System;

namespace EvnoLia.PelvaLio.Common
{
    [Serializable]
    public class Usuario
    {
    }
}
