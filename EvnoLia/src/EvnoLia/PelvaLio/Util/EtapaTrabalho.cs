/*
 * Serializable data for a job step: an id, an enabled flag, scripts and a list of SecaoAlerta
 * sections, each with its own search, formatting and report-preparation scripts. There is no
 * logic.
 */
using System;
using System.Collections.Generic;

namespace EvnoLia.PelvaLio.Util
{
    [Serializable]
    public class EtapaTrabalho
    {
        public String IdEtapaTrabalho { get; set; }
        public Boolean Habilitado { get; set; }
        public String Script { get; set; }
        public String ScriptBuscaTitulo { get; set; }
        public String ScriptFormatacaoTitulo { get; set; }
        public IList<SecaoAlerta> Secoes { get; set; }
    }

    [Serializable]
    public class SecaoAlerta
    {
        public String IdSecaoAlerta { get; set; }
        public String ScriptBusca { get; set; }
        public String ScriptFormatacao { get; set; }
        public String ScriptPreparacaoRelatorios { get; set; }
    }
}
