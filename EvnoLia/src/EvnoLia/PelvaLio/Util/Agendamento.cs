/*
 * Three empty serializable classes with no members.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Agendamento
    {
    }

    [Serializable]
    public class ExecucaoTrabalho
    {
    }

    [Serializable]
    public class UsuarioAlerta
    {
    }
}
