using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class Alerta
    {
        /// <summary>
        /// ID do alerta (GUID)
        /// </summary>
        public String Id { get; set; }

        /// <summary>
        /// A flag for the user interface, not part of the alert data.
        /// </summary>
        public bool Marcado { get; set; }

        /// <summary>
        /// Data da criação
        /// </summary>
        public DateTime Criacao { get; set; }

        /// <summary>
        /// Qual trabalho
        /// </summary>
        public String Trabalho { get; set; }

        /// <summary>
        /// Qual a etapa do trabalho que gerou o alerta
        /// </summary>
        public String EtapaTrabalho { get; set; }

        /// <summary>
        /// Para quem o email deve ser enviado? Por padrão deve ser o e-mail da conta.
        /// </summary>
        public String Email { get; set; }

        /// <summary>
        /// Novo e-mail (para quando o e-mail mudar e não ter como informar por serem servidores distintos).
        /// </summary>
        public String NovoEmail { get; set; }

        /// <summary>
        /// Data do envio do alerta
        /// </summary>
        public DateTime? Envio { get; set; }

        /// <summary>
        /// Mensagem de erro no caso do envio falhar
        /// </summary>
        public String Erro { get; set; }

        /// <summary>
        /// Mensagem do alerta
        /// </summary>
        public String MensagemAlerta { get; set; }
    }
}
