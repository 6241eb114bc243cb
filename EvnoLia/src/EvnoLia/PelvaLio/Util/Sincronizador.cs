/*
 * Serializable synchronizer record: id, name, signature, source IP, sync interval, and the last
 * import, export and cycle times, which stay null until first set, plus an active-record marker.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Sincronizador
    {
        public string IdSincronizador { get; set; }

        public string Denominacao { get; set; }

        public string Assinatura { get; set; }

        public string IpOrigem { get; set; }

        public long IntevaloSincronizacao { get; set; }

        public DateTime? UltimaImportacao { get; set; }

        public DateTime? UltimaExportacao { get; set; }

        public DateTime? UltimoCicloSincronizador { get; set; }

        public string RegistroAtivo { get; set; }
    }
}
