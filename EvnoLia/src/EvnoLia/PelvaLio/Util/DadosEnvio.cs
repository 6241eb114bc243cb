/*
 * Groups the SMTP server, port, credentials, SSL flag, sender and recipient for sending mail, with
 * no logic.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    public class DadosEnvio
    {
        public string ServidorSMTP { get; set; }
        public Int64 Porta { get; set; }
        public string UsuarioSMTP { get; set; }
        public string Senha { get; set; }
        public bool UsaSSL { get; set; }

        public string Remetente { get; set; }
        public string Destinatario { get; set; }
    }
}
