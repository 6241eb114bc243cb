/*
 * Queries an NTP server once over UDP and keeps the time at which the server received the request,
 * in local time. Connect sends a 48-byte client request to port 123 and waits up to five seconds
 * for the reply. LeTimestamp then decodes bytes 32 to 39 of the reply. ReceiveTimestamp is set
 * only after a Connect succeeds.
 */
using System;
using System.Net.Sockets;
using NLog;

namespace EvnoLia.PelvaLio.Util
{
    /// <summary>
    /// Cliente SNTP (RFC 4330): uma consulta UDP na porta 123 do servidor.
    /// </summary>
    public class NTPClient
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        private const int TAMANHO_PACOTE = 48;
        private const int OFFSET_RECEIVE_TIMESTAMP = 32;
        private static readonly DateTime EPOCA_NTP = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly string servidor;

        public NTPClient(string host)
        {
            servidor = host;
        }

        /// <summary>
        /// Hora (local) em que o servidor recebeu a consulta.
        /// </summary>
        public DateTime ReceiveTimestamp { get; private set; }

        public void Connect()
        {
            logger.Trace(string.Empty);

            byte[] pacote = new byte[TAMANHO_PACOTE];
            pacote[0] = 0x1B; // LI 0, versão 3, modo 3 (cliente)

            using (UdpClient udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = 5000;
                udp.Connect(servidor, 123);
                udp.Send(pacote, pacote.Length);

                System.Net.IPEndPoint origem = null;
                byte[] resposta = udp.Receive(ref origem);
                ReceiveTimestamp = LeTimestamp(resposta, OFFSET_RECEIVE_TIMESTAMP).ToLocalTime();
            }
        }

        private static DateTime LeTimestamp(byte[] dados, int offset)
        {
            ulong segundos = 0, fracao = 0;
            for (int i = 0; i < 4; i++)
            {
                // Both fields are read big-endian. Example: a fraction of 0x80000000 is half a
                // second; multiplied by TicksPerSecond and shifted right by 32, it gives 5,000,000
                // ticks.
                segundos = (segundos << 8) | dados[offset + i];
                fracao = (fracao << 8) | dados[offset + 4 + i];
            }
            return EPOCA_NTP.AddSeconds(segundos).AddTicks((long)(fracao * TimeSpan.TicksPerSecond >> 32));
        }
    }
}
