/*
 * Serializable row describing a table for auditing, with a checked flag, id, name, enabled flag
 * and type.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class TabelaAuditoria
    {
        public bool Marcado { get; set; }

        public long Id { get; set; }

        public string Nome { get; set; }

        public bool Habilitada { get; set; }

        public long Tipo { get; set; }

        /// <summary>
        /// Tipo 1, 2 and 3 give the register, list and movement table titles; every other value, 0
        /// included, falls through to "Tabelas do sistema".
        /// </summary>
        public string TituloTipo
        {
            get
            {
                if(Tipo == 1)
                {
                    return "Tabelas de cadastro";
                }

                if (Tipo == 2)
                {
                    return "Tabelas do tipo lista";
                }

                if (Tipo == 3)
                {
                    return "Tabelas de movimentação";
                }

                return "Tabelas do sistema";
            }
        }
    }
}
