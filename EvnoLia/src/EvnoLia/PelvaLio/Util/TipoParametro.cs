/*
 * Four long-based enums, none of them with named values.
 */
namespace EvnoLia.PelvaLio.Util
{
    public enum TipoParametro : long
    {
    }

    public enum TipoValorParametro : long
    {
    }

    public enum EspecieValorParametro : long
    {
    }

    public enum TipoParametroRelatorio : long
    {
    }
}
