/*
 * A settable data holder with company fields, subject, message, contact name, email and phone,
 * system data lines, an account, and stream attachments keyed by string. It has no logic.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class EmpresaChamado
    {
        public String EmpLogada { get; set; }
        public String EmpInformada { get; set; }
        public String Assunto { get; set; }
        public String Mensagem { get; set; }
        public String Nome { get; set; }
        public String EnderecoEmail { get; set; }
        public String Telefone { get; set; }
        public String[] DadosSistema { get; set; }
        public String Conta { get; set; }
        public Dictionary<String, System.IO.Stream> Anexos { get; set; }
    }
}
