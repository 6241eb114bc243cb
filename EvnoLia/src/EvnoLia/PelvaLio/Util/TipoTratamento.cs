/*
 * Two long-based enums, neither with named values.
 */
namespace EvnoLia.PelvaLio.Util
{
    public enum TipoTratamentoCase : long
    {
    }

    public enum TipoTratamentoEspaco : long
    {
    }
}
