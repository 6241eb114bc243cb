/*
 * A long-based enum with no named values.
 */
namespace EvnoLia.PelvaLio.Util
{
    public enum TipoFiltro : long
    {
    }
}
