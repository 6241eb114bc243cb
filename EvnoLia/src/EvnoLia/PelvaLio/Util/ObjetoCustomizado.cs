/*
 * Serializable description of a custom database object with its name, numeric type, script and
 * signature, plus a stored signature-valid flag and an applied flag.
 */
using System;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ObjetoCustomizado
    {
        public string idObjetoCustomizado { get; set; }

        public string Nome { get; set; }

        public long Tipo { get; set; }

        /// <summary>
        /// Maps Tipo 1 to 5 to Foreign Key, Index, Functions, Triggers and Views, so Tipo 4 gives
        /// "Triggers"; any other value, 0 included, gives an empty string.
        /// </summary>
        public string TituloTipo
        {
            get
            {
                if (Tipo == 1)
                {
                    return "Foreign Key";
                }

                if (Tipo == 2)
                {
                    return "Index";
                }

                if (Tipo == 3)
                {
                    return "Functions";
                }

                if (Tipo == 4)
                {
                    return "Triggers";
                }

                if (Tipo == 5)
                {
                    return "Views";
                }

                return string.Empty;
            }
        }

        public string Script { get; set; }

        public string Assinatura { get; set; }

        public bool AssinaturaValida { get; set; }

        public bool ObjetoCustomizadoAplicado { get; set; }
    }
}
