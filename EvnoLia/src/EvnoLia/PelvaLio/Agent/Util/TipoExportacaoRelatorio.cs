/*
 * Lists report export formats as long-backed values numbered upward from zero (PDF is 0, JPG is
 * 4).
 */
namespace EvnoLia.PelvaLio.Agent.Util {
    public enum TipoExportacaoRelatorio : long {
        PDF,
        HTML,
        EXCEL,
        TXT,
        JPG
    }
}
