namespace EvnoLia.PelvaLio.Util
{
    /// <summary>
    /// Nenhuma is not the zero value (see Programa.permissaoVerLogAlteracao).
    /// </summary>
    public enum TipoPermissaoPrograma : long
    {
        Nenhuma = 1
    }
}
