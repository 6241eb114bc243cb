/*
 * Serializable named variable holding an untyped value, its kind and the PermissaoVariavel entries
 * listed as required.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class ValorVariavel
    {
        public string Id { get; set; }

        public string Nome { get; set; }

        public object Valor { get; set; }

        public EspecieValorParametro Tipo { get; set; }

        public IList<PermissaoVariavel> PermissoesExigidas { get; set; }
    }
}
