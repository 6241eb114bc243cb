/*
 * A long-based enum numbered from 1: COMBO 1, PESQUISA 2, FIXA 3.
 */
namespace EvnoLia.PelvaLio.Util
{
    public enum TipoListaValor : long
    {
        COMBO = 1,
        PESQUISA,
        FIXA
    }
}
