/*
 * Serializable audit-log row: table, user, account, change time, action code, original record,
 * changed fields and primary key.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class LogAuditoria
    {
        public string Tabela { get; set; }

        public string Usuario { get; set; }

        public string Conta { get; set; }

        public DateTime DataRegistroAlteracao { get; set; }

        public string cAcao { get; set; }

        /// <summary>
        /// Maps the raw cAcao code to a display code: "I" and "D" pass through, "U" becomes "A",
        /// and anything else, null included, becomes "T".
        /// </summary>
        public string Acao
        {
            get
            {
                if (cAcao == "I")
                {
                    return "I";
                }

                if (cAcao == "D")
                {
                    return "D";
                }

                if (cAcao == "U")
                {
                    return "A";
                }

                return "T";
            }
        }

        public string RegistroOriginal { get; set; }

        public string CamposAlterados { get; set; }

        public bool SomenteComando { get; set; }

        public string ChavePrimaria { get; set; }
    }
}
